/*
 * Fills a Deck on request. The "on_cards_generate" event supplies the deck and a type string,
 * CardsGenerate builds the card list for that type, and a coroutine adds one card per frame before
 * sending "end_cards_generate". The online types build placeholder cards named only by their
 * position.
 */
using System.Collections;
using ru.evrevex.logic;

using ru.evrevex.durak;

using UnityEngine;

public class CardsGenerator : AssignerBase, IAssigner 
{
	private Deck collection;
	private int step;
	/// <summary>
	/// step and tmpCards are shared with the coroutine, and CardsGenerate resets both before
	/// starting it.
	/// </summary>
	private System.Collections.Generic.List<Card> tmpCards = new System.Collections.Generic.List<Card>();

	protected override void HandleOnGlobalEvent (object sender, LogicEventArgs args)
	{
		switch (args.EventName) {
		case "on_cards_generate":
			collection = (Deck)args.Args [0];
			CardsGenerate ((string)args.Args [1]);
			break;
		}
	}

	public void CardsGenerate(string deckType)
	{
		tmpCards = new System.Collections.Generic.List<Card> ();
		step = 0;

		switch (deckType) {
		// Four suits with ranks 4 to 12 give 36 cards, with ids such as "card_2_10".
		case "36":

			for (int i = 0; i < 4; i++) {
				for (int j = 0; j < 9; j++) {
					tmpCards.Add (new Card (i, j + 4, "card_" + i + "_" + (j + 4)));
				}
			}

			break;
		case "52":
			for (int i = 0; i < 4; i++) {
				for (int j = 0; j < 13; j++) {
					tmpCards.Add (new Card (i, j, "card_" + i + "_" + j));
				}
			}
			break;
		case "54":
			for (int i = 0; i < 4; i++) {
				for (int j = 0; j < 13; j++) {
					tmpCards.Add (new Card (i, j, "card_" + i + "_" + j));
				}
			}
			// Two extra cards with suits 4 and 5 and rank 13 bring the total to 54.
			tmpCards.Add (new Card (4, 13, "card_" + 4 + "_" + 13));
			tmpCards.Add (new Card (5, 13, "card_" + 5 + "_" + 13));
			break;

		case "36_online":
			for (int i = 0; i < 36; i++) {
				tmpCards.Add (new Card ("fake_card_" + i));
			}
            break;
        case "52_online":
			for (int i = 0; i < 52; i++) {
				tmpCards.Add (new Card ("fake_card_" + i));
			}
            break;
        case "54_online":
			for (int i = 0; i < 54; i++) {
				tmpCards.Add (new Card ("fake_card_" + i));
			}
            break;
        case "14_online":
			for (int i = 0; i < 14; i++) {
				tmpCards.Add (new Card ("fake_card_" + i));
			}
            break;
		}

		// An unknown type leaves the list empty, so the coroutine's loop never runs and
		// "end_cards_generate" is never sent.
		Debug.Log (tmpCards.Count);
		StartCoroutine (AutoGenerationCards());
	}

	private IEnumerator AutoGenerationCards()
	{
		Debug.Log (step);

		while (step < tmpCards.Count) {
			collection.Add (tmpCards [step]);
			step++;
			// Cards are added one per frame, and the completion check runs after the wait, so the
			// end event follows the frame of the last card.
			yield return new WaitForEndOfFrame();
			if (step >= tmpCards.Count) {
                Debug.LogError("AutoGenerationCards +++");
				SendActiveLogic ("end_cards_generate");
			}
		}
	}
}
