/*
 * Runs the lobby's intro sequence and forwards button clicks to the game logic. ShowLobby starts a
 * 0.5 second wait before the title scales in. When the title reports a "show" scaling end, four UI
 * animations play and a further 1 second wait starts before the play-with-friends button appears.
 * Both waits share the df timer, which is reset at each step. Start localizes the eight labels by
 * position and hides the title, button and mail badge.
 */
using UnityEngine;
using ru.evrevex.durak;
using ru.evrevex.logic;
using UnityEngine.UI;

public class LobbyController : GameComponentBase,IGameComponent {

	float df;
	public Text[] texts;
	public ShowMessage mailNotificationsImage;
	public Text mailNotificationsText;

	public ShowMessage gameName;

	public Animation singleBtn,multiBtn,downUI,topUI;
	public ShowMessage buttonPlayWithFriends;

	bool showing,showing2;
	#region IGameComponent implementation

	public override event DLogicEvent OnResult;

	#endregion
	void Start () {
		gameName.OnScalingEnd += HandleOnScalingEnd;
		gameName.FastHide ();
		buttonPlayWithFriends.FastHide ();
		showing = false;
		showing2 = false;
		df = 0;
		mailNotificationsImage.FastHide ();
		texts [0].text = TextManager.GetString ("DURAK");
		texts [1].text = TextManager.GetString ("SINGLE GAME");
		texts [2].text = TextManager.GetString ("MULTIPLAYER");
		texts [3].text = TextManager.GetString ("PROFILE");
		texts [4].text = TextManager.GetString ("SHOP");
		texts [5].text = TextManager.GetString ("DAILY BONUS");
		texts [6].text = TextManager.GetString ("YOUR MAIL");
		texts [7].text = TextManager.GetString ("PLAY WITH FRIENDS");

	}

	void HandleOnScalingEnd (object[] args)
	{
		// Only the "show" phase, passed in args[1], starts the button and panel animations.
		if (((string)args [1]) == "show") {
			singleBtn.Play ("BtnSingleLobby");
			multiBtn.Play ("BtnMultiplayerLobby");
			downUI.Play ("DownUILobby");
			topUI.Play ("TopUILobby");
			showing2 = true;
		}
	}

	void Update () {
		if(showing){
			df += Time.deltaTime;
			if(df>0.5f){
				showing = false;
				df = 0;
				gameName.InitScaleShow ();
			}
		}
		if(showing2){
			df += Time.deltaTime;
			if(df>1f){
				showing2 = false;
				df = 0;
				buttonPlayWithFriends.InitScaleShow ();
			}
		}
	}

	public void OnBtnClick(string nameBtn){
		Debug.Log (nameBtn);
		// Sends the clicked button's name to the logic as "EventOnBtnClicked".
		OnResult (this, new LogicEventArgs ("EventOnBtnClicked",nameBtn));
	}

	public void ShowMailNotifications(params object[] args){
		args = args[0] as object[];
		// A count above zero shows the badge with that number; zero or less hides it.
		if ((int)args [0] > 0) {
			mailNotificationsText.text = (int)args [0] + string.Empty;
			mailNotificationsImage.InitScaleShow ();
		} else {
			mailNotificationsImage.InitScaleHide ();
		}

	}

	public void ShowLobby(params object[] args){
		showing = true;
	}
}
