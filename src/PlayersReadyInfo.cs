using UnityEngine;

/// <summary>
/// Parses a ready-state notice: field 3 holds one character per seat and field 2 is the own seat.
/// StepId is always -1.
/// </summary>
public class PlayersReadyInfo : IResponseCmd
{
    int cmd;
    int result;
    int stepId;
    string body;

    public PlayersReadyInfo(string response)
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

    public string GetReadyInfo()
    {
        int cur = int.Parse(Body.Split(new char[]{'|'})[2]);
        string bots = Body.Split(new char[]{'|'})[3];
        // The flag string's length serves as the player count, so "101" yields three comma-joined
        // "seat_flag" entries with translated seats. An empty flag string leaves info empty, and
        // Substring(0, -1) throws.
        int len = bots.Length;
        string info = string.Empty;
        for(int i = 0; i < len; i++)
        {
            info+= DurakUtils.IndexTranslator(i, len, 0, cur) + "_" + bots[i] + ",";
        }

        return info.Substring(0, info.Length - 1);
    }

    public int GetCountPlayerReady()
    {
        string bots = Body.Split(new char[]{'|'})[3];
        int c = 0;
        for(int i = 0; i < bots.Length; i++)
        {
            // Counts '1' characters only; any other character is not counted.
            if(bots[i] == '1')
                c++;
        }
        return c;
    }
}
