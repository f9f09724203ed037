/*
 * Parses a daily-bonus reply and keeps the whole string, so StepId can parse field 2 from it on
 * every read; command and result are parsed once.
 */
using UnityEngine;

public class GetDailyBonus : IResponseCmd {
    int cmd;
    int result;
    int stepId;
    string body;

    public GetDailyBonus(string response) {
        string[] arr = response.Split(new char[]{'|'});
        cmd = int.Parse(arr[0]);
        result = int.Parse(arr[1]);
        stepId = -1;

        body = response;
    }

    public int Cmd {
        get {
            return cmd;
        }
    }

    public int Result {
        get {
            return result;
        }
    }

    public int StepId {
        get {
            return int.Parse(Body.Split(new char[]{'|'})[2]);
        }
    }

    public string Body {
        get {
            return body;
        }
    }
}
