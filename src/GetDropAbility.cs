/*
 * Turns field 5 of a pipe-delimited response into the dropCardsId list of decoded card ids and
 * counts each Refresh; Clear empties the list and resets the count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.durak;

public class GetDropAbility : SpecialAbility
{
	public List<string> dropCardsId;

	public GetDropAbility(int _id, string _title, float _cost) : base(_id, _title, _cost, -1)
	{
		dropCardsId = new List<string>();
	}

	public override void Refresh(string response)
	{
		Debug.Log("Refresh " + GetType() + " resp: " + response);
		string text = response.Split(new char[]
		{
			'|'
		})[5];
		dropCardsId.Clear();
		if (text.Length > 0)
		{
			// Integer division drops a trailing odd character, so a field such as "a1b2c" yields
			// only the codes "a1" and "b2".
			for (int i = 0; i < text.Length / 2; i++)
			{
				string cardId = DurakUtils.GetCardId(text.Substring(i * 2, 2));
				this.dropCardsId.Add(cardId);
			}
		}
		Debug.Log("+++ DROP +++");
		for (int j = 0; j < dropCardsId.Count; j++)
		{
			Debug.Log(dropCardsId[j]);
		}
		CountRefresh++;
	}

	public override void Clear()
	{
		dropCardsId.Clear();
		CountRefresh = 0;
	}
}
