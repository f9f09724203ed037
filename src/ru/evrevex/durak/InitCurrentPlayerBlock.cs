/*
 * Picks the attacker and defender at the start of each round, then moves to the attack logic. On
 * the first draw, the attacker chosen earlier is kept. Later rounds move the attack to the next
 * seat that still holds cards, skipping the previous defender if that player took. The defender is
 * the next seat after the attacker that holds cards, and the defender's hand size caps how many
 * cards may be played against them.
 */
using System;
using System.Linq;
using UnityEngine;

namespace ru.evrevex.durak
{
    public class InitCurrentPlayerBlock : DurakUnityLogicAdvanced
    {
        public InitCurrentPlayerBlock()
        {

        }

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Init current player! " + Controller.IsFirstDraw + " " + Controller.CurrentPlayerIndex);

            if (!Controller.IsFirstDraw)
            {
                // This must run before SetReflectPlayer, because it reads the previous round's
                // reflectPlayer and ReflectPlayerTake, which are replaced and reset just after.
                SetCurrentPlayer();
            }

            SetReflectPlayer();
            Controller.IsFirstDraw = false;
            Controller.ReflectPlayerTake = false;
            Controller.StopPlayerIndex = Controller.currentPlayer.PlayerIndex;

            ParentAdvanced.DoGlobalEvent(this, "on_set_timer_color", Controller.reflectPlayer.PlayerIndex);
            ParentAdvanced.DoGlobalEvent(this, "on_enable_raycast_hands");

            Controller.SetActiveLogic("attackblock");
        }

        private void SetCurrentPlayer()
        {
            bool _needChange = false;

            // Steps one seat at a time, wrapping at the end. A seat is rejected if it belongs to
            // the previous defender who took, or if its hand is empty. For example, with 3 seats,
            // the current seat 0 and defender 1 having taken: seat 1 is skipped and seat 2
            // attacks.
            while (!_needChange)
            {
                Controller.CurrentPlayerIndex++;
                if (Controller.CurrentPlayerIndex >= Controller.players.Count)
                {
                    Controller.CurrentPlayerIndex = 0;
                }

                _needChange = true;
                if (Controller.CurrentPlayerIndex == Controller.reflectPlayer.PlayerIndex && Controller.ReflectPlayerTake)
                {
                    _needChange = false;
                }

                if (Controller.players[Controller.CurrentPlayerIndex].Hand.Count == 0)
                {
                    _needChange = false;
                }
            }

            Controller.CurrentPlayer = Controller.players[Controller.CurrentPlayerIndex];
        }

        private void SetReflectPlayer()
        {
            int _selectedIndex = Controller.CurrentPlayerIndex;
            bool _needChange = false;

            while (!_needChange)
            {
                _selectedIndex++;
                if (_selectedIndex >= Controller.players.Count)
                {
                    _selectedIndex = 0;
                }

                _needChange = true;
                if (Controller.players[_selectedIndex].Hand.Count == 0)
                {
                    _needChange = false;
                }
            }


            Controller.ReflectPlayerIndex = _selectedIndex;
            Controller.reflectPlayer = Controller.players[_selectedIndex];

            // The cap is the defender's hand size, at most 6, and at most 5 while IsFirstDrop is
            // set. For example, 8 cards on the first drop gives 5, and 3 cards gives 3.
            Controller.MaxCountCard = Controller.reflectPlayer.Hand.Count;

            if (Controller.MaxCountCard > 6)
                Controller.MaxCountCard = 6;
            if (Controller.IsFirstDrop && Controller.MaxCountCard > 5)
                Controller.MaxCountCard = 5;
        }
    }
}
