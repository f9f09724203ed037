/*
 * Parses the end-of-game summary and renders per-seat results as "seat_value" strings. Each seat
 * is translated with field 2 as the reference seat and the length of the list being read as the
 * player count. The fields are: 3 the seat GetWin reports, 4 the seat GetLose reports and
 * GetWinAllPlayer skips (either may be empty), 5 the end reason, 6 comma-separated coins, 8
 * positions, 9 position changes. StepId comes from the last field, and every getter reparses the
 * body.
 */
using UnityEngine;

public class WinInfo : IResponseCmd
{
    int cmd;
    int result;
    int stepId;
    string body;

    public WinInfo(string response)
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



    public string GetWin()
    {
        string index = Body.Split(new char[]{'|'})[3];
        string[] arrCoins = Body.Split(new char[]{'|'})[6].Split(new char[]{','});
        // An empty field 3 returns an empty string instead of throwing.
        if(index.Length > 0)
        {
            return DurakUtils.IndexTranslator(int.Parse(index), arrCoins.Length, 0, int.Parse(Body.Split(new char[]{'|'})[2])) + "_" + arrCoins[int.Parse(index)];
        }
        return string.Empty;
    }

    public string GetWinAllPlayer() {
        string index = Body.Split(new char[]{'|'})[3];
        string[] arrCoins = Body.Split(new char[]{'|'})[6].Split(new char[]{','});
        // An empty field 4 becomes -1, which matches no seat, so every seat is listed.
        int preserveId = Body.Split(new char[]{'|'})[4].Length > 0 ? int.Parse(Body.Split(new char[]{'|'})[4]) : -1;

        string res = string.Empty;

        for (int i = 0; i < arrCoins.Length; i++) {
            if (i != preserveId) {
                // Entries end with '|' and the final one is kept, so three coins with seat 1
                // skipped give two entries.
                res+=DurakUtils.IndexTranslator(i, arrCoins.Length, 0, int.Parse(Body.Split(new char[]{'|'})[2])) + "_" + arrCoins[i] + "|";
            }
        }
        return res;
    }

    public string GetLose()
    {
        string index = Body.Split(new char[]{'|'})[4];
        string[] arrCoins = Body.Split(new char[]{'|'})[6].Split(new char[]{','});
        if(index.Length > 0)
        {
            // The minus sign is stripped from the coin value, so "-50" is reported as "50".
            return DurakUtils.IndexTranslator(int.Parse(index), arrCoins.Length, 0, int.Parse(Body.Split(new char[]{'|'})[2])) + "_" + arrCoins[int.Parse(index)].Replace("-", string.Empty);
        }
        return string.Empty;
    }

    public string GetCurrentPositions() {
        string[] arrCurPositions = Body.Split(new char[]{'|'})[8].Split(new char[]{','});
        string res = string.Empty;
        for (int i = 0; i < arrCurPositions.Length; i++) {
            // Positions and their changes each take the player count from their own list, not from
            // the coin list.
            res+=DurakUtils.IndexTranslator(i, arrCurPositions.Length, 0, int.Parse(Body.Split(new char[]{'|'})[2])) + "_" + arrCurPositions[i] + "|";
        }
        return res;
    }

    public string GetDiffCurrentPositions() {
        string[] arr = Body.Split(new char[]{'|'})[9].Split(new char[]{','});
        string res = string.Empty;
        for (int i = 0; i < arr.Length; i++) {
            res+=DurakUtils.IndexTranslator(i, arr.Length, 0, int.Parse(Body.Split(new char[]{'|'})[2])) + "_" + arr[i] + "|";
        }
        return res;
    }

    public string GetCoinsPrize()
    {
        string[] arrCoins = Body.Split(new char[]{'|'})[6].Split(new char[]{','});
        string res = string.Empty;
        for(int i = 0; i < arrCoins.Length; i++)
        {
            res+=DurakUtils.IndexTranslator(i, arrCoins.Length, 0, int.Parse(Body.Split(new char[]{'|'})[2])) + "_" + arrCoins[i] + "|";
        }
        return res;
    }

    public int GetReasonEndGame() {
        return int.Parse(Body.Split(new char[]{'|'})[5]);
    }
}
