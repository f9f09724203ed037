using UnityEngine;
using System.Collections.Generic;

namespace ru.evrevex.durak
{

	/// <summary>
	/// Computer opponent that scores each playable card with KF_BASE weights and plays the
	/// highest-scoring card that clears a border.
	/// </summary>
	public class ProAIPlayer : Player {

		/// <summary>
		/// Dictionaries required to calculate the strength of the hand
		/// </summary>
		private Dictionary<Card.CardValues, int> dict_val_count;
		private Dictionary<Card.CardValues, int> dict_val_sum;
		private Dictionary<Card, int> attackValues;
		private Dictionary<Card, int> attackBonuses;
		private Dictionary<Card, int> defenseValues;

		//Base value of each card in the deck
		private int[] KF_BASE = { 12927, 9663, 6463, 4831, 3231, 2415, 1615, 1207, 807, 603, 403, 301, 201, 150, 100, 30 };
		/// <summary>
		/// ValueToInt returns index plus two, so two maps to 2 and joker to 15; KF_BASE is indexed
		/// with that result.
		/// </summary>
		private Card.CardValues[] cv = {
			Card.CardValues.two, Card.CardValues.three, Card.CardValues.four, 
			Card.CardValues.five, Card.CardValues.six, Card.CardValues.seven, 
			Card.CardValues.eight, Card.CardValues.nine, Card.CardValues.ten,
			Card.CardValues.jack, Card.CardValues.queen, Card.CardValues.king,
			Card.CardValues.ace, Card.CardValues.joker};

		//kf_trump_attack – a multiplier that is used to determine the power of the hand during attack.
		private float kf_trump_attack = 0.8f;

		//kf_trump_defense – a multiplier that is used to determine the power of the hand during defense.
		private float kf_trump_defense = 0.8f;

		//Border by number of card in deck
		private int[] attack_card_borders = { 200, 150, 100, 0 };
		private int[] defense_card_borders = { 100, 75, 50, 0 };
		private int attack_card_border = 200;
		private int defense_card_border = 100;

		public ProAIPlayer(string name, int playerIndex, Deck hand) : base (name, playerIndex, hand)
		{

		}
		
		/// <summary>
		/// args[0] is the command string and args[1] the step block, cast to the type matching the
		/// command.
		/// </summary>
		public override void Play(params object[] args)
		{
			string key = (string)args[0];
			switch (key) {
			case "MOVE":
				this.Move((AttackStepBlock)args [1]);
				break;
			case "BEAT":
				this.Beat((DefenseStepBlock)args [1]);
				break;
			case "BEAT_TRANSFER":
				this.Beat((DefenseStepTransferableBlock)args [1]);
				break;
			default:
				Debug.LogError("Command not found!");
				break;
			}
		}

		/// <summary>
		/// Fewer cards left in the deck lower the border, so the computer plays more freely late in
		/// the game; below three cards it is zero.
		/// </summary>
		private void SetBorder(int deckCount, string typeBorder)
		{
			switch (typeBorder) {
			case "attack":
				if (deckCount > 12)
					attack_card_border = attack_card_borders[0];
				else if (deckCount <= 12 && deckCount > 8)
					attack_card_border = attack_card_borders[1];
				else if (deckCount <= 8 && deckCount >= 3)
					attack_card_border = attack_card_borders[2];
				else
					attack_card_border = attack_card_borders[3];
				break;
			case "defense":
				if (deckCount > 12)
					defense_card_border = defense_card_borders[0];
				else if (deckCount <= 12 && deckCount > 8)
					defense_card_border = defense_card_borders[1];
				else if (deckCount <= 8 && deckCount >= 3)
					defense_card_border = defense_card_borders[2];
				else
					defense_card_border = defense_card_borders[3];
				break;
			}
		}

		/// <summary>
		/// Attacks only while the table holds fewer than MaxCountCard pairs; otherwise, or with no
		/// legal card, it passes.
		/// </summary>
		private void Move(AttackStepBlock parent)
		{
			SetBorder(parent.Controller.deck.Count, "attack");
			//temporary list for making move (the list holds cards for convenience)
			List<Card> tmpHand = new List<Card>();
			
			if (parent.Controller.tableCards.Count < parent.Controller.MaxCountCard) {
				//if the table is empty then computer can make a move by any card.
				if (parent.Controller.tableCards.Count == 0) {
					foreach (Card c in this.Hand)
						tmpHand.Add(c);
				}
				else { //else computer can make a move by any card with value which is on the table (attack or defense card).
					// A card is added once even if several table pairs share its value, because
					// the inner loop breaks on the first match.
					foreach (Card c in this.Hand) {
						foreach (TablePair tp in parent.Controller.tableCards)
							if (tp.attackCard.ValueCard == c.ValueCard || (tp.defenseCard != null && tp.defenseCard.ValueCard == c.ValueCard)) {
								tmpHand.Add(c);
								break;
							}
					}
				}
				
				if (tmpHand.Count > 0) {
					//Compute the sum of the value of all the same cards in the hand
					this.FillFirstDict(parent, tmpHand);
					//Compute the sum of the value of reflectPlayer's cards that can be beaten
					this.FillSecondDict(parent, tmpHand);
					//Choose the card to play
					this.CalcSum(parent);
				} else {
					parent.PlayerResult("PASS");
				}
			} else {
				parent.PlayerResult("PASS");
			}
		}

		/// <summary>
		/// Scores each candidate as the summed weight of all candidates of the same value, so pairs
		/// and triples score higher.
		/// </summary>
		private void FillFirstDict(AttackStepBlock parent, List<Card> tmpHand)
		{
			//Fill Dictionary, where key -> Card. Value -> power of the card 
			attackValues = new Dictionary<Card, int>();
			foreach (Card card in tmpHand) {
				//the strength of the card with equal values
				int attackCardValue = 0;
				int countAttack = 0;
				foreach (var item in tmpHand) {
					if (item.ValueCard == card.ValueCard) {
						//if the card is trump, reduce the power of the card
						int defTrump = 0;
						if (item.IsTrumpCard) {
							// Trumps keep only a fifth of their weight with the 0.8 multiplier,
							// e.g. 12927 becomes 12927 - 10341 = 2586.
							defTrump = (int)(this.KF_BASE[this.ValueToInt(item.ValueCard)] * this.kf_trump_attack);
						}

						//If reflectPlayer has problems with the suit of the card -> increase the strength of the card
						int countMoreSuit = 0;
						// The red and black suits are excluded before problemSuits is indexed by
						// suit.
						if(item.SuitCard != Card.CardSuits.red && item.SuitCard != Card.CardSuits.black && parent.Controller.problemSuits[parent.Controller.reflectPlayer.PlayerIndex][item.SuitCard] > 1 && !item.IsTrumpCard){
							countMoreSuit = (int)(this.KF_BASE[this.ValueToInt(item.ValueCard)] * 0.5f);
						}

						countAttack++;
						attackCardValue += this.KF_BASE[this.ValueToInt(item.ValueCard)] - defTrump + countMoreSuit;
					}
				}

				// Late in the game, with more than six cards and fewer than three trumps, a card
				// of a repeated value gets half its weight again.
				if (countAttack > 1 && parent.Controller.currentPlayer.Hand.Count > 6 && !CheckTrumpCount(parent.Controller.currentPlayer.Hand, 3) && parent.Controller.deck.Count <= 12) {
					attackCardValue += (int)(this.KF_BASE[this.ValueToInt(card.ValueCard)] * 0.5f);
				}

				attackValues.Add(card, attackCardValue);
			}
		}

		/// <summary>
		/// Collects the defender's cards marked as taken and records, through Check, a bonus for
		/// each candidate those cards can beat.
		/// </summary>
		private void FillSecondDict(AttackStepBlock parent, List<Card> tmpHand)
		{
			//list of reflectPlayer's cards on the table
			List<Card> cardsOnTable = new List<Card>();
			foreach (Card card in parent.Controller.reflectPlayer.Hand) {
				if (card.IsTakenCard) {
					cardsOnTable.Add(card);
				}
			}

			//Fill Dictionary, where key -> Card. Value -> bonus for the card
			attackBonuses = new Dictionary<Card, int>();
			if (cardsOnTable.Count > 0) {
				foreach (Card card in cardsOnTable) {
					this.Check(card, tmpHand);
				}
			}
		}

		private void CalcSum(AttackStepBlock parent)
		{
			// Keys are copied into a list because attackValues values are changed inside the loop.
			List<Card> tmpHand = new List<Card>(attackValues.Keys);
			Card playCard = null;

			int cardBorderPlay = attack_card_border;
			foreach (Card card in tmpHand) {
				int play = 0;
				int collect = 0;
				
				play = attackValues[card];
				if (attackBonuses.ContainsKey(card)) {
					collect = attackBonuses[card];
					attackValues[card] += attackBonuses[card];
				}
				
			}

			int countHits = 0;
			foreach (Card card in tmpHand) {
				if (Mathf.Abs(attackValues[card]) >= cardBorderPlay)
					countHits++;
			}

			// On an empty table with no card clearing the border, the border drops to zero so an
			// opening move is still made.
			if(countHits == 0 && parent.Controller.tableCards.Count == 0)
				cardBorderPlay = 0;

			//Attack play
			if (parent.Controller.currentPlayer.Hand.Count < 4 && parent.Controller.reflectPlayer.Hand.Count < 6 && parent.Controller.deck.Count == 0 && this.CheckTrumpCount(parent.Controller.currentPlayer.Hand)) {
				foreach (Card card in tmpHand) {
					//find card with max value
					int i = Mathf.Abs(attackValues[card]);
					if (card.IsTrumpCard)
						i += 2000;
					if (i >= cardBorderPlay) {
						cardBorderPlay = i;
						playCard = card;
					}
				}
			} else {
				//find card with max value without trump
				foreach (Card card in tmpHand) {
					if (Mathf.Abs(attackValues[card]) >= cardBorderPlay && !card.IsTrumpCard) {
						cardBorderPlay = Mathf.Abs(attackValues[card]);
						playCard = card;
					}
				}
			}

			// Falls back to any card, trumps included, when no non-trump card cleared the border.
			if (playCard == null) {
				//find card with max value
				foreach (Card card in tmpHand) {
					if (Mathf.Abs(attackValues[card]) >= cardBorderPlay) {
						cardBorderPlay = Mathf.Abs(attackValues[card]);
						playCard = card;
					}
				}
			}


			//If playCard is trump card, try to find other card with same value
			if (playCard != null)
			{
				// A non-trump card of the same value is preferred to a trump one.
				if (playCard.IsTrumpCard) {
					foreach (Card card in tmpHand) {
						if (card.ValueCard == playCard.ValueCard && card != playCard) {
							playCard = card;
							break;
						}
					}
				}
			}

			//ifplayCard is trump card need to pass
				if (playCard != null)
				{
					// A trump is held back when adding to a table of one to three pairs while more
					// than three cards remain in the deck.
					if (playCard.IsTrumpCard && parent.Controller.tableCards.Count != 0 && parent.Controller.tableCards.Count < 4 && parent.Controller.deck.Count > 3)
					{
						parent.PlayerResult("PASS");
						return;
					}
				}

			if (playCard != null)
				parent.PlayerResult("ATTACK", playCard);
			else
				parent.PlayerResult("PASS");			
		}
		
		/// <summary>
		/// True when trumps are at least as many as the other cards, including an empty hand.
		/// </summary>
		private bool CheckTrumpCount(Deck attackHand)
		{
			int trumpCount = 0;
			int otherCount = 0;
			//count number of trump cards and not trump cards
			foreach (Card card in attackHand)
				if (card.IsTrumpCard)
					trumpCount++;
				else
					otherCount++;
			//if number of trump cards is not less than not trump cards
			if (trumpCount >= otherCount)
				return true;
			
			return false;
		}

		private bool CheckTrumpCount(Deck attackHand, int count)
		{
			int trumpCount = 0;
			//count number of trump cards
			foreach (Card card in attackHand)
				if (card.IsTrumpCard)
					trumpCount++;
			//if number of trump cards is not less than count
			if (trumpCount >= count)
				return true;
			
			return false;
		}
		
		//List of cards that can be beaten by reflectPlayer's cards on the table
		private void Check(Card card, List<Card> tmpHand)
		{
			foreach (Card attackCard in tmpHand) {
				if (card.ValueInt > attackCard.ValueInt && card.SuitCard == attackCard.SuitCard || (card.IsTrumpCard && !attackCard.IsTrumpCard)) {
					for (int i = 0; i < this.Hand.Count; i++) {
						//for that to play a card must be one value to you,
						//there is not an adding card which computer already has
						if (this.Hand[i].ValueCard == card.ValueCard && this.Hand[i].ValueCard != attackCard.ValueCard) {
							int defTrump = 0;
							if (attackCard.IsTrumpCard) {
								defTrump = (int)(this.KF_BASE[this.ValueToInt(attackCard.ValueCard)] * this.kf_trump_attack);
							}
							float defTrumpBonus = 1;
							if (attackCard.IsTrumpCard) {
								defTrumpBonus -= this.kf_trump_attack;
							}
							int count_attack = (int)(this.KF_BASE[this.ValueToInt(attackCard.ValueCard)] * 0.5f) - defTrump +
								(int)(this.KF_BASE[this.ValueToInt(card.ValueCard)] * defTrumpBonus);
							
							//Add to dictionary, where key is card to play, value - bonus for the card
							if (!attackBonuses.ContainsKey(attackCard))
								attackBonuses.Add(attackCard, count_attack);
							else if (attackBonuses[attackCard] < count_attack)
								attackBonuses[attackCard] = count_attack;
							break;
						}
					}
				}
			}
		}

		private int ValueToInt(Card.CardValues value)
		{
			// Returns -1 for a value not in cv, which would index KF_BASE out of range.
			for (int i = 0; i < this.cv.Length; i++) {
				if (this.cv[i] == value)
					return i + 2;
			}
			return -1;
		}

		/// <summary>
		/// The red and black suits beat any card of the two suits of their colour.
		/// </summary>
		private bool CheckPlayCardAsDefenseCard(Card attackCard, Card defenseCard)
		{
			//check, if players card is able to beat reflectPlayer's card on the table
			if (attackCard.SuitCard == defenseCard.SuitCard && defenseCard.ValueInt > attackCard.ValueInt)
				return true;
			if (defenseCard.IsTrumpCard && !attackCard.IsTrumpCard) 
				return true;
			if (defenseCard.SuitCard == Card.CardSuits.red)
				if (attackCard.SuitCard == Card.CardSuits.diamonds || attackCard.SuitCard == Card.CardSuits.hearts)
					return true;
			if (defenseCard.SuitCard == Card.CardSuits.black)
				if (attackCard.SuitCard == Card.CardSuits.clubs || attackCard.SuitCard == Card.CardSuits.spades)
					return true;
			
			return false;
		}

		/// <summary>
		/// Transfer is possible only while no table card is beaten and the opponent's hand allows
		/// it; a trump of the same value not yet used as a ticket goes first.
		/// </summary>
		private bool Transfer(DefenseStepTransferableBlock parent) {
			for (int i = 0; i < parent.Controller.tableCards.Count; i++){
				if (parent.Controller.tableCards [i].defenseCard != null) {
					return false;
				}
			}

			if (!parent.CheckCountCardInOpponentHandToTransfer(false))
				return false;

			foreach (Card card in this.Hand) {
				if (card.ValueInt == parent.Controller.tableCards [0].attackCard.ValueInt && card.SuitCard == parent.Controller.mainTrumpCard.SuitCard && !card.IsUsedAsTicket) {
					parent.PlayerResult("TRANSFER_PASSBY", card);
					return true;
				} else if (card.ValueInt == parent.Controller.tableCards [0].attackCard.ValueInt && card.SuitCard != parent.Controller.mainTrumpCard.SuitCard) {
					parent.PlayerResult("TRANSFER", card);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Beats the first unbeaten attack card; the loop assumes one exists, otherwise the index
		/// runs past the table.
		/// </summary>
		private void Beat(DefenseStepBlock parent)
		{
			SetBorder(parent.Controller.deck.Count, "defense");
			Card attackCard = null;
			
			bool t = true;
			int i = 0;
			while (t) {
				if (parent.Controller.tableCards [i].defenseCard == null) {
					t = false;
					attackCard = parent.Controller.tableCards [i].attackCard;
				} else {
					i++;
				}
			}
			defenseValues = new Dictionary<Card, int>();
			foreach (Card card in this.Hand) {
				if (this.CheckPlayCardAsDefenseCard(attackCard, card)) {
					int count_def = 0;
					//if the defense card is trump, reduce the power of the card
					int defTrump = 0;
					if (card.IsTrumpCard) 
						defTrump = (int)(this.KF_BASE[this.ValueToInt(card.ValueCard)] * this.kf_trump_defense);

					int sameCardsForward = 0;

					foreach(Card _card in parent.Controller.currentPlayer.Hand){
						if(_card.IsTakenCard && card.ValueCard == _card.ValueCard){
							// A value the attacker also holds loses half its weight, since beating
							// with it lets the attacker add cards of that value.
							sameCardsForward = (int)(this.KF_BASE[this.ValueToInt(card.ValueCard)] * 0.5f);
							break;
						}
					}

					count_def = this.KF_BASE[this.ValueToInt(card.ValueCard)] - defTrump - sameCardsForward;

					//Add to dictionary,where key is card, value - force hand
					defenseValues.Add(card, count_def);
				}
			}

			if (defenseValues.Count > 0) {

				int cardBorderDef = defense_card_border;
				Card defenseCard = null;
				//Find card with max hand value and which not trump card
				foreach (KeyValuePair<Card, int> c in defenseValues) {
					// The border is raised to each accepted score, so the highest non-trump score
					// wins.
					if (Mathf.Abs(c.Value) >= cardBorderDef && !c.Key.IsTrumpCard) {
						cardBorderDef = c.Value;
						defenseCard = c.Key;
					}
				}
				if (defenseCard == null) {
					//Find card with max hand value (include trump card)
					foreach (KeyValuePair<Card, int> c in defenseValues) {
						// Strictly greater here, so a trump equal to the border is not chosen and
						// the computer takes instead.
						if (Mathf.Abs(c.Value) > cardBorderDef) {
							cardBorderDef = c.Value;
							defenseCard = c.Key;
						}
					}
				}
				
				if (defenseCard != null)
					parent.PlayerResult("BEAT", attackCard, defenseCard);
				else
					parent.PlayerResult("TAKE");
			} else {
				parent.PlayerResult("TAKE");
			}
		}

		/// <summary>
		/// Tries a transfer first and only then defends as in the other Beat overload.
		/// </summary>
		private void Beat(DefenseStepTransferableBlock parent)
		{
			if (this.Transfer(parent))
				return;

			SetBorder(parent.Controller.deck.Count, "defense");
			Card attackCard = null;
			
			bool t = true;
			int i = 0;
			while (t) {
				if (parent.Controller.tableCards [i].defenseCard == null) {
					t = false;
					attackCard = parent.Controller.tableCards [i].attackCard;
				} else {
					i++;
				}
			}
			defenseValues = new Dictionary<Card, int>();
			foreach (Card card in this.Hand) {
				if (this.CheckPlayCardAsDefenseCard(attackCard, card)) {
					int count_def = 0;
					//if the defense card is trump, reduce the power of the card
					int defTrump = 0;
					if (card.IsTrumpCard) 
						defTrump = (int)(this.KF_BASE[this.ValueToInt(card.ValueCard)] * this.kf_trump_defense);

					int sameCardsForward = 0;
					
					foreach(Card _card in parent.Controller.currentPlayer.Hand){
						if(_card.IsTakenCard && card.ValueCard == _card.ValueCard){
							sameCardsForward = (int)(this.KF_BASE[this.ValueToInt(card.ValueCard)] * 0.5f);
							break;
						}
					}
					
					count_def = this.KF_BASE[this.ValueToInt(card.ValueCard)] - defTrump - sameCardsForward;
					
					//Add to dictionary,where key is card, value - force hand
					defenseValues.Add(card, count_def);
				}
			}
			
			if (defenseValues.Count > 0) {
				
				int cardBorderDef = defense_card_border;
				Card defenseCard = null;
				//Find card with max hand value and which not trump card
				foreach (KeyValuePair<Card, int> c in defenseValues) {
					if (Mathf.Abs(c.Value) >= cardBorderDef && !c.Key.IsTrumpCard) {
						cardBorderDef = c.Value;
						defenseCard = c.Key;
					}
				}
				if (defenseCard == null) {
					//Find card with max hand value (include trump card)
					foreach (KeyValuePair<Card, int> c in defenseValues) {
						if (Mathf.Abs(c.Value) > cardBorderDef) {
							cardBorderDef = c.Value;
							defenseCard = c.Key;
						}
					}
				}
				
				if (defenseCard != null)
					parent.PlayerResult("BEAT", attackCard, defenseCard);
				else
					parent.PlayerResult("TAKE");
			} else {
				parent.PlayerResult("TAKE");
			}
		}
	}
}
