/*
 * Records which opponent lost connection. The seat in field 3 is translated once at construction,
 * with field 4 as the player count and field 2 as the reference seat. StepId is fixed at 0, and
 * QueueCommands.Get leaves lastResponseId untouched for this command's code 58.
 */
using UnityEngine;

public class OpponentConnectionTrouble : IResponseCmd
{
    int cmd;
    int result;
    int stepId;
    string body;
    int troublePLayerIndex;

    public OpponentConnectionTrouble(string response)
    {
        string[] arr = response.Split(new char[]{'|'});
        cmd = int.Parse(arr[0]);
        result = int.Parse(arr[1]);
        stepId = 0;
        body = response;

        troublePLayerIndex = DurakUtils.IndexTranslator(int.Parse(arr[3]), int.Parse(arr[4]), 0, int.Parse(arr[2]));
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

    public int TroublePlayerIndex
    {
        get
        {
            return troublePLayerIndex;
        }
    }
}
