/*
 * Drives one day tile of a daily bonus panel. It fills the coin and day labels from localized
 * strings. It also switches three two-state element groups between a plain version at index 0 and
 * a highlighted version at index 1. ShowGreen turns on the highlight, lets Update replay the coins
 * glow every three seconds, and starts an alpha pulse on the highlighted elements that alternates
 * between AlphaToMin and AlphaToMax. ShowGreenBorder highlights only the border, and ScaleEffect
 * plays a sound and a scale-in on greenElements.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusItemView : MonoBehaviour {
	public int dayNum;
	public int paid;
	/// <summary>
	/// Each of these arrays needs at least two entries: index 0 is the plain look and index 1 the
	/// highlighted look used by SwitchElement and the alpha pulse.
	/// </summary>
	public GameObject[] borders;
	public GameObject[] placesForCoins;
	public GameObject[] placesForDay;
	public ShowMessage greenElements;
	public Animation glow;
	bool isPlayGlow;
	float df;
	/// <summary>
	/// alphaToMax and alphaToMin choose which half of the pulse Update runs, and f_alpha is the
	/// progress value shared by both halves.
	/// </summary>
	bool alphaToMax;
	bool alphaToMin;
	float f_alpha;
	public AudioSource sound1;
	public AudioSource sound2;

	// Use this for initialization
	void Start () {
		
		SetCoinsText();
		SetDaysText();
		HideGreen();
	}
	
	// Update is called once per frame
	void Update () {
		if (isPlayGlow) {
			df += Time.deltaTime;
			if (df > 3.0f) {
				df = 0f;
				glow.Play("coins_anim");
			}
		}

		if (alphaToMax) {
			AlphaToMax();
		}
		if (alphaToMin) {
			AlphaToMin();
		}
	}

	public void ShowGreen() {
		isPlayGlow = true;
		// Starting with AlphaToMin fades the highlighted elements down first; from then on the two
		// halves hand over to each other.
		alphaToMin = true;
		glow.Play("coins_anim");
		SetActiveElement("borders", 1);
		SetActiveElement("placesForCoins", 1);
		// This key must match the spelling of the case in SetActiveElement, or the day labels are
		// not switched.
		SetActiveElement("palcesForDay", 1);
	}

	public void ScaleEffect() {
		sound2.Play();
		greenElements.InitScaleShow();
	}

	public void HideGreen() {
		isPlayGlow = false;
		SetActiveElement("borders", 0);
		SetActiveElement("placesForCoins", 0);
		SetActiveElement("palcesForDay", 0);
	}

	void SetActiveElement(string elem, int indexActive) {
		switch (elem) {
		case "borders":
			SwitchElement(borders, indexActive);
			break;
		case "placesForCoins":
			SwitchElement(placesForCoins, indexActive);
			break;
		case "palcesForDay":
			SwitchElement(placesForDay, indexActive);
			break;
		}
	}

	/// <summary>
	/// Index 0 shows the plain element and hides the highlighted one, and index 1 does the reverse;
	/// any other value leaves both untouched.
	/// </summary>
	void SwitchElement(GameObject[] elem, int index) {
		if (index == 0) {
			elem[0].SetActive(true);
			elem[1].SetActive(false);
		} else if (index == 1) {
			elem[1].SetActive(true);
			elem[0].SetActive(false);
		}
	}

	public void ShowGreenBorder() {
		sound1.Play();
		SetActiveElement("borders", 1);
	}

	void SetCoinsText() {
		for (var i = 0; i < placesForCoins.Length; i++) {
			placesForCoins[i].GetComponentInChildren<Text>().text = string.Concat(paid, " ", TextManager.GetString("COINS"));
		}
	}

	void SetDaysText() {
		for (var i = 0; i < placesForDay.Length; i++) {
			placesForDay[i].GetComponentInChildren<Text>().text = TextManager.GetString("DAY") + " " + dayNum;
		}
	}

	/// <summary>
	/// Rising half of the pulse. f_alpha climbs by deltaTime/2.5 from 0.75, so it reaches 1 after
	/// about 0.625 seconds. The elements keep their RGB and only take the new alpha.
	/// </summary>
	void AlphaToMax() {
		f_alpha += Time.deltaTime / 2.5f;

		if (f_alpha < 1.0f) {
			borders[1].GetComponent<Image>().color = new Color(borders[1].GetComponent<Image>().color.r, borders[1].GetComponent<Image>().color.g, borders[1].GetComponent<Image>().color.b, f_alpha);
			placesForCoins[1].GetComponent<Image>().color = new Color(placesForCoins[1].GetComponent<Image>().color.r, placesForCoins[1].GetComponent<Image>().color.g, placesForCoins[1].GetComponent<Image>().color.b, f_alpha);
			placesForDay[1].GetComponent<Image>().color = new Color(placesForDay[1].GetComponent<Image>().color.r, placesForDay[1].GetComponent<Image>().color.g, placesForDay[1].GetComponent<Image>().color.b, f_alpha);
		}
		else {
			borders[1].GetComponent<Image>().color = new Color(borders[1].GetComponent<Image>().color.r, borders[1].GetComponent<Image>().color.g, borders[1].GetComponent<Image>().color.b, 1f);
			placesForCoins[1].GetComponent<Image>().color = new Color(placesForCoins[1].GetComponent<Image>().color.r, placesForCoins[1].GetComponent<Image>().color.g, placesForCoins[1].GetComponent<Image>().color.b, 1f);
			placesForDay[1].GetComponent<Image>().color = new Color(placesForDay[1].GetComponent<Image>().color.r, placesForDay[1].GetComponent<Image>().color.g, placesForDay[1].GetComponent<Image>().color.b, 1f);
			// f_alpha is reset to 0 because AlphaToMin measures its own progress from 0.
			f_alpha = 0f;
			alphaToMax = false;
			alphaToMin = true;
		}
	}

	void AlphaToMin() {
		f_alpha += Time.deltaTime / 2.5f;

		if (f_alpha < 0.25f) {
			borders[1].GetComponent<Image>().color = new Color(borders[1].GetComponent<Image>().color.r, borders[1].GetComponent<Image>().color.g, borders[1].GetComponent<Image>().color.b, 1f - f_alpha);
			placesForCoins[1].GetComponent<Image>().color = new Color(placesForCoins[1].GetComponent<Image>().color.r, placesForCoins[1].GetComponent<Image>().color.g, placesForCoins[1].GetComponent<Image>().color.b, 1f - f_alpha);
			placesForDay[1].GetComponent<Image>().color = new Color(placesForDay[1].GetComponent<Image>().color.r, placesForDay[1].GetComponent<Image>().color.g, placesForDay[1].GetComponent<Image>().color.b, 1f - f_alpha);
		}
		else {
			borders[1].GetComponent<Image>().color = new Color(borders[1].GetComponent<Image>().color.r, borders[1].GetComponent<Image>().color.g, borders[1].GetComponent<Image>().color.b, 0.75f);
			placesForCoins[1].GetComponent<Image>().color = new Color(placesForCoins[1].GetComponent<Image>().color.r, placesForCoins[1].GetComponent<Image>().color.g, placesForCoins[1].GetComponent<Image>().color.b, 0.75f);
			placesForDay[1].GetComponent<Image>().color = new Color(placesForDay[1].GetComponent<Image>().color.r, placesForDay[1].GetComponent<Image>().color.g, placesForDay[1].GetComponent<Image>().color.b, 0.75f);
			// Setting 0.75 lets AlphaToMax continue from the alpha just applied. Alpha falls from
			// 1 to 0.75 over f_alpha 0 to 0.25, so the pulse stays between 0.75 and 1 with no
			// jump.
			f_alpha = 0.75f;
			alphaToMax = true;
			alphaToMin = false;
		}
	}
}
