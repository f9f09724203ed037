/*
 * Moves the defender role on to the next seat that still holds cards, and makes the previous
 * defender the current player. It records that player as the stop seat, caps how many cards may be
 * played, updates the timer colour and hand input, and then starts the single-player or
 * multiplayer transfer-defense logic. SetReflectPlayer has to run before StopPlayerIndex is set,
 * because it is what changes currentPlayer.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
    public class SwitchReflectPlayerBlock : DurakUnityLogicAdvanced
    {
        #region ILogic implementation

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Switch reflector player!");
            SetReflectPlayer();
            // The seat that just gave up defending becomes the stop point, where
            // SwitchPlayerMultiplayer ends the round.
            Controller.StopPlayerIndex = Controller.currentPlayer.PlayerIndex;


            ParentAdvanced.DoGlobalEvent(this, "on_set_timer_color", Controller.reflectPlayer.PlayerIndex);

            ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");

            switch (Controller.MainGameMode) {
                case MainGameController.GameMode.Single:
                    Controller.SetActiveLogic("defensetransferableblock", new object[0]);
                    break;
                case MainGameController.GameMode.Multiplayer:
                    Controller.SetActiveLogic("defensetransfermultiplayer", new object[0]);
                    break;
            }
        }

        /// <summary>
        /// Searches for the new defender before reflectPlayer is overwritten, so the search starts
        /// from the old defender's seat.
        /// </summary>
        void SetReflectPlayer()
        {
            int reflectIndex = Controller.reflectPlayer.PlayerIndex;

            bool isCycle = false;
            // Skips empty hands and wraps to seat 0. If only the old defender has cards, the loop
            // lands back on that same seat.
            while (!isCycle) {
                reflectIndex++;
                if (reflectIndex >= Controller.players.Count) {
                    reflectIndex = 0;
                }

                isCycle = true;

                if (Controller.players[reflectIndex].Hand.Count == 0) {
                    isCycle = false;
                }
            }
            Controller.CurrentPlayer = Controller.reflectPlayer;
            Controller.CurrentPlayerIndex = Controller.currentPlayer.PlayerIndex;
            Controller.ReflectPlayerIndex = reflectIndex;

            Controller.reflectPlayer = Controller.players[reflectIndex];
            // The cap is the defender's hand size, at most 6, and at most 5 while IsFirstDrop
            // holds. Example: 8 cards gives 6, 7 cards on the first drop gives 5, 4 cards gives 4.
            Controller.MaxCountCard = Controller.reflectPlayer.Hand.Count;
            if (Controller.MaxCountCard > 6) {
                Controller.MaxCountCard = 6;
            }

            if (Controller.IsFirstDrop) {
                if (Controller.MaxCountCard > 5) {
                    Controller.MaxCountCard = 5;
                }
            }
        }

        #endregion
    }
}
