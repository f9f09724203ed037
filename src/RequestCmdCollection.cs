/*
 * Tracks outgoing game requests. Add builds a request from a code plus arguments, stamps it with
 * the next id, and records it in both the commands list and the send queue. Remove deletes an id
 * from the list only. SetLastId, IncLastId and Clear move the id counter or empty both
 * collections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RequestCmdCollection
{
    public List<IRequestCmd> commands = new List<IRequestCmd>();
    public Queue<IRequestCmd> queue = new Queue<IRequestCmd>();

    int lastCmdId = -1;

    public RequestCmdCollection()
    {
        // Overrides the -1 initializer, so the first request gets id 0.
        lastCmdId = 0;
    }

    public IRequestCmd this[int index]
    {
        get
        {
            return commands[index];
        }
        protected set
        {
            commands[index] = value;
        }
    }

    public void Add(params object[] args)
    {
        Debug.Log((int)args[0]);
        // args[0] must be a boxed int or the unboxing cast throws InvalidCastException; each case
        // casts its other arguments the same way. An unknown code adds nothing and leaves the
        // counter unchanged.
        switch ((int)args[0])
        {
            case 11:
                // Each case passes the current id and then increments it, so three adds starting
                // from 0 get ids 0, 1 and 2.
                commands.Add(new AttackRequestCmd((string)args[1], lastCmdId));
                queue.Enqueue(commands[commands.Count - 1]);
                lastCmdId++;
            break;
            case 12:
                commands.Add(new DefenseRequestCmd((string)args[1], (string)args[2], lastCmdId));
                queue.Enqueue(commands[commands.Count - 1]);
                lastCmdId++;
            break;
            case 13:
                commands.Add(new EndTurnRequestCmd(lastCmdId));
                queue.Enqueue(commands[commands.Count - 1]);
                lastCmdId++;
            break;
            case 14:
                commands.Add(new TakeRequestCmd(lastCmdId));
                queue.Enqueue(commands[commands.Count - 1]);
                lastCmdId++;
            break;
            case 15:
                commands.Add(new TransferRequestCmd((string)args[1], (int)args[2], lastCmdId));
                queue.Enqueue(commands[commands.Count - 1]);
                lastCmdId++;
            break;
        }
        ToDebug();
    }

    public void Remove(int id)
    {
        foreach(IRequestCmd cmd in commands)
        {
            if(((SocketRequestCmd)cmd).Id == id)
            {
                // The break is required because removing from a list inside foreach makes the next
                // iteration throw. Only the first match is removed, and the queue keeps its own
                // reference.
                commands.Remove(cmd);
                break;
            }
        }
        ToDebug();
    }

    public void ToDebug()
    {
        Debug.LogError(" - - - *** SERVER REQUEST COMMANDS QUEUE *** - - -");
        foreach(IRequestCmd cmd in commands)
        {
            Debug.LogError(((SocketRequestCmd)cmd).ToRequest());
        }
        Debug.LogError("QUEUE count = " + queue.Count);
        Debug.LogError(" -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- -- --");
    }

    public void Clear()
    {
        // lastCmdId is not reset here, so ids keep counting after Clear.
        Debug.Log("last id = " + lastCmdId + " commands = " + commands.Count);
        queue.Clear();
        commands.Clear();
    }

    public void SetLastId(int id)
    {
        Debug.Log(">>> SET LAST ID " + id);
        lastCmdId = id;
    }

    public void IncLastId(int inc)
    {
        lastCmdId+=inc;
    }
}
