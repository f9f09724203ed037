/*
 * Maps between plain numeric card ids and "card_<key>_<index>" names using one static table filled
 * in Start. GetCardId searches the table's six rows in a fixed order and builds the name from the
 * first row and position that hold the id. GetServerCardId splits such a name and reads the id
 * back, so the two undo each other. Start must have run before either lookup, because the row
 * reads throw on an empty table. The two index translators shift a seat index by an offset built
 * from two human indexes and wrap it once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DurakUtils : MonoBehaviour 
{
	/// <summary>
	/// Keyed by row number as a string, and each array index is the position used in card names.
	/// Being static, the rows are shared by every instance.
	/// </summary>
	private static Dictionary<string, string[]> cards = new Dictionary<string, string[]>();

	// Use this for initialization
	void Start () 
	{
		cards.Add("0", new string[]{"00", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12"});
		cards.Add("1", new string[]{"13", "14", "15", "16", "17", "18", "19", "20", "21", "22", "23", "24", "25"});
		cards.Add("2", new string[]{"26", "27", "28", "29", "30", "31", "32", "33", "34", "35" ,"36", "37", "38"});
		cards.Add("3", new string[]{"39", "40", "41", "42", "43", "44", "45", "46", "47", "48", "49", "50", "51"});
		// The first thirteen entries are padding so that the row's only id sits at index 13, which
		// gives "card_4_13" for "52".
		cards.Add("4", new string[]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "52"});
		cards.Add("5", new string[]{string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "53"});
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public static string GetCardId(string id)
	{
		// Rows are tried in the order "0", "2", "1", "3", "4", "5", as the helper calls show. For
		// example, "15" misses rows "0" and "2", then is found at index 2 of row "1", giving
		// "card_1_2".
		string cardId = DurakUtils.IsClubs(id);
		if(cardId != "-1")
		{
			return cardId;
		}else{

			cardId = DurakUtils.IsHearts(id);
			if(cardId != "-1")
			{
				return cardId;
			}else{

				cardId = DurakUtils.IsDiamonds(id);
				if(cardId != "-1")
				{
					return cardId;
				}else{

					cardId = DurakUtils.IsSpades(id);
					if(cardId != "-1")
					{
						return cardId;
					}else{

						cardId = DurakUtils.IsBlackJoker(id);
						if(cardId != "-1")
						{
							return cardId;
						}else{

							cardId = DurakUtils.IsRedJoker(id);
							if(cardId != "-1")
							{
								return cardId;
							}else{
								// Returns "-1", the same marker the helpers use for a miss.
								Debug.LogError(" CARD NOT FOUND!");
								return "-1";
							}
						}
					}
				}
			}
		}

	}
	private static string IsClubs(string card)
	{
		for(int i = 0; i < DurakUtils.cards["0"].Length; i++)
		{
			if(DurakUtils.cards["0"][i] == card)
			{
				return "card_0_" + i;
			}
		}
		return "-1";
	}
	
	private static string IsDiamonds(string card)
	{
		for(int i = 0; i < DurakUtils.cards["1"].Length; i++)
		{
			if(DurakUtils.cards["1"][i] == card)
			{
				return "card_1_" + i;;
			}
		}
		return "-1";
	}
	
	private static string IsHearts(string card)
	{
		for(int i = 0; i < DurakUtils.cards["2"].Length; i++)
		{
			if(DurakUtils.cards["2"][i] == card)
			{
				return "card_2_" + i;;
			}
		}
		return "-1";
	}
	
	private static string IsSpades(string card)
	{
		for(int i = 0; i < DurakUtils.cards["3"].Length; i++)
		{
			if(DurakUtils.cards["3"][i] == card)
			{
				return "card_3_" + i;;
			}
		}
		return "-1";		
	}
	
	private static string IsBlackJoker(string card)
	{
		for(int i = 0; i < DurakUtils.cards["4"].Length; i++)
		{
			if(DurakUtils.cards["4"][i] == card)
			{
				return "card_4_" + i;;
			}
		}
		return "-1";
	}
	
	private static string IsRedJoker(string card)
	{
		for(int i = 0; i < DurakUtils.cards["5"].Length; i++)
		{
			if(DurakUtils.cards["5"][i] == card)
			{
				return "card_5_" + i;
			}
		}
		return "-1";
	}

	public static string GetServerCardId(string cardId)
	{
		// Takes the second and third underscore-separated parts as the row key and the index, so
		// "card_1_2" reads cards["1"][2], which is "15".
		return DurakUtils.cards[cardId.Split('_')[1]][int.Parse(cardId.Split('_')[2])];
	}

	/// <summary>
	/// Adds humanPlayerIndex minus multiplayerHumanIndex, then adds playerCount once if the sum is
	/// negative. With index 0, 4 players and offsets 0 and 2, the sum is -2, which becomes 2.
	/// </summary>
	public static int IndexTranslator(int index, int playerCount, int humanPlayerIndex, int multiplayerHumanIndex)
	{
		int realPlayerCount = playerCount;
		int realHumanIndex = humanPlayerIndex-multiplayerHumanIndex;
		int result = index+realHumanIndex;

		if(result < 0)
		{
			result = result+realPlayerCount;
		}

		return result;
	}

	/// <summary>
	/// Adds both human indexes, then subtracts playerCount once if the sum reaches it. With index
	/// 3, 4 players and offsets 0 and 2, the sum is 5, which becomes 1.
	/// </summary>
	public static int IndexTranslatorAlt(int index, int playerCount, int humanPlayerIndex, int multiplayerHumanIndex)
	{
		int realPlayerCount = playerCount;
		int realHumanIndex = humanPlayerIndex+multiplayerHumanIndex;
		int result = index+realHumanIndex;
		
		if(result >= realPlayerCount)
		{
			result = result-realPlayerCount;
		}
		
		return result;
	}
}
