/*
 * Dims a button's text, icon and circle to half alpha when it is clicked or made non-interactive.
 * It restores full alpha when the button becomes interactive, and each color keeps its RGB.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DurakButtonClickEffectView : MonoBehaviour {
	public Text textBtn;
	public Image imageIcon;
	public Image imageCircle;
	private Button button;

	// Use this for initialization
	void Start () {
		// button is only assigned here, so SetInteractable depends on Start having run first.
		button = GetComponent<Button>();
		button.onClick.AddListener(OnClickListener);
	}

	void OnClickListener () {
		Debug.Log ("OnClickListener");
		SetTextColor(textBtn, 0.5f);
		SetImageColor(imageIcon, 0.5f);
		SetImageColor(imageCircle, 0.5f);
	}

	IEnumerator TestCoroutine() {
		yield return new WaitForSeconds(0.1f);
		SetTextColor(textBtn, 1f);
		SetImageColor(imageIcon, 1f);
		SetImageColor(imageCircle, 1f);
	}

	/// <summary>
	/// Sets the button's interactable flag and matches the look: alpha 0.5 when off, 1 when on.
	/// </summary>
	public void SetInteractable (bool isActive) {
		button.interactable = isActive;
		if (isActive == false) {
			SetTextColor(textBtn, 0.5f);
			SetImageColor(imageIcon, 0.5f);
			SetImageColor(imageCircle, 0.5f);
		} else {
			SetTextColor(textBtn, 1f);
			SetImageColor(imageIcon, 1f);
			SetImageColor(imageCircle, 1f);
		}
	}

	void SetTextColor (Text t, float a) {
		t.color = new Color(t.color.r, t.color.g, t.color.b, a);
	}

	void SetImageColor(Image i, float a) {
		i.color = new Color(i.color.r, i.color.g, i.color.b, a);
	}
}
