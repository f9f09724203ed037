/*
 * Lets the player choose the settings for a single game. OnEnter records which logic to return to
 * and shows the "configurator" canvas. When the canvas reports it is active, Start sends the
 * controller's current values to the UI. Each "end_set_..." event writes a choice back to the
 * controller; "play" switches to "init", while "escape" returns to the block named on entry.
 */
namespace ru.evrevex.durak
{
    using ru.evrevex.logic;
    using UnityEngine;

    public class GameConfigBlock : DurakUnityLogicAdvanced, ILogic, IUnityLogic
    {
        /// <summary>
        /// Name of the logic that "escape" switches back to. OnEnter overwrites it with args[0], so
        /// a caller must pass a name.
        /// </summary>
        private string nameBlock = "lobby";

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Configurator!");
            // Clears the saved "state" key; GameOverBlock stores "gameover" under the same key.
            PlayerPrefs.SetString("state", string.Empty);
            this.nameBlock = (string)args[0];
            base.DoGlobalEvent("on_hide_connecting", new object[] { "multiplayer_lobby" });
            base.DoGlobalEvent("on_hide_connecting", new object[] { "multiplayer_game" });
            base.DoGlobalEvent("on_show_canvas", new object[] { "configurator" });
        }


        /// <summary>
        /// Sends game type, card count, player count and bet in that order. Throw-in mode is sent
        /// as 0 when all players may throw in and 1 otherwise, the same index mapping that
        /// "end_set_throwin_mode" reads back.
        /// </summary>
        private void Start()
        {
            Debug.Log("Start Gonfig");
            base.DoGlobalEvent("on_set_create_game_btn", new object[] { true });
            base.DoGlobalEvent("on_set_game_mode", new object[] { true, false });
            base.DoGlobalEvent("on_set_game_type", new object[] { this.Controller.SingleGameType });
            base.DoGlobalEvent("on_set_count_cards", new object[] { this.Controller.SingleCardCount });
            base.DoGlobalEvent("on_set_count_palyers", new object[] { this.Controller.CountPlayers });
            base.DoGlobalEvent("on_set_count_bet", new object[] { this.Controller.GameBetCount });
            if (this.Controller.AllPlayersThrowIn)
            {
                base.DoGlobalEvent("on_set_throwin_mode", new object[] { 0 });
            }
            else
            {
                base.DoGlobalEvent("on_set_throwin_mode", new object[] { 1 });
            }
        }

        public override void End(params object[] args)
        {
            switch ((string) args[0])
            {
                case "end_canvas_activated":
                    base.DoGlobalEvent("on_set_ui_mode", new object[] { 0 });
                    this.Start();
                    return;

                // The UI sends the game type as its integer enum value.
                case "end_set_game_type":
                    args = (object[]) args[1];
                    this.Controller.SingleGameType = (MainGameController.GameType) ((int) args[0]);
                    return;

                // Selector index 0, 1 or 2 picks one of three fixed card counts. Any other index
                // leaves SingleCardCount unchanged.
                case "end_set_count_cards":
                    args = (object[]) args[1];
                    switch (((int)  args[0]))
                    {
                        case 0:
                            this.Controller.SingleCardCount = 0x24;
                            return;

                        case 1:
                            this.Controller.SingleCardCount = 0x34;
                            return;

                        case 2:
                            this.Controller.SingleCardCount = 0x36;
                            return;
                    }
                    return;
                
                // The player count is the index plus two: 0 gives 2 and 2 gives 4. Other indices
                // change nothing.
                case "end_set_count_players":
                    args = (object[]) args[1];
                    Debug.LogError((int)args[0]);
                    switch (((int)args[0]))
                    {
                        case 0:
                            this.Controller.CountPlayers = 2;
                            return;

                        case 1:
                            this.Controller.CountPlayers = 3;
                            return;

                        case 2:
                            this.Controller.CountPlayers = 4;
                            return;
                    }
                    return;

                // The bet is stored as the selector index, not as an amount.
                case "end_set_count_bet":
                    args = (object[]) args[1];
                    this.Controller.GameBetCount = (int) args[0];
                    return;

                // Index 0 allows all players to throw in and 1 does not; other values are ignored.
                case "end_set_throwin_mode":
                    args = (object[]) args[1];
                    Debug.Log((int)args[0]);
                    switch (((int) args[0]))
                    {
                        case 0:
                            this.Controller.AllPlayersThrowIn = true;
                            return;

                        case 1:
                            this.Controller.AllPlayersThrowIn = false;
                            return;
                    }
                    return;

                case "end_button_clicked":
                    args = (object[]) args[1];
                    switch (((string)args[0]))
                    {
                        // Hides the configurator and shows loading tips and a loading message
                        // before handing control to "init".
                        case "play":
                            base.DoGlobalEvent("on_hide_canvas", new object[] { "configurator" });
                            base.DoGlobalEvent("on_set_loading_tips", new object[0]);
                            base.DoGlobalEvent("on_show_message_and_hide", new object[] { "game_loading", TextManager.GetString(" LOADING...") });
                            this.Controller.SetActiveLogic("init", new object[0]);
                            return;

                        case "escape":
                            base.DoGlobalEvent("on_hide_canvas", new object[] { "configurator" });
                            this.Controller.SetActiveLogic(this.nameBlock, new object[0]);
                            return;
                    }
                    return;
            }
        }
    }
}
