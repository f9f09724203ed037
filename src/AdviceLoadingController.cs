/*
 * Shows one randomly chosen localized loading tip. SetAdvice draws a key from the advices table,
 * then puts the tip number in the header and the localized text in the body. ShowAdvice and
 * HideAdvice delegate to the ShowMessage component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

using ru.evrevex.logic;

public class AdviceLoadingController : GameComponentBase, IGameComponent
{
	public Text headerText;
	public Text adviceText;

	/// <summary>
	/// Keys must keep the "part_part_number" shape, because the header reads the third
	/// '_'-separated part.
	/// </summary>
	private string[] advices = {
		"tips_mes_1",
		"tips_mes_2",
		"tips_mes_3",
		"tips_mes_4",
		"tips_mes_5",
		"tips_mes_6",
		"tips_mes_7",
		"tips_mes_8",
		"tips_mes_9",
		"tips_mes_10",
		"tips_mes_11",
		"tips_mes_12",
		"tips_mes_13",
		"tips_mes_14",
		"tips_mes_15",
		"tips_mes_16",
		"tips_mes_17",
		"tips_mes_18"
	};

	public override event DLogicEvent OnResult;

	public void SetAdvice(params object[] args)
	{
        Debug.Log("SET ADVICE");
        List<string> tmpAdvices = new List<string> ();

		// Each key is added ten times, giving 180 entries of equal weight.
		foreach (string advice in advices) {
			for (int i = 0; i < 10; i++) {
				tmpAdvices.Add (advice);
			}		
		}

		string nextAdvice = string.Empty;
		System.Random random = new System.Random();

		// 180 random pair swaps shuffle the list before a single index is drawn from it.
		for(int i = 0; i < tmpAdvices.Count;i++)
		{
			int random_index_one = random.Next(tmpAdvices.Count);
			int random_index_two = random.Next(tmpAdvices.Count);

			nextAdvice = tmpAdvices[random_index_two];
			tmpAdvices [random_index_two] = tmpAdvices [random_index_one];
			tmpAdvices [random_index_one] = nextAdvice;
		}

		int index = Random.Range (0, tmpAdvices.Count);

		// For example, "tips_mes_7" gives the localized "ADVICE " text followed by "7".
		headerText.text = TextManager.GetString("ADVICE ") + tmpAdvices[index].Split('_')[2];
		adviceText.text = TextManager.GetString(tmpAdvices[index]);
	}

	public void HideAdvice()
	{
		GetComponent<ShowMessage>().FastHide();
	}

	public void ShowAdvice()
	{
		GetComponent<ShowMessage>().InitScaleShow();
	}
}
