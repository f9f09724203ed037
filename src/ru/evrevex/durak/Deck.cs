/*
 * Keeps an ordered list of Card objects and raises OnAdded and OnRemoved when cards pass through
 * Add and Remove; Insert, Clear, the sorts and index assignment change the list without events.
 * FillDeck builds the cards from a deck type name, and CreateDict indexes the current cards by
 * CardId, so it has to run after filling. Saved writes the ids to PlayerPrefs as one comma-joined
 * string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class Deck
	{
		public delegate void DChanged(object[] args);

		public event DChanged OnAdded;

		public event DChanged OnRemoved;

		public List<Card> cards = new List<Card>();

		public Dictionary<string, Card> dictDeck;

		public Card this[int index]
		{
			get
			{
				return cards[index];
			}
			protected set
			{
				cards[index] = value;
			}
		}

		/// <summary>
		/// The empty handlers keep both events non-null, so Add and Remove can raise them without a
		/// null check.
		/// </summary>
		public Deck()
		{
			OnAdded += delegate (object[] args)
			{
			};
			OnRemoved += delegate (object[] args)
			{
			};
		}

		public void Add(Card g)
		{
			cards.Add(g);
			// Each card is told which deck now holds it.
			g.Collection = this;
			OnAdded(new object[]
			{
				g
			});
		}

		public int Count
		{
			get
			{
				return cards.Count;
			}
		}

		/// <summary>
		/// Makes Count swaps of two positions that are picked independently. A pick can repeat, so
		/// a swap may leave the list unchanged.
		/// </summary>
		public void Shuffle()
		{
			Card card = null;
			System.Random random = new System.Random();
			for (int i = 0; i < Count; i++)
			{
				int index = random.Next(Count);
				int index2 = random.Next(Count);
				card = this[index2];
				this[index2] = this[index];
				this[index] = card;
			}
		}

		/// <summary>
		/// An unknown type name adds nothing. The offline types create suit and value pairs, while
		/// the online types create placeholder cards that have only an id: "21_online" makes
		/// fake_card_0 through fake_card_20.
		/// </summary>
		public void FillDeck(string typeDeck)
		{
			switch (typeDeck)
			{
			case "special":
				Add(new Card(0, 4, "card_0_4"));
				Add(new Card(0, 5, "card_0_5"));
				Add(new Card(0, 6, "card_0_6"));
				Add(new Card(0, 7, "card_0_7"));
				Add(new Card(1, 4, "card_1_4"));
				Add(new Card(1, 5, "card_1_5"));
				Add(new Card(1, 6, "card_1_6"));
				Add(new Card(1, 7, "card_1_7"));
				Add(new Card(2, 4, "card_2_4"));
				Add(new Card(2, 5, "card_2_5"));
				Add(new Card(2, 6, "card_2_6"));
				Add(new Card(2, 7, "card_2_7"));
				Add(new Card(3, 4, "card_3_4"));
				Add(new Card(3, 5, "card_3_5"));
				Add(new Card(3, 6, "card_3_6"));
				Add(new Card(3, 7, "card_3_7"));
				break;
			case "36":
			{
				// Four suits with values 4 to 12 give 36 cards; suit 0 runs from card_0_4 to
				// card_0_12.
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						Add(new Card(i, j + 4, "card_" + i + "_" + (j + 4)));
					}
				}
				break;
			}
			case "38":
			{
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						Add(new Card(i, j + 4, "card_" + i + "_" + (j + 4)));
					}
				}
				// Two extra cards with suits 4 and 5 and value 13 bring the count to 38.
				Add(new Card(4, 13, "card_" + 4 + "_" + 13));
				Add(new Card(5, 13, "card_" + 5 + "_" + 13));
				break;
			}
			case "52":
			{
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 13; j++)
					{
						Add(new Card(i, j, "card_" + i + "_" + j));
					}
				}
				break;
			}
			case "54":
			{
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 13; j++)
					{
						Add(new Card(i, j, "card_" + i + "_" + j));
					}
				}
				Add(new Card(4, 13, "card_" + 4 + "_" + 13));
				Add(new Card(5, 13, "card_" + 5 + "_" + 13));
				break;
			}
			case "72":
			{
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						Add(new Card(i, j + 4, "card_" + i + "_" + (j + 4)));
					}
				}
				// The 36-card set is added a second time, so every CardId in a "72" deck appears
				// twice.
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < 9; j++)
					{
						Add(new Card(i, j + 4, "card_" + i + "_" + (j + 4)));
					}
				}
				break;
			}
			case "36_online":
			{
				for (int i = 0; i < 36; i++)
				{
					Add(new Card("fake_card_" + i));
				}
				break;
			}
			case "52_online":
			{
				for (int i = 0; i < 52; i++)
				{
					Add(new Card("fake_card_" + i));
				}
				break;
			}
			case "54_online":
			{
				for (int i = 0; i < 54; i++)
				{
					Add(new Card("fake_card_" + i));
				}
				break;
			}
			case "21_online":
			{
				for (int i = 0; i < 21; i++)
				{
					Add(new Card("fake_card_" + i));
				}
				break;
			}
			}
		}

		/// <summary>
		/// CardIds must be unique, because Dictionary.Add throws on a duplicate key such as those
		/// in a "72" deck.
		/// </summary>
		public void CreateDict()
		{
			dictDeck = new Dictionary<string, Card>();
			for (int i = 0; i < cards.Count; i++)
			{
				dictDeck.Add(cards[i].CardId, cards[i]);
			}
		}

		public void Clear()
		{
			cards.Clear();
		}

		public bool Contains(Card item)
		{
			return cards.Contains(item);
		}

		public void CopyTo(Card[] array, int arrayIndex)
		{
			cards.CopyTo(array, arrayIndex);
		}

		public virtual void Remove(Card item)
		{
			// OnRemoved is raised even when the card was not in the list.
			cards.Remove(item);
			OnRemoved(new object[]
			{
				item
			});
		}

		public virtual void RemoveAt(int index)
		{
			Remove(cards[index]);
		}

		/// <summary>
		/// Bubble sort by ValueInt. Only strictly greater values swap, so cards with equal values
		/// keep their order.
		/// </summary>
		public void SortingHandByValue()
		{
			for (int i = 0; i < cards.Count; i++)
			{
				for (int j = 0; j < cards.Count - 1; j++)
				{
					if (cards[j].ValueInt > cards[j + 1].ValueInt)
					{
						Card card = cards[j + 1];
						cards[j + 1] = cards[j];
						cards[j] = card;
					}
				}
			}
		}

		/// <summary>
		/// After the value sort, the cards of suit cs are moved one by one to the end and keep
		/// their sorted order: a 6 and a 9 of that suit end up last, as 6 then 9.
		/// </summary>
		public void SortingHandByValueAndSuit(Card.CardSuits cs)
		{
			for (int i = 0; i < cards.Count; i++)
			{
				for (int j = 0; j < cards.Count - 1; j++)
				{
					if (cards[j].ValueInt > cards[j + 1].ValueInt)
					{
						Card card = cards[j + 1];
						cards[j + 1] = cards[j];
						cards[j] = card;
					}
				}
			}

			List<Card> list = new List<Card>();

			for (int k = 0; k < cards.Count; k++)
			{
				if (cards[k].SuitCard == cs)
				{
					list.Add(cards[k]);
				}
			}

			for (int l = 0; l < list.Count; l++)
			{
				cards.Remove(list[l]);
				cards.Add(list[l]);
			}
		}

		public int IndexOf(Card item)
		{
			return cards.IndexOf(item);
		}

		public void Insert(int index, Card item)
		{
			Debug.Log(item.CardId);
			cards.Insert(index, item);
		}

		public IEnumerator GetEnumerator()
		{
			return cards.GetEnumerator();
		}

		/// <summary>
		/// The key becomes "saved_hand_" plus the number. For cards A and B the text is "A,B" once
		/// the trailing comma is cut; an empty deck saves an empty string.
		/// </summary>
		public void Saved(int key)
		{
			string text = string.Empty;
			foreach (Card card in cards)
			{
				text = text + card.CardId + ",";
			}
			if (text.Length > 0)
			{
				text = text.Substring(0, text.Length - 1);
			}
			Debug.LogError("COUNT CARD = " + cards.Count + " SAVED " + text);
			PlayerPrefs.SetString("saved_hand_" + key, text);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Works like the int overload but uses key as the PlayerPrefs key without change.
		/// </summary>
		public void Saved(string key)
		{
			string text = string.Empty;
			foreach (Card card in cards)
			{
				text = text + card.CardId + ",";
			}
			if (text.Length > 0)
			{
				text = text.Substring(0, text.Length - 1);
			}
			Debug.LogError("COUNT CARD = " + cards.Count + " SAVED " + text);
			PlayerPrefs.SetString(key, text);
			PlayerPrefs.Save();
		}
	}
}
