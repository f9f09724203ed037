/*
 * Buffers server game responses in arrival order until the controller takes them. Put picks the
 * response class from the code in field 0 and enqueues it. Get dequeues a response and copies its
 * step id into the controller's lastResponseId. The peek, search and Clear(stepId) helpers use
 * StepId to inspect or drop stale entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ru.evrevex.durak;

public class QueueCommands
{
    public Queue<IResponseCmd> queue;
    public MainGameController mgc;

    static Dictionary<string, int> acx;


    public QueueCommands(MainGameController controller)
    {
        queue = new Queue<IResponseCmd>();
        mgc = controller;
    }

    public int Count()
    {
        return queue.Count;
    }

    public void Put(string response)
    {
        // Codes not listed below are dropped without error, and codes 37 and 38 both become
        // PassStep. A malformed response throws from its constructor before anything is enqueued.
        string cmd = response.Split(new char[]{'|'})[0];

        switch (cmd)
        {
            case "30":
                queue.Enqueue(new BeginStep(response));
            break;
            case "31":
                queue.Enqueue(new AttackStep(response));
            break;
            case "32":
                queue.Enqueue(new DefenseStep(response));
            break;
            case "33":
                queue.Enqueue(new EndTurn(response));
            break;
            case "34":
                queue.Enqueue(new TakeStep(response));
            break;
            case "35":
                queue.Enqueue(new TransferStep(response));
            break;
            case "37":
            case "38":
            queue.Enqueue(new PassStep(response));
            break;
            case "50":
            queue.Enqueue(new WinInfo(response));
            break;
            case "51":
            queue.Enqueue(new PlayerWinInfo(response));
            break;
            case "58":
            queue.Enqueue(new OpponentConnectionTrouble(response));
            break;
        }
    }

    public IResponseCmd Get() {
        // Dequeue throws InvalidOperationException on an empty queue, so check Count() first.
        IResponseCmd cmd = queue.Dequeue();
        Debug.Log(cmd.Cmd + " " + cmd.StepId + " " + mgc.lastResponseId);
        // Code 58 always carries a StepId of 0, so it is kept from overwriting lastResponseId.
        if (cmd.Cmd != 58) {
            mgc.lastResponseId = cmd.StepId;
        }
        Debug.LogError("this.mgc.lastResponseId " + mgc.lastResponseId);
        return cmd;
    }

    public IResponseCmd Get(int lastId) {
        // The head is removed even when it is stale, so a null return means that command is
        // discarded for good.
        IResponseCmd cmd = queue.Dequeue();
        if(cmd.StepId > lastId)
        {
            return cmd;
        }
        return null;
    }

    public bool CheckNextCmd(int cmd)
    {
        if(queue.Count > 0)
        {
            IResponseCmd resp = queue.Peek();
            if(resp.Cmd == cmd)
            {
                return true;
            }
        }
        return false;
    }

    public bool CheckCmdInQueue(int cmd)
    {
        // Scans a snapshot of the whole queue, whereas CheckNextCmd looks only at the head.
        IResponseCmd[] cmds = queue.ToArray();

        for(int i = 0; i < cmds.Length; i++)
        {
            if(cmds[i].Cmd == cmd)
            {
                return true;
            }
        }

        return false;
    }

    public int GetStepIdNextCmd(int cmd) {
        if(queue.Count > 0) {
            IResponseCmd resp = queue.Peek();
            if(resp.Cmd == cmd) {
                return resp.StepId;
            }
        }
        return -1;
    }

    public void Clear()
    {
        queue.Clear();
    }

    public void Clear(int stepId) {
        // Rebuilds the queue keeping only commands newer than stepId, in their original order.
        // Commands with a fixed StepId of 0 or -1 are dropped whenever stepId is 0 or more.
        IResponseCmd[] cmds = queue.ToArray();
        queue.Clear();
        for(int i = 0; i < cmds.Length; i++) {
            if(cmds[i].StepId > stepId) {
                queue.Enqueue(cmds[i]);
            }
        }
    }
}
