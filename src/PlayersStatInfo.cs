using UnityEngine;

/// <summary>
/// Parses a player-statistics reply: command, result and field 2 as HumanMultiplayerIndex, kept
/// untranslated. The remaining fields stay in Body.
/// </summary>
public class PlayersStatInfo : IResponseCmd
{
    int cmd;
    int result;
    int stepId;
    string body;
    int humanMultiplayerIndex;

    public PlayersStatInfo(string response)
    {
        string[] arr = response.Split(new char[]{'|'});
        cmd = int.Parse(arr[0]);
        result = int.Parse(arr[1]);
        // StepId is a fixed 0 rather than the last field, unlike PlayersInfo.
        stepId = 0;
        body = response;
        humanMultiplayerIndex = int.Parse( arr[2] );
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

    public int HumanMultiplayerIndex
    {
        get
        {
            return humanMultiplayerIndex;
        }
    }
}
