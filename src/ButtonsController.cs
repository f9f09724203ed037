/*
 * Routes the game screen's buttons in both directions. The logic calls ShowButtons, HideButtons,
 * EnableButtons, DisableButtons and SetActionButtonPlace with names wrapped in an inner object[].
 * ButtonClick turns a clicked button's name into a named OnResult event. The sound toggle is
 * handled here, flipping the "sound_check" preference and its icon. ShowButtons and HideButtons
 * search actionButtons and animate through each button's ShowMessage component, while
 * EnableButtons and DisableButtons only change interactable on the buttons array.
 */
using UnityEngine;
using UnityEngine.UI;


using ru.evrevex.logic;

public class ButtonsController : GameComponentBase, IGameComponent 
{
	public Button[] buttons;
	public Button[] actionButtons;

	/// <summary>
	/// Action-button sprites by colour: 0 for GREEN, 1 for YELLOW, 2 for RED.
	/// </summary>
	public Sprite[] actionBtnSpr;

	/// <summary>
	/// Anchor 0 is used for the flipped placement and anchor 1 for the normal one.
	/// </summary>
	public Transform[] actionBtnPositions;
	public Image soundOffImage;

	public override event DLogicEvent OnResult;

	private void Start()
	{
		// "sound_check" defaults to 1 (sound on), so the off icon shows only when 0 is stored.
		if (PlayerPrefs.GetInt("sound_check", 1) == 1)
			soundOffImage.enabled = false;
		else
			soundOffImage.enabled = true;
	}

	public void SetActionButtonPlace(params object[] args)
	{
		args = args[0] as object[];
		
		Debug.Log ((bool)args [1]);

		// Only the inner args[1] decides the placement; args[0] is not read.
		if ((bool)args [1]) {
			actionButtons [0].transform.position = actionBtnPositions [1].position;
			actionButtons [0].transform.eulerAngles = new Vector3 (0, 0, 0);
			actionButtons [0].GetComponentInChildren<Text>().transform.localEulerAngles = new Vector3 (0, 0, 0);
		} else {
			actionButtons [0].transform.position = actionBtnPositions [0].position;
			actionButtons [0].transform.eulerAngles = new Vector3 (0, 180, 0);
			// The label is rotated 180 degrees locally as well, cancelling the parent's flip so
			// the text still reads forward.
			actionButtons [0].GetComponentInChildren<Text>().transform.localEulerAngles = new Vector3 (0, 180, 0);
		}
	}

	public void ShowButtons(params object[] args)
	{
		args = args[0] as object[];
        for (int i = 0; i < args.Length; i++)
        {
            foreach (Button btn in actionButtons)
            {
                // An entry is "Name_TextKey_Colour" for the action button or just a name for the
                // others, and part 0 is compared to the button name; for example,
                // "ActionButton_KEY_RED" sets the label to GetString("KEY") and the sprite to
                // actionBtnSpr[2].
                if (btn.name == ((string)args[i]).Split('_')[0])
                {
                    if (btn.name == "ActionButton")
                    {
                        btn.GetComponentInChildren<Text>().text = TextManager.GetString(((string)args[i]).Split('_')[1]);
                        // Only part 1 is used as the text key, so the key itself cannot contain
                        // '_'; an unknown colour keeps the current sprite.
                        switch (((string)args[i]).Split('_')[2])
                        {
                            case "GREEN":
                                btn.GetComponent<Image>().sprite = actionBtnSpr[0];
                                break;
                            case "YELLOW":
                                btn.GetComponent<Image>().sprite = actionBtnSpr[1];
                                break;
                            case "RED":
                                btn.GetComponent<Image>().sprite = actionBtnSpr[2];
                                break;
                        }
                        btn.GetComponent<ShowMessage>().InitScaleShow();
                    }
                    else
                        btn.GetComponent<ShowMessage>().FastShow();
                    btn.interactable = true;
                    // Only the first button with a matching name is handled for each entry.
                    break;
                }
            }
        }
	}

	public void HideButtons(params object[] args)
	{
		args = args[0] as object[];
		for (int i = 0; i < args.Length; i++)
		{
			foreach(Button btn in actionButtons)
			{
				// HideButtons compares the whole entry, so it expects bare names without the text
				// and colour suffix.
				if(btn.name == (string)args[i])
				{
                    if (btn.name == "ActionButton")
                        btn.GetComponent<ShowMessage>().InitScaleHide();
                    else
					    btn.GetComponent<ShowMessage>().FastHide();
					btn.interactable = false;
					break;
				}
			}
		}
	}

	public void EnableButtons(params object[] args)
	{
		args = args[0] as object[];
		for (int i = 0; i < args.Length; i++)
		{
			// Only interactable changes here; the buttons' visibility is left as it is.
			foreach(Button btn in buttons)
			{
				if(btn.name == (string)args[i])
				{
					btn.interactable = true;
					break;
				}
			}
		}
	}

	public void DisableButtons(params object[] args)
	{
		args = args[0] as object[];
		for (int i = 0; i < args.Length; i++)
		{
			foreach(Button btn in buttons)
			{
				if(btn.name == (string)args[i])
				{
					btn.interactable = false;
					break;
				}
			}
		}
	}

	public void ButtonClick(string name)
	{
		Debug.Log (name);
		// Each listed name raises exactly one event; names not listed raise nothing.
		switch (name) {
		case "Action":
			OnResult (this, new LogicEventArgs ("EventOnActionButtonClick"));
			break;
		case "GamePause":
			OnResult (this, new LogicEventArgs ("EventOnGamePauseButtonClick"));
			break;
		case "GameLeave":
			OnResult (this, new LogicEventArgs ("EventOnGameLeaveButtonClick"));
			break;
		case "WhiteFlag":
			OnResult (this, new LogicEventArgs ("EventOnWhiteFlagButtonClick"));
			break;
		case "GameResume":
			OnResult (this, new LogicEventArgs ("EventOnGameResumeButtonClick"));
			break;
		case "GameRestart":
			OnResult (this, new LogicEventArgs ("EventOnGameRestartButtonClick"));
			break;
		case "RestartYes":
			OnResult (this, new LogicEventArgs ("EventOnRestartYesButtonClick"));
			break;
		case "RestartNo":
			OnResult (this, new LogicEventArgs ("EventOnRestartNoButtonClick"));
			break;
		case "MainMenu":
			OnResult (this, new LogicEventArgs ("EventOnMainMenuButtonClick"));
			break;
		case "GameContinue":
			OnResult (this, new LogicEventArgs ("EventOnGameContinueButtonClick"));
			break;
		case "GameChat":
			OnResult (this, new LogicEventArgs ("EventOnGameChatButtonClick"));
			break;
		case "TransferClose":
			OnResult (this, new LogicEventArgs ("EventOnTransferCloseButtonClick"));
			break;
		case "TransferThrow":
			OnResult (this, new LogicEventArgs ("EventOnTransferThrowButtonClick"));
			break;
		case "TransferBeat":
			OnResult (this, new LogicEventArgs ("EventOnTransferBeatButtonClick"));
			break;
		case "TransferTicket":
			OnResult (this, new LogicEventArgs ("EventOnTransferTicketButtonClick"));
			break;
		case "CloseGameOver":
			OnResult (this, new LogicEventArgs ("EventOnCloseGameOverButtonClick"));
			break;
		case "FriendsListHide":
			OnResult (this, new LogicEventArgs ("EventOnFriendsListHide"));
			break;
        case "GameInfoPanel":
            OnResult(this, new LogicEventArgs("EventOnGameInfoPanelClick"));
                break;
        case "SpecialAbilitiesPanel":
            OnResult(this, new LogicEventArgs("EventOnSpecialAbilitiesClick"));
                break;
		case "SoundOnOff":
			// The toggle is written and saved immediately, so it survives a restart.
			if (PlayerPrefs.GetInt ("sound_check", 1) == 1) {
				PlayerPrefs.SetInt ("sound_check", 0); 
				soundOffImage.enabled = true;
			}
			else {
				PlayerPrefs.SetInt ("sound_check", 1); 			
				soundOffImage.enabled = false;
			}
			PlayerPrefs.Save();
			break;
		}
	}
}
