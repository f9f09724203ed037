/*
 * Fills the multiplayer game-over table and runs the same 20-second countdown as the single-player
 * screen. SetResult first sets names, headdress markers and avatars per row, then applies three
 * lists of "row_value" strings giving each row its leaderboard position, position change and coin
 * prize. SetButtons and SetTimer work as in the single-player controller, and Update ticks the
 * timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameOverMultiplayerController : GameComponentBase, IGameComponent
{
    public GameOverItem[] items;
    public Image[] avaImageGameOver;
    public Image[] avaImageMainGame;
    public GameObject timerSpacing;
    public Text timerText;
    bool timerOn;
    float df;
    int defaultTimeCount = 20;
    int currentTimeCount;
    public ShowMessage[] buttons;

    public void SetResult(params object[] args)
    {
        // Element 0 of the inner array is not read; 1 and 2 are row indexes, 3 names, 4 avatar
        // indexes, 5 to 7 the three string lists.
        args = (object[])args[0];

        int min = (int)args[1];
        int max = (int)args[2];

        string[] names = (string[])args[3];
        int[] ava = (int[])args[4];

        string[] positionDict = (string[])args[5];
        string[] difPositionDict = (string[])args[6];
        string[] coinsPrizeDict = (string[])args[7];

        for (int i = 0; i < items.Length; i++)
        {
            if (i >= names.Length)
            {
                items[i].gameObject.SetActive(false);
            }
            else
            {
                items[i].gameObject.SetActive(true);
                // Unlike the single-player table, names get no number and the min and max rows
                // always get their headdress.
                items[i].SetName(names[i]);
                if (i == min)
                {
                    items[i].SetHeaddressSpr(0);
                }
                else if (i == max)
                {
                    items[i].SetHeaddressSpr(1);
                }
                else
                {
                    items[i].SetHeaddressSpr(-1);
                }
                avaImageGameOver[i].sprite = avaImageMainGame[ava[i]].sprite;
            }
        }

        // Each non-empty entry is "row_value", e.g. "2_5" sets row 2's position to 5; empty
        // strings are skipped, and the row index goes straight into items, so it must be below
        // items.Length.
        for (int i = 0; i < positionDict.Length; i++)
        {
            if (positionDict[i].Length > 0)
            {
                int ownerIndex = int.Parse(positionDict[i].Split('_')[0]);
                int currentPosition = int.Parse(positionDict[i].Split('_')[1]);

                items[ownerIndex].SetCurrentPosition(currentPosition);
            }
        }

        for (int i = 0; i < difPositionDict.Length; i++)
        {
            if (difPositionDict[i].Length > 0)
            {
                int ownerIndex = int.Parse(difPositionDict[i].Split('_')[0]);
                // Negative changes parse too: "1_-3" splits into "1" and "-3", giving row 1 a
                // change of -3.
                int difLeaderboardPosition = int.Parse(difPositionDict[i].Split('_')[1]);

                items[ownerIndex].SetDiffLeaderboardPosition(difLeaderboardPosition);
            }
        }

        // Values go through SetCoinsPrize, so "0_2340" shows "+2.3K" on row 0.
        for (int i = 0; i < coinsPrizeDict.Length; i++)
        {
            if (coinsPrizeDict[i].Length > 0)
            {
                int ownerIndex = int.Parse(coinsPrizeDict[i].Split('_')[0]);
                int coinsPrizeValue = int.Parse(coinsPrizeDict[i].Split('_')[1]);

                items[ownerIndex].SetCoinsPrize(coinsPrizeValue);
            }
        }
    }

    public void SetButtons(params object[] args)
    {
        args = (object[])args[0];
        if ((bool)args[1])
        {
            foreach (ShowMessage btn in buttons)
            {
                btn.InitScaleShow();
            }
        }
        else
        {
            foreach (ShowMessage btn in buttons)
            {
                btn.FastHide();
            }
        }
    }

    public void SetTimer(params object[] args)
    {
        args = (object[])args[0];
        if ((bool)args[1])
        {
            timerSpacing.SetActive(true);
            currentTimeCount = defaultTimeCount;
            timerText.text = "00:" + currentTimeCount;
            df = 0;
            timerOn = true;
        }
        else
        {
            // Only the spacing object is hidden; timerOn is left unchanged.
            timerSpacing.SetActive(false);
        }
    }

    void Update()
    {
        if (timerOn)
        {
            df += Time.deltaTime;
            //if timer variable has been incremented a second time
            if (df >= 1.0f)
            {
                // Resetting to zero drops the leftover fraction, so each tick needs another full
                // second.
                df = 0f;
                currentTimeCount--;
                if (currentTimeCount < 10)
                {
                    timerText.text = "00:0" + currentTimeCount;
                }
                else
                {
                    timerText.text = "00:" + currentTimeCount;
                }
                if (currentTimeCount <= 0)
                {
                    timerOn = false;
                }
            }
        }
    }
}
