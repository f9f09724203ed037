/*
 * Sets up the trump card for a multiplayer game. The last card in the deck takes the trump id sent
 * by the server, its suit becomes the trump suit, and the human player's hand is re-flagged to
 * match. The view is then asked to refresh the trump card, and the logic waits for the
 * "end_refresh_trump_card" reply before moving on to choosing the current player.
 */
using UnityEngine;
using ru.evrevex.logic;
using ru.evrevex.api;

namespace ru.evrevex.durak{
    public class InitTrumpCardMultiplayer : DurakUnityLogicAdvanced {
        public override void OnEnter(params object[] args)
        {
            Debug.Log("Init trump block!");

            //Main trump card
            Controller.mainTrumpCard = Controller.deck[Controller.deck.Count - 1];
            // The stored command is read as a BeginStep, the message type that carries TrumpCard.
            Controller.mainTrumpCard.SetCardId(((BeginStep)Controller.beginStepCmd).TrumpCard);
            Controller.mainTrumpCard.IsTrumpCard = true;
            Controller.TrumpCardSuit = Controller.mainTrumpCard.SuitCard;

            //Change trump cards in hand for player
            foreach (Card card in Controller.hands[Controller.HumanPlayerIndex]) {
                // Each card's flag is cleared before the suit check, so cards flagged under an
                // earlier trump suit lose the flag.
                card.IsTrumpCard = false;
                if (card.SuitCard == Controller.TrumpCardSuit) {
                    card.IsTrumpCard = true;
                }
            }

            //Refresh trump card
            DoGlobalEvent("on_trump_card_refresh", new object[] { Controller.mainTrumpCard });
        }

        public override void End(params object[] args)
        {
            switch ((string)args[0]) {
                case "end_refresh_trump_card":
                    Controller.SetActiveLogic("initcurrplayermultiplayer");
                break;
                case "end_server_disconnect":
                    Debug.LogError("INIT TRUMP CARD SERVER DISCONNECT");
                    Controller.SetActiveLogic("syncmultiplayer", new object[]{"inittrumpmultiplayer"});
                break;
            }
        }
    }
}
