/*
 * Parses a players-info reply: command, result, the step id from the last field, and field 2 as
 * HumanMultiplayerIndex. Everything else stays only in Body.
 */
using UnityEngine;

public class PlayersInfo : IResponseCmd
{
    int cmd;
    int result;
    int stepId;
    string body;
    int humanMultiplayerIndex;

    public PlayersInfo(string response)
    {
        string[] arr = response.Split(new char[]{'|'});
        cmd = int.Parse(arr[0]);
        result = int.Parse(arr[1]);
        stepId = int.Parse(arr[arr.Length-1]);
        body = response;
        // Unlike the seat fields in the step classes, this value is stored as received, with no
        // seat translation.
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
