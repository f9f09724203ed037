/*
 * Chooses the first attacker of a round. With no loser recorded (DurakPlayerIndex is -1), the seat
 * holding the lowest trump starts, and if such a card was found the view shows it first. Otherwise
 * the seat beside the last loser starts, and FromOrUnder sets which neighbour. Both paths end in
 * initcurrentplayer, either directly or after end_show_player_trump_card.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
    public class InitFirstPlayerBlock : DurakUnityLogicAdvanced
    {
        public InitFirstPlayerBlock()
        {

        }

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Init first player block! " + Controller.DurakPlayerIndex);

            //проверка, есть ли дурак
            if (Controller.DurakPlayerIndex == -1)
            {
                //если игры нет
                SetFirstPlayer();
            }
            else
            {
                //если есть
                NewFirstPlayerAfterRound();
            }
        }

        private void SetFirstPlayer()
        {
            // The search starts from ace and keeps a trump only if its ValueCard is strictly lower
            // than the best so far, so on a tie the earlier hand wins. If no card qualifies, seat
            // 0 starts and no card is shown. It relies on the IsTrumpCard flags set by the trump
            // logic.
            int _Index = 0;
            Card.CardValues _ValueCard = Card.CardValues.ace;
            Card _TrumpCard = null;

            for (int i = 0; i < Controller.hands.Count; i++)
            {
                for (int j = 0; j < Controller.hands[i].Count; j++)
                {
                    if (Controller.hands[i][j].IsTrumpCard)
                    {
                        if (Controller.hands[i][j].ValueCard < _ValueCard)
                        {
                            _Index = i;
                            _ValueCard = Controller.hands[i][j].ValueCard;
                            _TrumpCard = Controller.hands[i][j];
                        }
                    }
                }
            }

            Controller.CurrentPlayerIndex = _Index;
            Controller.CurrentPlayer = Controller.players[Controller.CurrentPlayerIndex];

            if (_TrumpCard != null)
            {
                // The move to initcurrentplayer waits for the view's end_show_player_trump_card,
                // handled in End.
                ParentAdvanced.DoGlobalEvent(this, "on_player_trump_card_show", _Index, _TrumpCard);
            }
            else
            {
                Controller.SetActiveLogic("initcurrentplayer");
            }
        }

        private void NewFirstPlayerAfterRound()
        {
            int _index = Controller.DurakPlayerIndex;

            // True moves one seat forward from the loser and false one seat back, wrapping at both
            // ends. With 4 players, loser 3 and true gives seat 0, and loser 0 and false gives
            // seat 3.
            if (Controller.FromOrUnder)
            {
                _index++;
                if (_index >= Controller.CountPlayers)
                {
                    _index = 0;
                }
            }
            else
            {
                _index--;
                if (_index < 0)
                {
                    _index = Controller.CountPlayers - 1;
                }
            }

            Controller.CurrentPlayerIndex = _index;
            Controller.CurrentPlayer = Controller.players[Controller.CurrentPlayerIndex];

            Controller.SetActiveLogic("initcurrentplayer");
        }

        public override void End(params object[] args)
        {
            switch ((string)args[0])
            {
                case "end_show_player_trump_card":
                    Controller.SetActiveLogic("initcurrentplayer");
                    break;
            }
        }
    }
}
