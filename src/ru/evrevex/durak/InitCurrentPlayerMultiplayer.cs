/*
 * Sets up each multiplayer round. It reads the server's begin-step command to pick the attacking
 * and defending seats, works out the round's card limit from the defender's hand and resets
 * per-round flags. It then hands control to the "attackmultiplayer" logic. Controller.beginStepCmd
 * must be set before entry. It may be a BEGIN_STEP or an END_TURN message, and both carry an
 * active and a defense player index.
 */
using UnityEngine;
using ru.evrevex.logic;
using ru.evrevex.api;

namespace ru.evrevex.durak{
    public class InitCurrentPlayerMultiplayer : DurakUnityLogicAdvanced {
        public override void OnEnter(params object[] args)
        {
            Debug.Log("Init current player!");

            // The current player must be chosen first, because transferFirstPlayer below reads
            // CurrentPlayerIndex.
            SetCurrentPlayer();
            SetReflectPlayer();

            Controller.IsFirstDraw = false;
            Controller.ReflectPlayerTake = false;

            //Set start player server for end game
            Controller.StopPlayerIndex = Controller.currentPlayer.PlayerIndex;

            //Set first transfer player for transferable
            if (Controller.SingleGameType == MainGameController.GameType.Transferable) {
                Controller.transferFirstPlayer = Controller.players[Controller.CurrentPlayerIndex];
            }

            // The timer color is keyed to the defending seat, so reflectPlayer must already have
            // been set by SetReflectPlayer.
            DoGlobalEvent("on_set_timer_color", new object[]{Controller.reflectPlayer.PlayerIndex});
            DoGlobalEvent("on_enable_raycast_hands");

            Controller.SetActiveLogic("attackmultiplayer");
        }

        public override void End(params object[] args)
        {
            switch ((string)args[0]) {
                case "end_server_disconnect":
                    Debug.LogError(" INIT CURRENT PLAYER SERVER DISCONNECT");
                    // On disconnect this logic's own name is passed as the argument to the sync
                    // logic.
                    Controller.SetActiveLogic("syncmultiplayer", new object[]{"initcurrplayermultiplayer"});
                break;
            }
        }

        private void SetCurrentPlayer()
        {
            // A command that is neither BEGIN_STEP nor END_TURN leaves CurrentPlayerIndex at its
            // previous value, and that value is then used to pick the player.
            switch(Controller.beginStepCmd.Cmd)
            {
                case ProtocolCmd.BEGIN_STEP:
                    Controller.CurrentPlayerIndex = ((BeginStep)Controller.beginStepCmd).ActivePlayerIndex;
                break;

                case ProtocolCmd.END_TURN:
                    Controller.CurrentPlayerIndex = ((EndTurn)Controller.beginStepCmd).ActivePlayerIndex;
                break;
            }

            Controller.CurrentPlayer = Controller.players[Controller.CurrentPlayerIndex];
        }

        private void SetReflectPlayer()
        {
            switch(Controller.beginStepCmd.Cmd)
            {
                case ProtocolCmd.BEGIN_STEP:
                    Controller.ReflectPlayerIndex = ((BeginStep)Controller.beginStepCmd).DefensePlayerIndex;
                break;

                case ProtocolCmd.END_TURN:
                    Controller.ReflectPlayerIndex = ((EndTurn)Controller.beginStepCmd).DefensePlayerIndex;
                break;
            }

            Controller.reflectPlayer = Controller.players[Controller.ReflectPlayerIndex];

            // The round's card limit is the defender's hand size, capped at 6, or at 5 when
            // IsFirstDrop is set. For example, a hand of 8 gives 6, a hand of 6 on a first drop
            // gives 5, and a hand of 3 stays 3.
            Controller.MaxCountCard = Controller.reflectPlayer.Hand.Count;
            if (Controller.MaxCountCard > 6)
            {
                Controller.MaxCountCard = 6;
            }

            if (Controller.IsFirstDrop && Controller.MaxCountCard > 5)
            {
                Controller.MaxCountCard = 5;
            }
        }
    }
}
