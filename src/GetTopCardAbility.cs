/*
 * Stores the card id decoded from field 5 of a pipe-delimited response as a single value and
 * counts each Refresh; Clear restores the empty id and a zero count.
 */
using System;
using UnityEngine;
using ru.evrevex.durak;

public class GetTopCardAbility : SpecialAbility
{
	public string cardId = string.Empty;

	public GetTopCardAbility(int _id, string _title, float _cost) : base(_id, _title, _cost, 1)
	{
		cardId = string.Empty;
	}

	public override void Refresh(string response)
	{
		Debug.Log("Refresh " + GetType() + " resp: " + response);
		string text = response.Split(new char[]
		{
			'|'
		})[5];
		cardId = DurakUtils.GetCardId(text);
		Debug.Log(cardId);
		CountRefresh++;
	}

	public override void Clear()
	{
		cardId = string.Empty;
		CountRefresh = 0;
	}
}
