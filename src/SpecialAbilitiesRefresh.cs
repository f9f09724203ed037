/*
 * Parses a special-ability refresh reply, keeping only the command and result as ints and the raw
 * string as Body. StepId is fixed at 0 rather than read from the message.
 */
using UnityEngine;

public class SpecialAbilitiesRefresh : IResponseCmd
{
    int cmd;
    int result;
    int stepId;
    string body;


    public SpecialAbilitiesRefresh(string response)
    {
        string[] arr = response.Split(new char[]{'|'});
        cmd = int.Parse(arr[0]);
        result = int.Parse(arr[1]);
        stepId = 0;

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
}
