/*
 * Shows the multiplayer game-over result, then restarts, leaves the room or hands over to
 * resynchronisation. OnEnter takes a WinInfo, splits its pipe-separated strings, logs the human
 * player's winnings and sends view events that fill and show the result panel. End reacts to the
 * view. Once the message is shown, it arms two countdowns that OnUpdate advances: one shows an
 * interstitial and one closes the screen by itself. Either interstitial outcome re-enables the
 * buttons. Btn handles both manual choices, and the auto-close goes through the same close branch.
 */
using System;
using UnityEngine;

namespace ru.evrevex.durak
{
    public class GameOverMultiplayer : DurakUnityLogicAdvanced
    {
        /// <summary>
        /// End sets this on end_message_show. While it is true, OnUpdate counts dff up, shows one
        /// interstitial once dff passes 2 seconds, then clears the flag.
        /// </summary>
        private bool adsOn;
        /// <summary>
        /// Arms the auto-close countdown kept in df. It is cleared when it fires, so the close runs
        /// only once per arming.
        /// </summary>
        private bool timerOn;
        /// <summary>
        /// df sums the values OnUpdate receives in args[0], and dff sums Time.deltaTime. Both are
        /// zeroed when OnEnter gets a WinInfo and after their countdown fires.
        /// </summary>
        private float df;
        private float dff;

        public GameOverMultiplayer()
        {
        }

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Game over MULTIPLAYER block!");
            // With a WinInfo the result is built from scratch. Without one, only the buttons and
            // the result buttons are re-enabled, and the panel already set up is left as it is.
            if (args.Length > 0 && null != args[0])
            {
                var _gameInfo = (WinInfo)args[0];
                // Positions, position differences and coins each hold one pipe-separated entry per
                // player and go to the view as split.
                var _currentPositions = _gameInfo.GetCurrentPositions().Split('|');
                var _diffCurrentPositions = _gameInfo.GetDiffCurrentPositions().Split('|');
                var _coins = _gameInfo.GetCoinsPrize().Split('|');
                var _names = new string[Controller.CountPlayers];
                var _players = new int[Controller.CountPlayers];

                for( int i = 0; i < Controller.CountPlayers; i++ )
                {
                    _names[i] = Controller.players[i].Name;
                    _players[i] = Controller.players[i].PlayerIndex;
                }

                // Both countdowns are reset and stay off until end_message_show, so nothing from
                // an earlier game-over carries over.
                df = 0;
                dff = 0;
                timerOn = false;
                adsOn = false;

                Debug.Log("PLAYER COINS PRIZE =" + _coins[Controller.HumanMultiplayerIndex]);

                int _coinsWin = 0;

                // Each coins entry reads "index_amount". The loop takes the amount of the first
                // entry whose index equals the human's multiplayer index: for example,
                // "0_150|1_-50" with index 1 gives -50. If no entry matches, _coinsWin stays 0,
                // and a malformed entry makes int.Parse throw.
                for (int i = 0; i < _coins.Length; i++ )
                {
                    if (int.Parse(_coins[i].Split('_')[0]) == Controller.HumanMultiplayerIndex)
                    {
                        _coinsWin = int.Parse(_coins[i].Split('_')[1]);
                        break;
                    }
                }

                //here we use ticket cost to calc the real bank wins
                _coinsWin += StaticHelpers.MainGameBets[Controller.GameBetCount]; 

                // The logged value is the prize plus the bet at MainGameBets[GameBetCount]. For
                // example, a prize of 150 with a bet of 100 logs 250.
                MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("Income").SetEventAction("Game over " + _coinsWin).SetEventLabel("Game").SetEventValue(_coinsWin));

                ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "game_restart");
                // These buttons stay disabled until End gets an interstitial outcome, so the
                // player cannot act before the ad step.
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "continue", "leavegame", "GameOverMultiplayerBg", "WhiteFlagButton");

                for (int i = 0; i < Controller.CountPlayers; i++)
                {
                    ParentAdvanced.DoGlobalEvent(this, "on_opponent_connection_trouble", 1, i);
                }

                // The result buttons start hidden and the timer visible. The buttons come back
                // only through the interstitial branch in End.
                ParentAdvanced.DoGlobalEvent(this, "on_set_game_result_buttons", "game_over_multiplayer", false);
                ParentAdvanced.DoGlobalEvent(this, "on_set_game_result_timer", "game_over_multiplayer", true);
                ParentAdvanced.DoGlobalEvent(this, "on_set_game_result", "game_over_multiplayer", Controller.DurakMultiplayerIndex, Controller.WinnerMultiplayerIndex, _names, _players, _currentPositions, _diffCurrentPositions, _coins);
                ParentAdvanced.DoGlobalEvent(this, "on_show_message", "game_over_multiplayer", TextManager.GetString("GAME OVER!"));
            }
            else
            {
                ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", "continue", "leavegame", "GameOverMultiplayerBg");
                ParentAdvanced.DoGlobalEvent(this, "on_set_game_result_buttons", "game_over_multiplayer", true);
            }
        }

        public override void Btn(params object[] args)
        {
            // args[0] must be a string. Names that match neither case do nothing.
            switch ((string)args[0])
            {
                case "btn_GameContinue":
                    ParentAdvanced.DoGlobalEvent(this, "on_buttons_disable", "continue", "leavegame", "GameOverMultiplayerBg");
                    ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "game_over_multiplayer");
                    Controller.SetActiveLogic("restartmultiplayer");
                    break;
                case "btn_CloseGameOver":
                    // The room exit is queued on the socket request queue before switching to
                    // exitmultiplayer. Both the close button and the 20-unit timer in OnUpdate
                    // come through here.
                    Controller.socketRequestQueue.Enqueue(new ExitGameRoomRequestCmd());
                    Controller.SetActiveLogic("exitmultiplayer", "key");
                    break;
            }
        }

        public override void End(params object[] args)
        {
            switch ((string)args[0])
            {
                case "end_message_show":
                    // Both countdowns start only after the game-over message has finished showing.
                    timerOn = true;
                    adsOn = true;
                    break;
                case "end_interstitial_showed":
                case "end_interstitial_not_loaded":
                    // Both the shown and the not-loaded outcome re-enable the same controls, so a
                    // missing ad does not leave the screen locked.
                    ParentAdvanced.DoGlobalEvent(this, "on_buttons_enable", "continue", "leavegame", "GameOverMultiplayerBg");
                    ParentAdvanced.DoGlobalEvent(this, "on_set_game_result_buttons", "game_over_multiplayer", true);
                    break;
                case "end_server_disconnect":
                    Debug.LogError(" GAME OVER SERVER DISCONNECT");
                    // Passes this logic's own name on to syncmultiplayer.
                    Controller.SetActiveLogic("syncmultiplayer", "gameovermultiplayer");
                    break;
            }
        }

        public override void OnUpdate(params object[] args)
        {
            if (timerOn)
            {
                // args[0] must be a boxed float, or the cast throws. Once df reaches 20, the timer
                // is disarmed before Btn is called, so the exit request is queued once.
                df += (float)args[0];

                if (df >= 20.0f)
                {
                    timerOn = false;
                    df = 0;
                    Btn("btn_CloseGameOver");
                }
            }

            if(adsOn)
            {
                // Unlike df, this countdown uses Time.deltaTime. The test is strict, so it fires
                // on the first frame after more than 2 seconds.
                dff += Time.deltaTime;

                if (dff > 2.0f)
                {
                    adsOn = false;
                    dff = 0;
                    ParentAdvanced.DoGlobalEvent(this, "on_show_interstitial");
                }
            }
        }
    }
}
