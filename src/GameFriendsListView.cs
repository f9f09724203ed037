/*
 * Shows the invite lists. Init takes a GameFriendsListController and subscribes to its friend
 * collection, so each added friend becomes a prefab item and each removed one has its view
 * destroyed. The item kind is chosen by the friend's full runtime type name. Avatars are
 * downloaded with a tag that tells the shared callback which view type to update. Clicks and text
 * input go to the controller or out through OnResult, and the host drives seat highlighting,
 * scrolling and the title panel through the params methods.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;
using ru.evrevex.logic;

public class GameFriendsListView : GameComponentBase, IGameComponent
{
	public Button[] buttons;
	public Image[] imgPlus;

	public Sprite[] btnCircle;
	public Sprite[] btnPlus;

	public ScrollRect scroll;
	public GameObject content;
	public GameObject titleTextPanel;

	private GameFriendsListController controller;
	public com.calroRix.VkUnityPlugin.Downloader downl;

	public override event DLogicEvent OnResult;

	/// <summary>
	/// Shared download callback: param[0] is the tag and param[1] the item view. Failed downloads
	/// and tags not starting with "game_friend_list_avatar" are ignored. The exact tag decides
	/// whether a FriendsListItemView or a SocialFriendsListItemView gets the texture.
	/// </summary>
	private Action<WWW, object[]> OnDownloadFinished = delegate(WWW www, object[] param) {
		if (String.IsNullOrEmpty (www.error) && ((string)param [0]).StartsWith ("game_friend_list_avatar")) {
			Debug.Log ("Entered Here FRIENDS AVATAR");
			Debug.Log ((string)param [0]);
			Debug.Log (www.bytesDownloaded);
			if (param [1] != null) {
				switch ((string)param [0]) {
				case "game_friend_list_avatar":
					((FriendsListItemView)(param [1])).SetImage (www.texture);
					break;
				case "game_friend_list_avatar_social":
					((SocialFriendsListItemView)(param [1])).SetImage (www.texture);
					break;
				}
			}
		}
	};
	// Use this for initialization
	void Start ()
	{

	}

	public void Init (params object[] args)
	{
		args = (object[])args [0];
		controller = (GameFriendsListController)args [0];
		controller.friends.OnAdded += HandleOnAdded;
		controller.friends.OnRemoved += HandleOnRemoved;
	}

	void HandleOnRemoved (object[] args)
	{
		Debug.Log (args[0].GetType().ToString());
		// The match is on the full type name, so friends of any other type, subclasses included,
		// keep their views.
		switch (args [0].GetType().ToString()) {
		case "ru.evrevex.durak.SocialFriendToInvate":
			((SocialFriendToInvate)args [0]).View.Destroy ();
			break;
		case "ru.evrevex.durak.FriendToInvate":
			((FriendToInvate)args [0]).View.Destroy ();
			break;
		}
	}

	void HandleOnAdded (object[] args)
	{
		CreateItem ((Friend)(args [0]));
	}

	public void CreateItem (Friend f)
	{
		GameObject item = null;
		Debug.Log (f.GetType().ToString());
		switch (f.GetType().ToString()) {
		case "ru.evrevex.durak.SocialFriendToInvate":
			item = (GameObject)GameObject.Instantiate (Resources.Load ("SocialFriendsListItem"));
			item.transform.SetParent (content.transform, false);
			Debug.Log(controller.friends.friends.IndexOf(f));
			// Social items are also given their position in the collection's list.
			item.GetComponent<SocialFriendsListItemView> ().Init (this, f, controller.friends.friends.IndexOf(f));
			if (!String.IsNullOrEmpty (f.AvatarUrl)) {
				downl.download (f.AvatarUrl, OnDownloadFinished, new object[]{ "game_friend_list_avatar_social", item.GetComponent<SocialFriendsListItemView> () });
			}
			break;
		case "ru.evrevex.durak.FriendToInvate":
			
			item = (GameObject)GameObject.Instantiate (Resources.Load ("FriendsListItem"));
			item.transform.SetParent (content.transform, false);
			item.GetComponent<FriendsListItemView> ().Init (this, f);
			if (!String.IsNullOrEmpty (f.AvatarUrl)) {
				downl.download (f.AvatarUrl, OnDownloadFinished, new object[]{ "game_friend_list_avatar", item.GetComponent<FriendsListItemView> () });    
			}
			break;
		}


	}

	public void OnItemClickBtn (IFriend f, Texture t)
	{
		controller.OnItemClick (f);
		if (t != null) {
			// The avatar event reads indexPlayerHand before HideFriends below resets it to -1, so
			// this order has to stay.
			OnResult (this, new LogicEventArgs ("EventOnSetInvitePlayerAvatar", controller.indexPlayerHand, t));        
		}
		controller.HideFriends ();
	}

	public void OnItemClickBtn (IFriend f)
	{
		Debug.Log ("On Vk Friend Click");
		((SocialFriendToInvate)f).IsInvated = true;
		controller.OnSocialItemClick (f);
	}

	public void OnClickBtn (string nameBtn)
	{
		Debug.Log ("On Vk Friend Click");
		OnResult (this, new LogicEventArgs ("EventOnBtnClicked", nameBtn));
	}


	public void OnEndEdit (InputField inputField)
	{
		OnResult (this, new LogicEventArgs ("EventOnBtnClicked", "end_edit", inputField.text));
	}

	public void TimerIsOver (IFriend f)
	{
		controller.TimerIsOver (f);
	}

	public void SetFocusOnHand (params object[] args)
	{
		args = args [0] as object[];
		for (int i = 0; i < buttons.Length; i++) {
			// The button whose position equals the sent index gets the highlighted sprites at
			// position 1 and all others get position 0, so a negative index highlights none.
			if (i == (int)args [0]) {
				buttons [i].image.sprite = btnCircle [1];
				imgPlus [i].sprite = btnPlus [1];
			} else {
				buttons [i].image.sprite = btnCircle [0];
				imgPlus [i].sprite = btnPlus [0];
			}
		}
	}

	public void ScrollNormalized (params object[] args)
	{
		Debug.Log ("ScrollNormalized");
		scroll.verticalNormalizedPosition = 0;
		// Moves the scroll to the bottom and shrinks the content height to 1 while keeping its
		// width.
		content.GetComponent<RectTransform>().sizeDelta = new Vector2 (content.GetComponent<RectTransform>().sizeDelta.x, 1);         
	}

	public	void SetActiveTitleTextPanel (params object[] args)
	{
		args = args [0] as object[];
		// The visibility flag is the second unwrapped argument, not the first.
		titleTextPanel.SetActive ((bool)args [1]);
	}
}
