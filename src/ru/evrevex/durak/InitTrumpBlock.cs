/*
 * Chooses the trump card and marks every card in the hands and the deck as trump or not. Searching
 * back from the end of the deck, the trump is the first card whose ValueInt is not 13. Its CardId
 * is saved in PlayerPrefs and the view is asked to refresh the trump display. When the view
 * reports end_refresh_trump_card, the first-player logic takes over and reads the IsTrumpCard
 * flags set here.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
    public class InitTrumpBlock : DurakUnityLogicAdvanced
    {
        public InitTrumpBlock()
        {

        }

        public override void OnEnter(params object[] args)
        {
            Debug.Log("Init trump block!");

            bool _Check = true;
            int _Value = 1;

            // _Value counts back from the end of the deck: it tries the last card first, then
            // moves one card earlier for each card whose ValueInt is 13.
            while (_Check)
            {
                Controller.mainTrumpCard = Controller.deck[Controller.deck.Count - _Value];
                if (Controller.mainTrumpCard.ValueInt == 13)
                {
                    _Value++;
                }
                else
                {
                    _Check = false;
                }
            }

            for (int g = 0; g < Controller.hands.Count; g++)
            {
                // Each flag is cleared, then set if the card's suit matches the trump's. Cards of
                // suit red also count as trump when the trump is diamonds or hearts, and black
                // cards when it is clubs or spades. For example, a hearts trump flags hearts and
                // red cards but not black ones.
                foreach (Card c in Controller.hands[g])
                {
                    c.IsTrumpCard = false;
                    if (c.SuitCard == Controller.mainTrumpCard.SuitCard)
                    {
                        c.IsTrumpCard = true;
                    }
                    if (c.SuitCard == Card.CardSuits.red)
                    {
                        if (Controller.mainTrumpCard.SuitCard == Card.CardSuits.diamonds || Controller.mainTrumpCard.SuitCard == Card.CardSuits.hearts)
                        {
                            c.IsTrumpCard = true;
                        }
                    }
                    if (c.SuitCard == Card.CardSuits.black)
                    {
                        if (Controller.mainTrumpCard.SuitCard == Card.CardSuits.clubs || Controller.mainTrumpCard.SuitCard == Card.CardSuits.spades)
                        {
                            c.IsTrumpCard = true;
                        }
                    }
                }
            }

            // Undealt deck cards follow the same rule, so cards drawn later carry the right flag.
            foreach (Card c in Controller.deck)
            {
                c.IsTrumpCard = false;
                if (c.SuitCard == Controller.mainTrumpCard.SuitCard)
                {
                    c.IsTrumpCard = true;
                }
                if (c.SuitCard == Card.CardSuits.red)
                {
                    if (Controller.mainTrumpCard.SuitCard == Card.CardSuits.diamonds || Controller.mainTrumpCard.SuitCard == Card.CardSuits.hearts)
                    {
                        c.IsTrumpCard = true;
                    }
                }
                if (c.SuitCard == Card.CardSuits.black)
                {
                    if (Controller.mainTrumpCard.SuitCard == Card.CardSuits.clubs || Controller.mainTrumpCard.SuitCard == Card.CardSuits.spades)
                    {
                        c.IsTrumpCard = true;
                    }
                }
            }

            PlayerPrefs.SetString("saved_trump_card", Controller.mainTrumpCard.CardId);
            PlayerPrefs.Save();

            ParentAdvanced.DoGlobalEvent(this, "on_trump_card_refresh", Controller.mainTrumpCard);
        }

        public override void End(params object[] args)
        {
            switch ((string)args[0])
            {
                case "end_refresh_trump_card":
                    Controller.SetActiveLogic("initfirstplayer");
                    break;
            }
        }
    }
}
