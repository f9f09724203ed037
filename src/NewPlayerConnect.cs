/*
 * Parses a lobby update sent when a player joins, keeping the raw body and reparsing fields on
 * demand. The fields are: 2 current count, 3 maximum players, 4 own seat, 5 comma-separated names,
 * 6 matching bot flags, 7 the new player's seat. The constructor builds a per-seat list from names
 * and flags, which GetName renders with translated seats; GetNewPlayerInfo renders the same data
 * straight from the body.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewPlayerConnect : IResponseCmd
{
    int cmd;
    int result;
    int stepId;
    string body;

    int maxPlayers;
    int myIndex;
    int newPlayerIndex;

    int currentCount;

    List<string> tmpList;

    public NewPlayerConnect(string response)
    {
        string[] arr = response.Split(new char[]{'|'});
        cmd = int.Parse(arr[0]);
        result = int.Parse(arr[1]);
        stepId = -1;

        // Body must be assigned before FillList runs, because FillList reads every field through
        // it.
        body = response;
        FillList();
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

    public int MaxPlayers
    {
        get
        {
            return int.Parse(Body.Split(new char[]{'|'})[3]);
        }
    }

    public int MyIndex
    {
        get
        {
            return int.Parse(Body.Split(new char[]{'|'})[4]);
        }
    }

    public int NewPlayerIndex
    {
        get
        {
            return int.Parse(Body.Split(new char[]{'|'})[7]) ;
        }
    }

    public int CurrentCount
    {
        get
        {
            return int.Parse(Body.Split(new char[]{'|'})[2]);
        }
    }

    public string GetNewPlayerInfo()
    {
        string[] names = Body.Split(new char[]{'|'})[5].Split(new char[]{','});
        string[] isBot = Body.Split(new char[]{'|'})[6].Split(new char[]{','});
        string info = string.Empty;

        // Loops over MaxPlayers rather than the names count, so both lists need at least that many
        // entries. With MaxPlayers 0 the string stays empty and Substring(0, -1) throws.
        for(int i = 0; i < MaxPlayers; i++)
        {
            info+= DurakUtils.IndexTranslator(i, MaxPlayers, 0, MyIndex) + "::" + names[i] + "::" + isBot[i] + ",";
        }

        return info.Substring(0, info.Length - 1);
    }

    void FillList()
    {
        int maxPlayers = int.Parse(Body.Split(new char[]{'|'})[3]);
        int myIndex = int.Parse(Body.Split(new char[]{'|'})[4]);
        string[] names = Body.Split(new char[]{'|'})[5].Split(new char[]{','});
        string[] isBot = Body.Split(new char[]{'|'})[6].Split(new char[]{','});

		// Keeps one slot per name, so an empty name leaves an empty slot and the seat positions
		// stay aligned. isBot needs an entry at each position that holds a non-empty name.
		tmpList = new List<string>();

        for(int i = 0; i < names.Length; i++)
        {
            tmpList.Add(string.Empty);
        }
        for(int i = 0; i < names.Length; i++)
        {
            Debug.Log(" >> " + names[i]);
            if(names[i].Length > 0)
            {
                Debug.Log(" +++ ");
                tmpList[i] = names[i] + "::" + isBot[i];
            }
        }

        Debug.Log(tmpList.Count);
        for(int i = 0; i < tmpList.Count; i++)
        {
            Debug.Log(tmpList[i]);
        }
    }

    public string GetName()
    {
        string info = string.Empty;

        // Split always returns at least one element, so tmpList is never empty and the
        // trailing-comma trim below cannot go negative.
        for(int i = 0; i < tmpList.Count; i++)
        {
            info += DurakUtils.IndexTranslator(i, MaxPlayers, 0, MyIndex) + "::" + tmpList[i] + ",";
        }

        return info.Substring(0, info.Length - 1);
    }
}
