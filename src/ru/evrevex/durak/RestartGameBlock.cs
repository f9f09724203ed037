/*
 * Prepares a new single-player round. On entry it clears the finished-players record, logs the
 * game setup, gathers every card from the hands, the discard pile and the table back into the
 * deck, shuffles it and clears the table display. When the deck-refresh event returns
 * "end_refresh_deck", the block waits more than one second of OnUpdate time. It then resets the
 * per-round flags and the trump card, asks for an interstitial and moves to "draw".
 */
using UnityEngine;

namespace ru.evrevex.durak
{
    public class RestartGameBlock : DurakUnityLogicAdvanced
    {
        public override void OnEnter(params  object[] args)
        {
            this.Controller.playersDone= new  System.Collections.Generic.List<int[]>();
            MainSettings.GA.LogScreen("SINGLE "+this.Controller.SingleGameType + " "+this.Controller.CountPlayers + " players "+this.Controller.SingleCardCount+" cards");
            // Finished players are reset both in memory and in PlayerPrefs, the card-move speed is
            // set to "default", and PlayerPrefs.Save writes both to disk.
            PlayerPrefs.SetString("saved_players_done", string.Empty);		
            PlayerPrefs.SetString("speed_card_move", "default");
            PlayerPrefs.Save();

            this.Controller.GameStepNumber = 0;
            FillDeck();
            this.Controller.deck.Shuffle();
            Debug.Log(this.Controller.deck.Count);
            // With no arguments, the previous loser's index is shown. With any argument, the loser
            // is first set to -1.
            if (args.Length == 0)
            {
                ParentAdvanced.DoGlobalEvent(this, "on_show_durak", new object[] { this.Controller.DurakPlayerIndex });
            }
            else
            {
                this.Controller.DurakPlayerIndex = -1;
                ParentAdvanced.DoGlobalEvent(this, "on_show_durak", new object[] { this.Controller.DurakPlayerIndex });
            }

            ParentAdvanced.DoGlobalEvent(this, "on_table_clear");
            ParentAdvanced.DoGlobalEvent(this, "on_deck_refresh");

        }

        /// <summary>
        /// Moves every card back into the deck, in this order: the hands of seats 0 to CountPlayers
        /// minus 1, the discard pile, then the attack and defence cards of each table pair,
        /// skipping empty slots. Finally it saves the now-empty discard pile and table.
        /// </summary>
        void FillDeck()
        {
            for (int i = 0; i < this.Controller.CountPlayers; i++)
            {
                // Takes the first card each time until the hand is empty. Hands at indexes from
                // CountPlayers upward are not touched.
                while (this.Controller.hands[i].Count > 0)
                {
                     
                    Card c = this.Controller.hands[i][0];
                    this.Controller.hands[i].Remove(c);
                    this.Controller.deck.Add(c);
				
                }
            }
            while (this.Controller.drop.Count > 0)
            {
                this.Controller.deck.Add(this.Controller.drop[0]);
                this.Controller.drop.Remove(this.Controller.drop[0]);

            }


            while (this.Controller.tableCards.Count > 0)
            {
                if (this.Controller.tableCards[0].attackCard != null)
                    this.Controller.deck.Add(this.Controller.tableCards[0].attackCard);
                if (this.Controller.tableCards[0].defenseCard != null)
                    this.Controller.deck.Add(this.Controller.tableCards[0].defenseCard);
                this.Controller.tableCards.Remove(this.Controller.tableCards[0]);

            }
            this.Controller.drop.Saved("saved_drop");


            this.Controller.tableCards.SaveTable();
        }

        public override void End(params  object[] args)
        {
            switch ((string)args[0])
            {
                case "end_refresh_deck":
                    {
                        this.waiting = true;
                        break;
                    }
            }
        }

        #region Loop
        /// <summary>
        /// Set by end_refresh_deck, after which OnUpdate adds the elapsed time from args[0] to df.
        /// </summary>
        bool waiting;
        float df;
        public override void OnUpdate(params  object[] args)
        {
            if (this.waiting)
            {
                df += (float)args[0];
                // The wait ends on the first update where df exceeds one second. Both waiting and
                // df are reset, so a later refresh waits again.
                if (df >1f)
                {
                    waiting = false;
                    df = 0f;
                    this.Controller.ReflectPlayerTake = false;
				
                    this.Controller.IsFirstDrop = true;
                    this.Controller.IsFirstDraw = true;
                    this.Controller.mainTrumpCard = null;
                    ParentAdvanced.DoGlobalEvent(this, "on_load_interstitial");
                    this.Controller.SetActiveLogic("draw");
                }

            }
        }
        #endregion
    }
}
