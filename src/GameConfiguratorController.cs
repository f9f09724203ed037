/*
 * Drives the game-setup panel in two directions. The host pushes settings in through the SetX
 * methods, which check buttons and set sliders to match. Clicks on ConfigBtnView buttons come back
 * through ClickBtn, which gives radio-style behaviour in single mode and multi-select behaviour
 * otherwise, and choices are reported through OnResult. SetGameMode decides that mode, and
 * SetUIMode sets uiMode, which the throw-in visibility checks read. Each public SetX method
 * expects its real arguments wrapped as an object array in the first element. In multiplayer mode,
 * leaving or confirming the panel stores the current selection as a filter string in PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;
using ru.evrevex.logic;

public class GameConfiguratorController : GameComponentBase, IGameComponent
{
	//-- Menu configurator
	private bool isSingleMode;
	public Text[] texts;
	public Text headerText;
	public Text playButtonText;
	public GameObject configBetSettings;
	public GameObject configModeSettings;

	public ConfigBtnView[] groupGameType;
	/// <summary>
	/// Groups are matched by ConfigBtnView.nameGroup in the Analyze methods. A button's position in
	/// its array is the index sent in events, and the Save methods map positions to values: players
	/// 2, 3, 4 and cards 36, 52, 54.
	/// </summary>
	public ConfigBtnView[] groupCountPlayers, groupCountCards, groupCountBet, groupThrowInMode;
	public ShowMessage loaderSuits;

	public Button createGameButton;
	public Image createButtonImage;
	public Sprite[] createButtonSprites;

	public Button privateGameButton;
	public Image checkPrivateImage;
	public Text checkPrivateText;

	public BetSliderController sliderCreate;
	public BetDualSliderController sliderFilter;

	public override event DLogicEvent OnResult;

	/// <summary>
	/// Set by SetUIMode to "create_single", "create_multiplayer" or "find_multiplayer"; only
	/// "create_single" lets the throw-in settings show.
	/// </summary>
	private String uiMode = String.Empty;

	// Use this for initialization
	void Start ()
	{
		loaderSuits.FastHide ();
		SetTexts ();
		// Dragging the single-knob bet slider reports the chosen index under the same event name
		// that bet buttons use in AnalyzeSingleGame.
		sliderCreate.OnKnobDragEnd += HandleOnKnobDragEnd;
	}

	void HandleOnKnobDragEnd (object[] args)
	{
		OnResult (this, new LogicEventArgs ("EventOnSetCountBet", (int)args[0]));
	}


	// Update is called once per frame
	void Update ()
	{
	}

	private void  UncheckAll ()
	{
		foreach (ConfigBtnView cbv in groupGameType) {
			cbv.UnCheck ();
		}

		foreach (ConfigBtnView cbv in groupCountPlayers) {
			cbv.UnCheck ();
		}

		foreach (ConfigBtnView cbv in groupCountCards) {
			cbv.UnCheck ();
		}

		foreach (ConfigBtnView cbv in groupCountBet) {
			cbv.UnCheck ();
		}

		foreach (ConfigBtnView cbv in groupThrowInMode) {
			cbv.UnCheck ();
		}
	}

	public void SetUIMode (params object[] args)
	{
		// The real arguments sit in an array in the first element, so after unwrapping args[0] is
		// the mode number.
		args = (object[])args [0];
		// Mode 0 is a single-player game. Mode 1 creates a multiplayer game with the bet slider
		// and private toggle. Mode 2 is the search filter with the two-knob slider. Mode 3 creates
		// a game with friends: it shares uiMode with mode 1 but hides the private toggle. Any
		// other value leaves the panel unchanged.
		switch ((int)args [0]) {
		case 0:
			headerText.text = TextManager.GetString ("newgame_or_continue_header");
			playButtonText.text = TextManager.GetString ("PLAY");
			createButtonImage.sprite = createButtonSprites [0];
			createButtonImage.SetNativeSize ();
			uiMode = "create_single";

			sliderCreate.gameObject.SetActive (false);
			sliderFilter.gameObject.SetActive (false);
			privateGameButton.gameObject.SetActive (false);
			break;
		case 1:
			headerText.text = TextManager.GetString ("CREATE GAME");
			playButtonText.text = TextManager.GetString ("CREATE");
			createButtonImage.sprite = createButtonSprites [1];
			createButtonImage.SetNativeSize ();
			uiMode = "create_multiplayer";

			sliderCreate.gameObject.SetActive (true);
			sliderFilter.gameObject.SetActive (false);
			privateGameButton.gameObject.SetActive (true);
			// The private check mark starts off; SetPincode turns it on once a non-empty pin
			// arrives.
			checkPrivateImage.enabled = false;
			break;
		case 2:
			headerText.text = TextManager.GetString ("FILTERS");
			playButtonText.text = TextManager.GetString ("APPLY");
			createButtonImage.sprite = createButtonSprites [2];
			createButtonImage.SetNativeSize ();
			uiMode = "find_multiplayer";

			sliderCreate.gameObject.SetActive (false);
			sliderFilter.gameObject.SetActive (true);
			// SaveBets later reads this slider's knob positions when the filter is stored.
			sliderFilter.Init ();
			privateGameButton.gameObject.SetActive (false);
			break;
		case 3:
			headerText.text = TextManager.GetString ("PLAY WITH FRIENDS");
			playButtonText.text = TextManager.GetString ("CREATE");
			createButtonImage.sprite = createButtonSprites [1];
			createButtonImage.SetNativeSize ();
			uiMode = "create_multiplayer";

			sliderCreate.gameObject.SetActive (true);
			sliderFilter.gameObject.SetActive (false);
			privateGameButton.gameObject.SetActive (false);
			break;
		}
	}

	public void SetPincode (params object[] args)
	{
		args = (object[])args [0];
		// A non-empty pin shows the localized password label followed by the pin, with the check
		// mark on. An empty pin restores the private-game label and hides the mark.
		if (((String)(args [0])).Length > 0) {
			checkPrivateText.text = TextManager.GetString ("PASSWORD") + ": " + (String)(args [0]);
			checkPrivateImage.enabled = true;
		} else {
			checkPrivateText.text = TextManager.GetString ("PRIVATE GAME");
			checkPrivateImage.enabled = false;
		}
	}

	public void SetGameMode (params object[] args)
	{
		args = (object[])args [0];
		isSingleMode = (bool)(args [0]);
		// Switching mode hides both optional sections and clears every group, so the checked state
		// afterwards comes only from later SetX calls or clicks.
		configBetSettings.SetActive (false);
		configModeSettings.SetActive (false);
		UncheckAll ();
	}

	public void SetGameType (params object[] args)
	{
		args = (object[])args [0];
		int index = (int)(args [0]);
		groupGameType [index].Check ();
	}

	public void SetCountPlayers (params object[] args)
	{
		args = (object[])args [0];
		int count = (int)(args [0]);
		// Player counts start at 2, so count 2 checks button 0 and count 4 checks button 2.
		groupCountPlayers [count - 2].Check ();
		Debug.Log (uiMode);
		// Throw-in options apply only to a four-player game in "create_single" mode; any other
		// combination hides them.
		if (count == 4 && uiMode == "create_single") {
			configModeSettings.SetActive (true);
		} else {
			configModeSettings.SetActive (false);
		}
	}

	public void SetCountCards (params object[] args)
	{
		args = (object[])args [0];
		int count = (int)(args [0]);
		// Deck sizes other than 36, 52 or 54 check no button.
		switch (count) {
		case 36:
			groupCountCards [0].Check ();
			break;
		case 52:
			groupCountCards [1].Check ();
			break;
		case 54:
			groupCountCards [2].Check ();
			break;
		}
	}

	public void SetCountBet (params object[] args)
	{
		args = (object[])args [0];
		int index = (int)(args [0]);
		// The bet slider is active only in modes 1 and 3; in other modes the value is ignored.
		if (sliderCreate.gameObject.activeSelf) {
			sliderCreate.SetPoint (index);
		}
	}

	public void SetThrowInMode (params object[] args)
	{
		args = (object[])args [0];
		int index = (int)(args [0]);
		groupThrowInMode [index].Check ();
	}

	public void ClickBtn (ConfigBtnView cbv)
	{
		// The buttons call this themselves; isSingleMode chooses between radio and multi-select
		// handling.
		if (isSingleMode) {
			AnalyzeSingleGroup (cbv);
		} else {
			AnalyzeMultyGroup (cbv);
		}
	}

	private void AnalyzeSingleGroup (ConfigBtnView cbv)
	{
		switch (cbv.nameGroup) {
		case "game":
			AnalyzeSingleGame (cbv, groupGameType, cbv.nameGroup);
			break;
		case "cards":
			AnalyzeSingleGame (cbv, groupCountCards, cbv.nameGroup);
			break;
		case "players":
			AnalyzeSingleGame (cbv, groupCountPlayers, cbv.nameGroup);
			// A change in players re-evaluates whether the throw-in section should be visible.
			ActivateThrowInModeSettings ();
			break;
		case "bets":
			AnalyzeSingleGame (cbv, groupCountBet, cbv.nameGroup);
			break;
		case "mode":
			AnalyzeSingleGame (cbv, groupThrowInMode, cbv.nameGroup);
			break;
		}
	}

	private void AnalyzeMultyGroup (ConfigBtnView cbv)
	{
		switch (cbv.nameGroup) {
		case "game":
			AnalyzeMultyGame (cbv, groupGameType);
			break;
		case "cards":
			AnalyzeMultyGame (cbv, groupCountCards);
			break;
		case "players":
			AnalyzeMultyGame (cbv, groupCountPlayers);
			ActivateThrowInModeSettings ();
			break;
		case "bets":
			AnalyzeMultyGame (cbv, groupCountBet);
			break;
		case "mode":
			AnalyzeMultyGame (cbv, groupThrowInMode);
			break;
		}
	}

	private void ActivateThrowInModeSettings ()
	{
		// The last players button is the one SavePlayers maps to four players, which matches the
		// count == 4 test in SetCountPlayers.
		if (groupCountPlayers [groupCountPlayers.Length - 1].isCheck && uiMode == "create_single") {
			configModeSettings.SetActive (true);
		} else {
			configModeSettings.SetActive (false);
		}
	}

	/// <summary>
	/// Radio behaviour. Clicking the already checked button returns early and sends no event.
	/// Otherwise every other button in the group is unchecked, the clicked one is checked, and its
	/// position i is reported under the event chosen by key. Example: clicking the second cards
	/// button sends EventOnSetCountCards with 1.
	/// </summary>
	private void AnalyzeSingleGame (ConfigBtnView cbv, ConfigBtnView[] configArray, string key)
	{
		if (cbv.isCheck) {
			return;
		}

		for (int i = 0; i < configArray.Length; i++) {
	
			if (configArray [i] != cbv) {
				configArray [i].UnCheck ();
			} else {
				configArray [i].Check ();

				switch (key) {
				case "game":
					OnResult (this, new LogicEventArgs ("EventOnSetGameType", i));
					break;
				case "cards":
					OnResult (this, new LogicEventArgs ("EventOnSetCountCards", i));
					break;
				case "players":
					OnResult (this, new LogicEventArgs ("EventOnSetCountPlayers", i));
					break;
				case "bets":
					OnResult (this, new LogicEventArgs ("EventOnSetCountBet", i));
					break;
				case "mode":
					OnResult (this, new LogicEventArgs ("EventOnSetThrowInMode", i));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Multi-select behaviour that raises no events. An unchecked button becomes checked. A checked
	/// one is unchecked only when at least two are checked, so the last checked button in a group
	/// stays on. Example: with two checked, clicking one leaves one checked, and clicking that one
	/// then does nothing.
	/// </summary>
	private void AnalyzeMultyGame (ConfigBtnView cbv, ConfigBtnView[] configArray)
	{
		if (!cbv.isCheck) {
			cbv.Check ();
		} else {
			int countCheck = 0;
			for (int i = 0; i < configArray.Length; i++) {
				if (configArray [i].isCheck) {
					countCheck++;
				}
			}
			Debug.Log (countCheck);
			if (countCheck >= 2)
				cbv.UnCheck ();
		}
	}

	public void OnBtnClick (string nameBtn)
	{
		// In multiplayer mode, only leaving or confirming stores the filter, and it is stored
		// before the click event is raised.
		if (nameBtn == "escape" || nameBtn == "play") {
			if (!isSingleMode) {
				SaveCheckItems ();
			}
		}
		OnResult (this, new LogicEventArgs ("EventOnBtnClicked", nameBtn));
	}

	private void SaveCheckItems ()
	{
		// Sections are joined by underscores, giving the shape
		// "bets:<values>_players:2,3_cards:36_game:1,0_mode:0,1".
		string filterResult = SaveBets () + "_" + SavePlayers () + "_" + SaveCards () + "_" + SaveGames () + "_" + SaveMode ();
		PlayerPrefs.SetString ("multiplayerfilter", filterResult);
	}

	private string SaveBets ()
	{
		string res = "bets:";
		Debug.LogError (sliderFilter.GetKnobsIndex ());
		// GetKnobsIndex is read as "low_high", and every bet in StaticHelpers.MainGameBets between
		// the two indexes, inclusive, is listed. Example: "1_3" lists the bets at positions 1, 2
		// and 3.
		string[] buf = sliderFilter.GetKnobsIndex ().Split ('_');
		for (int i = int.Parse (buf [0]); i <= int.Parse (buf [1]); i++) {
			res += StaticHelpers.MainGameBets [i] + ",";
		}
		// Drops the trailing comma left by the loop; the other Save methods do the same.
		res = res.Substring (0, res.Length - 1);
		return res;
	}

	private string SavePlayers ()
	{
		string res = "players:";
		// Only checked buttons are listed, mapped by position to 2, 3 or 4 players; positions past
		// 2 add nothing.
		for (int i = 0; i < groupCountPlayers.Length; i++) {
			if (groupCountPlayers [i].isCheck) {
				switch (i) {
				case 0:
					res += "2,";
					break;
				case 1:
					res += "3,";
					break;
				case 2:
					res += "4,";
					break;
				}
			}
		}
		res = res.Substring (0, res.Length - 1);
		Debug.LogError (res);
		return res;
	}

	private string SaveCards ()
	{
		string res = "cards:";

		for (int i = 0; i < groupCountCards.Length; i++) {
			if (groupCountCards [i].isCheck) {
				switch (i) {
				case 0:
					res += "36,";
					break;
				case 1:
					res += "52,";
					break;
				case 2:
					res += "54,";
					break;
				}
			}
		}
		res = res.Substring (0, res.Length - 1);
		Debug.LogError (res);
		return res;
	}

	private string SaveGames ()
	{
		string res = "game:";

		// Unlike players and cards, game types and modes are saved as one flag per button, 1 when
		// checked and 0 when not, so every position appears in the string.
		for (int i = 0; i < groupGameType.Length; i++) {
			if (groupGameType [i].isCheck) {
				res += "1,";
			} else {
				res += "0,";
			}
		}
		res = res.Substring (0, res.Length - 1);
		Debug.LogError (res);
		return res;
	}

	private string SaveMode ()
	{
		string res = "mode:";

		for (int i = 0; i < groupThrowInMode.Length; i++) {
			if (groupThrowInMode [i].isCheck) {
				res += "1,";
			} else {
				res += "0,";
			}
		}
		res = res.Substring (0, res.Length - 1);
		Debug.LogError (res);
		return res;
	}

	public void SetActiveLoader (params object[] args)
	{
		args = (object[])args [0];
		// True grows the suit loader into view and false shrinks it away.
		if ((bool)(args [0])) {
			loaderSuits.InitScaleShow ();
		} else {
			loaderSuits.InitScaleHide ();
		}
	}

	private void SetTexts ()
	{
		// Each Text's object name is used as its localisation key, and null entries are skipped.
		foreach (Text textItem in texts) {
			if (textItem != null) {
				String name = textItem.name;
				textItem.text = TextManager.GetString (name);
			}
		}
	}

	public void SetCreateGameButton (params object[] args)
	{
		args = (object[])args [0];
		// Turning off the Button component stops clicks without hiding the button.
		createGameButton.enabled = (bool)args [0];
	}
}
