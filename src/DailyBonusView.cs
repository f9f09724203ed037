/*
 * Shows the daily bonus panel and runs a selection animation that moves a highlighted border
 * across the day tiles in laps, then stops on the awarded day. Show unpacks a mode and a day
 * index. The "anim" mode starts the lap animation that Update drives, and "fast" highlights the
 * day at once. When the animation stops, the awarded tile is highlighted and the collect button is
 * enabled, and its glow repeats every three seconds until the button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;
using ru.evrevex.logic;

public class DailyBonusView : GameComponentBase, IGameComponent {

	/// <summary>
	/// Seconds between steps for laps 0 to 3, so each lap steps more slowly than the one before.
	/// </summary>
	float[] lapSpeed = new float[] { 0.035f, 0.07f, 0.15f, 0.3f };
	public DailyBonusItemView[] items;
	public ShowMessage loaderSuits;
	Vector3 startPosition;

	public Button collectBtn;
	public Button escapeBtn;
	public Text headerText;
	public Text collectText;
	public Animation glow;
	bool isPlayGlow;
	float df_glow;
	bool isPlayAnim;
	int currIndex;
	float df;
	int lapNum;
	bool lastLap;
	int mainDay;
	bool isBreak;

	public override event DLogicEvent OnResult;

	// Use this for initialization
	void Start () {
		headerText.text = TextManager.GetString(headerText.name);
		collectText.text = TextManager.GetString(collectText.name);
		loaderSuits.FastHide();
	}
	
	// Update is called once per frame
	void Update () {
		if (isPlayAnim) {
			df += Time.deltaTime;
			if (df >= lapSpeed[lapNum]) {
				if (!isBreak) {
					df = 0f;
					HideAll();
					items[currIndex].ShowGreenBorder();
					currIndex++;
					if (currIndex >= 7) {
						currIndex = 0;
						lapNum ++;
						if (lapNum == 3) {
							lastLap = true;
						}
					}
					// Example with mainDay 2: laps 0 to 2 pass all seven tiles. Lap 3 borders
					// tiles 0 and 1, currIndex becomes 2 and isBreak is set, so the next step time
					// calls AnimStop.
					if (currIndex == mainDay && lastLap) {
						isBreak = true;
					}
				} else {
					AnimStop();
				}
			}
		}

		if (isPlayGlow) {
			df_glow += Time.deltaTime;
			if (df_glow > 3.0f) {
				df_glow = 0f;
				glow.Play("collect_btn_anim");
			}
		}
	}

	void AnimStop() {
		isPlayAnim = false;
		HideAll();
		items[mainDay].ShowGreen();
		items[mainDay].ScaleEffect();
		collectBtn.interactable = true;
		isPlayGlow = true;
		glow.Play("collect_btn_anim");
	}

	public override void Show(params object[] args) {
		Debug.Log(" SHOW DAILY BONUS");
		collectBtn.interactable = false;
		escapeBtn.interactable = false;
		// The real arguments arrive wrapped as the first element: a mode string, then a day index.
		args = (object[])args[0];
		string type = (string)args[0];
		switch (type) {
		case "anim":
			ShowAnim((int)args [1]);
			break;
		case "fast":
			ShowFast((int)args [1]);
			break;
		}
	}

	void ShowFast(int day) {
		escapeBtn.interactable = true;
		items[day].ShowGreen();
	}

	void ShowAnim(int day) {
		mainDay = day;
		currIndex = 0;
		lapNum = 0;
		lastLap = false;
		isBreak = false;
		isPlayAnim = true;
	}

	void HideAll() {
		foreach (DailyBonusItemView item in items) {
			item.HideGreen();
		}
	}

	public void OnBtnClick(string nameBtn) {
		switch (nameBtn) {
		case "collect":
			isPlayGlow = false;
			df_glow = 0f;
			collectBtn.interactable = false;
			break;
		}
		OnResult(this, new LogicEventArgs("EventOnBtnClicked", nameBtn));
	}

	public void SetActiveLoader(params object[] args) {
		args = (object[])args[0];
		if ((bool)args[0]) {
			loaderSuits.InitScaleShow();
		} else {
			loaderSuits.InitScaleHide();
		}
	}
}
