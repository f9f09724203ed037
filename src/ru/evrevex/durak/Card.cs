/*
 * Models one playing card whose suit and rank come from numeric indexes, given either to the
 * constructor or parsed from an underscore-separated id. It also tracks trump, taken and ticket
 * flags and the deck it belongs to. SetCardId with a trump suit recomputes the trump flag,
 * including a colour rule for jokers. RefreshFakeCard strips a card back to an anonymous
 * placeholder that a later SetCardId can give a real identity.
 */
using System;

namespace ru.evrevex.durak
{
	public class Card : ICard
	{
		public enum CardSuits
		{
			clubs,
			spades,
			hearts,
			diamonds,
			black,
			red,
			undefined
		}

		public enum CardValues
		{
			two,
			three,
			four,
			five,
			six,
			seven,
			eight,
			nine,
			ten,
			jack,
			queen,
			king,
			ace,
			joker
		}
		
		private CardSuits suitCard;
		private CardValues valueCard = CardValues.ace;
		/// <summary>
		/// Suit lookup table used by the constructor and SetCardId; its order differs from the
		/// enum's, so suit index 1 means diamonds and index 3 means spades.
		/// </summary>
		private CardSuits[] cs = { CardSuits.clubs, CardSuits.diamonds, CardSuits.hearts, CardSuits.spades, CardSuits.black, CardSuits.red };
		private CardValues[] cv = { CardValues.two, CardValues.three, CardValues.four, 
			CardValues.five, CardValues.six, CardValues.seven, 
			CardValues.eight, CardValues.nine, CardValues.ten, CardValues.jack, 
			CardValues.queen, CardValues.king, CardValues.ace, CardValues.joker};
		
		private Deck collection;
		private string cardId;
		private bool isTrumpCard;
		private bool isTakenCard;
		private bool isUsedAsTicket;
		
		public CardView view;
		
		private int valueInt = -1;
		
		/// <summary>
		/// valueInd doubles as ValueInt, so ValueInt 0 is a two and 12 an ace; an index outside
		/// either table throws IndexOutOfRangeException.
		/// </summary>
		public Card (int suitInd, int valueInd, string cardId)
		{
			this.cardId = cardId;
			
			suitCard = cs[suitInd];
			valueCard = cv[valueInd];
			isTrumpCard = false;
			isTakenCard = false;
			isUsedAsTicket = false;
			
			valueInt = valueInd;
		}
		
		/// <summary>
		/// Leaves suitCard at the enum default, clubs, and valueCard at its initializer, ace, with
		/// ValueInt -1 until SetCardId runs.
		/// </summary>
		public Card (string cardId)
		{
			this.cardId = cardId;
			
			isTrumpCard = false;
			isTakenCard = false;
			isUsedAsTicket = false;
			
			valueInt = -1;
		}
		
		public Deck Collection
		{
			get
			{
				return collection;
			}
			
			set
			{
				collection = value;
			}
		}
		
		public string CardId
		{
			get
			{
				return cardId;
			}
		}
		
		public bool IsTrumpCard
		{
			get
			{
				return isTrumpCard;
			}
			
			set
			{
				isTrumpCard = value;
			}
		}
		
		public bool IsTakenCard
		{
			get
			{
				return isTakenCard;
			}
			
			set
			{
				isTakenCard = value;
			}
		}
		
		public bool IsUsedAsTicket
		{
			get
			{
				return isUsedAsTicket;
			}
			
			set
			{
				isUsedAsTicket = value;
			}
		}
		
		public CardSuits SuitCard
		{
			get
			{
				return suitCard;
			}
		}
		
		public CardValues ValueCard
		{
			get
			{
				return valueCard;
			}
		}
		
		public int ValueInt
		{
			get
			{
				return valueInt;
			}
		}
		
		public override string ToString ()
		{
			return string.Format ("[Card: CardSuit={0}, CardValue={1}, IsTrumpCard={2}, CardId={3}, ValueInt={4}]", suitCard, valueCard, isTrumpCard, cardId, valueInt);
		}

		/// <summary>
		/// The id's second and third underscore-separated fields are the suit and value indexes, so
		/// "card_3_12" gives spades, ace and ValueInt 12; this overload leaves the trump flag
		/// unchanged.
		/// </summary>
		public void SetCardId(string cardId)
		{
			this.cardId = cardId;
			suitCard = cs[int.Parse(cardId.Split(new char[]{'_'})[1])];
			valueCard = cv[int.Parse(cardId.Split(new char[]{'_'})[2])];
			valueInt = int.Parse(cardId.Split(new char[]{'_'})[2]);
		}
		

		public void SetCardId (string cardId, CardSuits suit)
		{
			this.cardId = cardId;
			suitCard = cs[int.Parse(cardId.Split(new char[] { '_' }) [1])];
			valueCard = cv[int.Parse(cardId.Split(new char[] { '_' }) [2])];
			valueInt = int.Parse(cardId.Split(new char[] { '_' }) [2]);
			Debug.Log (isTrumpCard);
			Debug.Log (" set card id >> suit = " + suitCard + " " + suit);
			// The flag is reset, then set only when the suit equals the trump suit; a joker
			// matches by colour instead, so a red joker is trump under diamonds or hearts and a
			// black joker under spades or clubs.
			isTrumpCard = false;
			if (ValueCard != CardValues.joker) {
				if (suitCard == suit) {
					isTrumpCard = true;
				} else {
					isTrumpCard = false;
				}
			} else {
				if (suitCard == CardSuits.red && (suit == CardSuits.diamonds || suit == CardSuits.hearts)) {
					isTrumpCard = true;
				} else if (suitCard == CardSuits.black && (suit == CardSuits.spades || suit == CardSuits.clubs)) {
					isTrumpCard = true;
				} else {
					isTrumpCard = false;
				}
			}
			Debug.Log (isTrumpCard);
		}
		
		/// <summary>
		/// Only the id and the flags are reset; suit and value keep their previous values, and
		/// ValueInt -1 marks the card as not yet identified.
		/// </summary>
		public void RefreshFakeCard(string cardId)
		{
			this.cardId = cardId;
			
			isTrumpCard = false;
			isTakenCard = false;
			isUsedAsTicket = false;
			
			valueInt = -1;
		}
	}
}
