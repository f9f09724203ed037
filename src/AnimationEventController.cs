/*
 * Forwards the end of a "hide" animation to AllRecordsView.HideScroll.
 */
using UnityEngine;

public class AnimationEventController : MonoBehaviour {

	public AllRecordsView view;

	public void EndOfAnim(string name)
	{
		switch(name)
		{
			case "hide":
				view.HideScroll();
			break;
		}
	}
}
