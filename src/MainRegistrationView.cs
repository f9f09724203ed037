/*
 * Controls the account screen's provider buttons and its loader. An accounts message supplies a
 * mode in Args[2] and the current auth type in Args[3]. From these, AddBtnToContainer chooses
 * which buttons are visible and interactive, records them, and has SetBtnText label them. Auth and
 * share requests lock those buttons and the escape buttons and show the loader; on_enable_btns or
 * a new accounts message reverses this. Clicks go to the active logic as end_button_clicked with
 * the button name.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class MainRegistrationView : AssignerBase, IAssigner
{
	/// <summary>
	/// Stays null until the first accounts message, and SetActiveButtons iterates it, so that
	/// message has to arrive before any lock or unlock.
	/// </summary>
	List<Button> buttons;
	/// <summary>
	/// These scene flags decide which providers Custom registration offers, and they also gate a
	/// signed-in user's own provider button.
	/// </summary>
	public bool isActiveFacebook;
	public bool isActiveVKontakte;
	public bool isActiveGooglePlus;
	public bool isActiveGameCentr;
	public Button facebookBtn;
	public Button vkontakteBtn;
	public Button googleplayBtn;
	public Button gamecentrBtn;
	
	public Button[] escapeButtons;

	public ShowMessage loaderSuits;

	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
		case "on_show_message":
			// Args layout: [0] is the message name, [2] the mode string and [3] the auth type read
			// as an int.
			if((string)args.Args[0] == "accounts")
			{
				AddBtnToContainer((string)args.Args[2], (int)args.Args[3]);
				SetActiveButtons(true);
				SetActiveLoader(false);
			}
			break;

		case "on_share_vk":
		case "on_share_fb":
		case "on_auth_vk":
		case "on_auth_fb":
		case "on_auth_g+":
		case "on_auth_gc":
			// Any auth or share request locks the buttons and shows the loader until a result or
			// on_enable_btns arrives.
			SetActiveButtons(false);
			SetActiveLoader(true);
			break;

		case "on_enable_btns":
			SetActiveButtons(true);
			SetActiveLoader(false);
			break;
		}
	}

	public void SetActiveLoader(bool isActive)
	{
		if(isActive)
			loaderSuits.InitScaleShow();
		else
			loaderSuits.InitScaleHide();
	}
	
	protected override void HandleOnResult(object sender, LogicEventArgs args)
	{
	}


	public override void _Start()
	{
		SetActiveLoader(false);
	}


	public void OnBtnClick(string nameBtn)
	{
		Debug.Log(nameBtn);
		SendActiveLogic("end_button_clicked", new object[] { nameBtn });
	}

	private void AddBtnToContainer(string account_type, int authType)
	{
		// The list is rebuilt on every call so it holds only this call's buttons. An unmatched
		// mode or auth type leaves it empty, and the buttons keep their previous state.
		buttons = new List<Button>();

		Debug.Log("AUTH TYPE: "+ authType);

		switch(account_type)
		{
		case "registration":
			// Custom offers every provider whose flag is set. A signed-in user sees only their own
			// provider's button, subject to its flag. For example, Vkontakte with
			// isActiveVKontakte set shows only the VKontakte button.
			switch((AuthType)authType)
			{
			case AuthType.Custom:
				SetButtonInteractive(isActiveFacebook, facebookBtn);
				SetButtonInteractive(isActiveVKontakte, vkontakteBtn);
				SetButtonInteractive(isActiveGooglePlus, googleplayBtn);
				SetButtonInteractive(isActiveGameCentr, gamecentrBtn);
				break;

			case AuthType.GooglePlay:
				SetButtonInteractive(false, facebookBtn);
				SetButtonInteractive(false, vkontakteBtn);
				SetButtonInteractive(isActiveGooglePlus, googleplayBtn);
				SetButtonInteractive(false, gamecentrBtn);
				break;
				
			case AuthType.Vkontakte:
				SetButtonInteractive(false, facebookBtn);
				SetButtonInteractive(isActiveVKontakte, vkontakteBtn);
				SetButtonInteractive(false, googleplayBtn);
				SetButtonInteractive(false, gamecentrBtn);
				break;
				
			case AuthType.Facebook:
				SetButtonInteractive(isActiveFacebook, facebookBtn);
				SetButtonInteractive(false, vkontakteBtn);
				SetButtonInteractive(false, googleplayBtn);
				SetButtonInteractive(false, gamecentrBtn);
				break;
			}
			break;

		// Import and share offer Facebook and VKontakte whatever the flags say.
		case "import":
		case "share":
			SetButtonInteractive(true, facebookBtn);
			SetButtonInteractive(true, vkontakteBtn);
			SetButtonInteractive(false, googleplayBtn);
			SetButtonInteractive(false, gamecentrBtn);
			break;
				
			
		case "join_vk":
			SetButtonInteractive(false, facebookBtn);
			SetButtonInteractive(true, vkontakteBtn);
			SetButtonInteractive(false, googleplayBtn);
			SetButtonInteractive(false, gamecentrBtn);
			
			break;
		}
		SetBtnText(account_type, authType);
	}

	private void SetBtnText(string account_type, int authType)
	{
		switch(account_type)
		{
		case "registration":
			// Only visible buttons are relabelled. A provider matching authType gets a sign-out
			// label: 3 for Facebook, 2 for VKontakte, 1 for Google Play. The import mode has no
			// case, so its labels stay unchanged.
			if(facebookBtn.IsActive())
			{
				if(authType == 3)
					facebookBtn.GetComponentInChildren<Text>().text = TextManager.GetString("SIGN OUT FROM FACEBOOK");
				else
					facebookBtn.GetComponentInChildren<Text>().text = TextManager.GetString("SIGN IN WITH FACEBOOK");
			}
			if(vkontakteBtn.IsActive())
			{
				if(authType == 2)
					vkontakteBtn.GetComponentInChildren<Text>().text = TextManager.GetString("SIGN OUT FROM VKONTAKTE");
				else
					vkontakteBtn.GetComponentInChildren<Text>().text = TextManager.GetString("SIGN IN WITH VKONTAKTE");
			}
			if(googleplayBtn.IsActive())
			{
				if(authType == 1)
					googleplayBtn.GetComponentInChildren<Text>().text = TextManager.GetString("SIGN OUT FROM GOOGLE PLAY");
				else
					googleplayBtn.GetComponentInChildren<Text>().text = TextManager.GetString("SIGN IN WITH GOOGLE PLAY");
			}
			if(gamecentrBtn.IsActive())
			{
				gamecentrBtn.GetComponentInChildren<Text>().text = TextManager.GetString("SIGN IN WITH GAME CENTR");
			}
			break;
			
		case "share":
			if(facebookBtn.IsActive())		facebookBtn.GetComponentInChildren<Text>().text = TextManager.GetString("SHARE WITH FACEBOOK");
			if(vkontakteBtn.IsActive()) 	vkontakteBtn.GetComponentInChildren<Text>().text = TextManager.GetString("SHARE WITH VKONTAKTE");
			break;
			
		case "join_vk":
			if(vkontakteBtn.IsActive()) 	vkontakteBtn.GetComponentInChildren<Text>().text = TextManager.GetString("SIGN IN WITH VKONTAKTE");
			break;
		}
	}

	private void SetButtonInteractive(bool isActive, Button btn)
	{
		// A hidden button is also made non-interactive, and each configured button is recorded so
		// that later locking reaches it.
		btn.interactable = isActive;
		btn.gameObject.SetActive(isActive);
		buttons.Add(btn);
	}

	
	public void SetActiveButtons(params object[] args)
	{
		// args[0] must be a bool, and it is applied to the recorded provider buttons and every
		// escape button alike.
		foreach(var e in buttons)		e.interactable = (bool)args[0];
		foreach(var e in escapeButtons)	e.interactable = (bool)args[0];
	}

	
}
