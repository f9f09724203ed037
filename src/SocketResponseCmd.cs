/*
 * Base parser for pipe-separated responses: field 0 is the command code, field 1 the result and
 * the last field the step id. The raw string is kept as Body, and ToString returns it.
 */
using UnityEngine;

public class SocketResponseCmd : IResponseCmd
{
    int cmd;
    int result;
    int stepId;
    string body;


    public SocketResponseCmd(string response)
    {
        string[] arr = response.Split(new char[]{'|'});
        cmd = int.Parse(arr[0]);
        result = int.Parse(arr[1]);
        stepId = int.Parse(arr[arr.Length-1]);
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

    public override string ToString()
    {
        return Body;
    }
}
