/*
 * Parses a daily-bonus check reply: command and result are read once, while the step id (field 2)
 * and the day value (field 3) are reparsed from the body on each read.
 */
using UnityEngine;

public class CheckDailyBonus : IResponseCmd {
    int cmd;
    int result;
    int stepId;
    string body;

    public CheckDailyBonus(string response) {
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
            return int.Parse( Body.Split(new char[]{'|'})[2] );
        }
    }

    public string Body {
        get {
            return body;
        }
    }

    public int GetDbDay() {
        // Parsed on each call; a missing or non-numeric field 3 throws.
        return int.Parse( Body.Split(new char[]{'|'})[3] );
    }
}
