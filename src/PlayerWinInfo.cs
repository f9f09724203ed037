using UnityEngine;

/// <summary>
/// Parses a notice that a player has won, with the step id taken from the last field. The winner
/// seat in field 3 is translated at construction, using field 5 as the player count and field 2 as
/// the reference seat, and field 4 is stored as the win value. A malformed response therefore
/// throws from the constructor.
/// </summary>
public class PlayerWinInfo : IResponseCmd
{
    int cmd;
    int result;
    int stepId;
    string body;

    int winPlayerIndex;
    int winValue;


    public PlayerWinInfo(string response)
    {
        string[] arr = response.Split(new char[]{'|'});
        cmd = int.Parse(arr[0]);
        result = int.Parse(arr[1]);
        stepId = int.Parse(arr[arr.Length-1]);

        winPlayerIndex = DurakUtils.IndexTranslator(int.Parse(arr[3]), int.Parse(arr[5]), 0, int.Parse(arr[2]));
        winValue = int.Parse(arr[4]);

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

    public string Body
    {
        get
        {
            return body;
        }
    }

    public int StepId
    {
        get
        {
            return stepId;
        }
    }

    public int WinPlayerIndex
    {
        get
        {
            return winPlayerIndex;
        }
    }

    public int WinValue
    {
        get
        {
            return winValue;
        }
    }
}
