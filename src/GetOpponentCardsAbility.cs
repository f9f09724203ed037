/*
 * Splits field 5 of a pipe-delimited response by commas into one group of two-character card codes
 * per seat. Each decoded card id goes into the list whose index DurakUtils.IndexTranslator gives
 * for that seat and the number in field 3. The per-player lists are created once in the
 * constructor, so their number stays at the count passed in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.durak;

public class GetOpponentCardsAbility : SpecialAbility
{
	public List<List<string>> opponentsCardsId;

	private int playersCount;

	public GetOpponentCardsAbility(int _id, string _title, float _cost, int _count) : base(_id, _title, _cost, -1)
	{
		opponentsCardsId = new List<List<string>>();
		playersCount = _count;
		for (int i = 0; i < _count; i++)
		{
			opponentsCardsId.Add(new List<string>());
		}
	}

	public override void Refresh(string response)
	{
		Debug.Log("Refresh " + GetType() + " resp: " + response);
		// The existing lists are emptied rather than recreated, so the list count set by the
		// constructor is kept.
		for (int i = 0; i < opponentsCardsId.Count; i++)
		{
			opponentsCardsId[i].Clear();
		}
		Debug.Log(opponentsCardsId.Count);
		string[] array = response.Split(new char[]
		{
			'|'
		})[5].Split(new char[]
		{
			','
		});

		for (int j = 0; j < array.Length; j++)
		{
			if (array[j].Length > 0)
			{
				for (int k = 0; k < array[j].Length / 2; k++)
				{
					string cardId = DurakUtils.GetCardId(array[j].Substring(k * 2, 2));
					// Field 3 is parsed again for every card. The translated index must be below
					// the number of lists, or the indexing below throws.
					int num = DurakUtils.IndexTranslator(j, playersCount, 0, int.Parse(response.Split(new char[]
					{
						'|'
					})[3]));
					Debug.Log(num);
					Debug.Log(opponentsCardsId[num]);
					opponentsCardsId[num].Add(cardId);
				}
			}
		}
		for (int l = 0; l < opponentsCardsId.Count; l++)
		{
			Debug.Log("Player #" + l);
			for (int m = 0; m < opponentsCardsId[l].Count; m++)
			{
				Debug.Log(opponentsCardsId[l][m]);
			}
			Debug.Log("-----------------");
		}
		CountRefresh++;
	}

	public override void Clear()
	{
		for (int i = 0; i < opponentsCardsId.Count; i++)
		{
			opponentsCardsId[i].Clear();
		}
		CountRefresh = 0;
	}
}
