/*
 * Ends a single game. OnEnter finds the winner and durak indices from the order in which players
 * finished, updates local statistics and shows the result with the buttons disabled. Once the
 * message is shown, OnUpdate waits just over 2 seconds and then asks for an interstitial. When it
 * has shown or failed to load, the buttons are enabled. "continue" goes to "restartgame" and
 * closing goes to "exitgame".
 */
namespace ru.evrevex.durak
{
    using ru.evrevex.logic;
    using System;
    using UnityEngine;

    public class GameOverBlock : DurakUnityLogicAdvanced, ILogic, IUnityLogic
    {
        /// <summary>
        /// Player indices; both are -1 when the result is a draw.
        /// </summary>
        private int indexWinnerPlayer;
        private int indexDurakPlayer;
        /// <summary>
        /// Set by "end_message_show"; OnUpdate counts time only while this is true.
        /// </summary>
        private bool timerOn;
        private float df;

        public override void OnEnter(params object[] args)
        {
            PlayerPrefs.SetString("state", "gameover");
            Debug.Log("Game over block!");
            this.df = 0f;
            this.timerOn = false;
            this.SetWinnerAndDurakPlayer();
            this.RefreshLocalStat();
            Debug.Log(" winner = " + this.indexWinnerPlayer + " durak = " + this.indexDurakPlayer);
            PlayerPrefs.SetInt("gamepause_enable", 0);
            base.DoGlobalEvent("on_hide_message", new object[] { "game_pause" });
            base.DoGlobalEvent("on_buttons_disable", new object[] { "continue", "leavegame", "GameOverBg" });
            // The chat line is skipped on a draw. If the human is the durak, the winner gets
            // "player_win"; otherwise the durak gets "player_lose".
            if ((this.indexWinnerPlayer != -1) && (this.indexDurakPlayer != -1))
            {
                if (this.indexDurakPlayer == this.Controller.HumanPlayerIndex)
                {
                    base.DoGlobalEvent("on_show_chat_msg", new object[] { this.indexWinnerPlayer, "player_win", 1 });
                }
                else
                {
                    base.DoGlobalEvent("on_show_chat_msg", new object[] { this.indexDurakPlayer, "player_lose", 1 });
                }
            }
            // Result arrays hold CountPlayers slots, filled in the order players finished. If
            // fewer finished, the last slot gets the durak. For example, 3 players with finish
            // order [2, 0] and durak 1 give indices [2, 0, 1].
            string[] playerNames = new string[this.Controller.CountPlayers];
            int[] playerIndices = new int[this.Controller.CountPlayers];
            for (int i = 0; i < this.Controller.playersDone.Count; i++)
            {
                playerNames[i] = this.Controller.players[this.Controller.playersDone[i][0]].Name;
                playerIndices[i] = this.Controller.playersDone[i][0];
                Debug.Log(playerNames[i] + " " + playerIndices[i]);
            }
            if (this.Controller.playersDone.Count < this.Controller.CountPlayers)
            {
                playerNames[playerNames.Length - 1] = this.Controller.players[this.indexDurakPlayer].Name;
                playerIndices[playerNames.Length - 1] = this.indexDurakPlayer;
            }
            this.Controller.DurakPlayerIndex = this.indexDurakPlayer;
            base.DoGlobalEvent("on_set_game_result_buttons", new object[] { "game_over_single", false });
            base.DoGlobalEvent("on_set_game_result_timer", new object[] { "game_over_single", false });
            // Passes the last slot index, 0, both arrays, the durak and the winner.
            base.DoGlobalEvent("on_set_game_result", new object[] { "game_over_single", playerNames.Length - 1, 0, playerNames, playerIndices, this.indexDurakPlayer, this.indexWinnerPlayer });
            base.DoGlobalEvent("on_show_message", new object[] { "game_over_single", TextManager.GetString("GAME OVER!") });
        }

        public override void Btn(params object[] args)
        {
            switch (((string) args[0]))
            {
                case "btn_GameContinue":
                    base.DoGlobalEvent("on_buttons_disable", new object[] { "continue", "leavegame", "GameOverBg" });
                    base.DoGlobalEvent("on_hide_message", new object[] { "game_over_single" });
                    this.Controller.SetActiveLogic("restartgame", new object[0]);
                    return;

                case "btn_CloseGameOver":
                    this.Controller.SetActiveLogic("exitgame", new object[] { "key" });
                    return;
            }
        }

        public override void End(params object[] args)
        {
            switch (((string) args[0]))
            {
                case "end_message_show":
                    this.timerOn = true;
                    return;

                // Both interstitial outcomes end the wait and enable the result buttons.
                case "end_interstitial_showed":
                case "end_interstitial_not_loaded":
                    base.DoGlobalEvent("on_buttons_enable", new object[] { "continue", "leavegame", "GameOverBg" });
                    base.DoGlobalEvent("on_set_game_result_buttons", new object[] { "game_over_single", true });
                    return;
            }
        }

        /// <summary>
        /// Uses Unity's Time.deltaTime instead of args. It fires once, then turns the timer off.
        /// </summary>
        public override void OnUpdate(params object[] args)
        {
            if (this.timerOn)
            {
                this.df += Time.deltaTime;
                if (this.df > 2f)
                {
                    this.timerOn = false;
                    this.df = 0f;
                    base.DoGlobalEvent("on_show_interstitial", new object[0]);
                }
            }
        }

        /// <summary>
        /// Element [0] of each playersDone entry is a player index. Winner and durak are chosen
        /// differently for two players and for more, as traced below.
        /// </summary>
        private void SetWinnerAndDurakPlayer()
        {
            Debug.Log(this.Controller.playersDone.Count);
            for (int i = 0; i < this.Controller.playersDone.Count; i++)
            {
                Debug.Log(" name = " + this.Controller.playersDone[i][0] + " step round = " + this.Controller.playersDone[i][1]);
            }
            int count = this.Controller.players.Count;
            // With two players who both finished, the first is the winner and the second the
            // durak, unless DrawResult sets both to -1. Otherwise the winner is the first finisher
            // and the durak is the player missing from playersDone.
            if (count == 2)
            {
                if (this.Controller.playersDone.Count == this.Controller.players.Count)
                {
                    if (!this.Controller.DrawResult)
                    {
                        this.indexWinnerPlayer = this.Controller.playersDone[0][0];
                        this.indexDurakPlayer = this.Controller.playersDone[1][0];
                    }
                    else
                    {
                        this.indexWinnerPlayer = -1;
                        this.indexDurakPlayer = -1;
                    }
                    return;
                }
                this.indexWinnerPlayer = this.Controller.playersDone[0][0];
                for (int i = 0; i < this.Controller.players.Count; i++)
                {
                    bool flag = false;
                    for (int k = 0; k < this.Controller.playersDone.Count; k++)
                    {
                        if (this.Controller.players[i].PlayerIndex == this.Controller.playersDone[k][0])
                        {
                            flag = true;
                        }
                    }
                    if (!flag)
                    {
                        this.indexDurakPlayer = this.Controller.players[i].PlayerIndex;
                        return;
                    }
                }
                return;
            }
            // With more players, the winner is the first finisher. If everyone finished, the durak
            // is the last finisher, or -1 on a draw. Otherwise the durak is the first player, in
            // players order, who has not finished.
            this.indexWinnerPlayer = this.Controller.playersDone[0][0];
            if (this.Controller.playersDone.Count == this.Controller.players.Count)
            {
                if (!this.Controller.DrawResult)
                {
                    this.indexDurakPlayer = this.Controller.playersDone[this.Controller.playersDone.Count - 1][0];
                }
                else
                {
                    this.indexDurakPlayer = -1;
                }
            }
            else
            {
                for (int j = 0; j < this.Controller.players.Count; j++)
                {
                    bool flag = false;
                    for (int k = 0; k < this.Controller.playersDone.Count; k++)
                    {
                        if (this.Controller.players[j].PlayerIndex == this.Controller.playersDone[k][0])
                        {
                            flag = true;
                        }
                    }
                    if (!flag)
                    {
                        this.indexDurakPlayer = this.Controller.players[j].PlayerIndex;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// GameCount goes up first, so the divisor is at least 1. A loss resets WinStrips and a win
        /// adds one. For example, 3 wins in 4 games give 300 / 400 = 0.75, so WinPercent is 75; 1
        /// in 3 is cut down to 33.
        /// </summary>
        private void RefreshLocalStat()
        {
            this.Controller.GameCount++;
            if (this.indexDurakPlayer == this.Controller.HumanPlayerIndex)
            {
                this.Controller.LoseCount++;
                this.Controller.WinStrips = 0;
            }
            if (this.indexWinnerPlayer == this.Controller.HumanPlayerIndex)
            {
                this.Controller.WinCount++;
                this.Controller.WinStrips++;
            }
            float num = (this.Controller.WinCount * 100f) / (this.Controller.GameCount * 100);
            this.Controller.WinPercent = (int) (num * 100f);
        }
    }
}
