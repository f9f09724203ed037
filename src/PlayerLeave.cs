/*
 * Parses a player-left notice. PlayerIndexLeave translates field 3 on every read, with field 4 as
 * the player count and field 2 as the reference seat, and GetCountPlayers reads field 5. StepId is
 * always -1.
 */
using UnityEngine;

public class PlayerLeave : IResponseCmd
{
    int cmd;
    int result;
    int stepId;
    string body;

    public PlayerLeave(string response)
    {
        string[] arr = response.Split(new char[]{'|'});
        cmd = int.Parse(arr[0]);
        result = int.Parse(arr[1]);
        stepId = -1;
        body = response;
    }

    public int Cmd
    {
        get
        {
            return cmd;
        }
    }

    public int Result
    {
        get
        {
            return result;
        }
    }

    public int StepId
    {
        get
        {
            return stepId;
        }
    }

    public string Body
    {
        get
        {
            return body;
        }
    }

    public int PlayerIndexLeave
    {
        get
        {
            // Splits the body three times per read, so a malformed body throws here rather than in
            // the constructor.
            return DurakUtils.IndexTranslator(int.Parse(body.Split(new char[]{'|'})[3]), int.Parse(body.Split(new char[]{'|'})[4]), 0, int.Parse(body.Split(new char[]{'|'})[2]));
        }
    }

    public int GetCountPlayers()
    {
        return int.Parse(body.Split(new char[]{'|'})[5]);
    }
}
