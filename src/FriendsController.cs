/*
 * Runs the friends screen. Init takes a FriendCollection, subscribes to its add and remove events
 * and selects the all-friends category. Each added friend gets an item created from a Resources
 * prefab chosen by whether the friend is blocked. Its avatar is downloaded when a URL exists, and
 * OnDownloadFinished routes the texture back to that item. Button clicks update the category
 * selector and, like item clicks, are reported through OnResult. The loader and the refresh and
 * import buttons are toggled by wrapped boolean arguments.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;
using ru.evrevex.logic;
using com.calroRix.VkUnityPlugin;
#pragma warning disable 219
#pragma warning disable 168

public class FriendsController : GameComponentBase, IGameComponent {

	public ShowMessage loaderSuits;
	public Text titleText;
	public GameObject content;
	public Button refreshBtn;
	public Button importBtn;
	public Text[] textToLocalization;
	public Image[] categorySelectorImgages;
	public Sprite[] categorySelectorSprites;
	public Text[] categoryText;
	public Color32[] categoryColorText;
	public Downloader downl;
	FriendCollection collection;

	/// <summary>
	/// param[0] is the key set in CreateItem and param[1] is the item view. Suffix 0 means a
	/// BlockFriendView and 1 a GameFriendView. Downloads that failed or carry another key are
	/// ignored.
	/// </summary>
	Action<WWW, object[]> OnDownloadFinished = (WWW www, object[] param) => {
		if (String.IsNullOrEmpty(www.error) && ((string)param[0]).StartsWith("friends_avatar")) {
			Debug.Log("Entered Here FRIENDS AVATAR");
			Debug.Log((string)param[0]);
			Debug.Log(www.bytesDownloaded);
			if (param[1] != null) {
				switch ((string)param[0]) {
				case "friends_avatar_0":
					((BlockFriendView)param[1]).SetImage(www.texture);
					break;
				case "friends_avatar_1":
					((GameFriendView)param[1]).SetImage(www.texture);
					break;
				}
			}
		}
	};

	public override event DLogicEvent OnResult;

	// Use this for initialization
	void Start () {
		titleText.text = TextManager.GetString("FRIENDS");
		SetTextLocalization();
	}

	public void Init(params object[] args) {
		args = args[0] as object[];
		collection = (FriendCollection)args[0];
		collection.OnAdded += HandleOnAdded;
		collection.OnRemoved += HandleOnRemoved;
		SetCategory("show_allfriends");
	}

	/// <summary>
	/// The cast depends on IsBlocked, matching the view type CreateItem chose for this friend,
	/// before that view is destroyed.
	/// </summary>
	void HandleOnRemoved(object[] args) {
		if (((Friend)args [0]).IsBlocked) {
			((BlockFriend)args [0]).View.Destroy();
		} else {
			((GameFriend)args [0]).View.Destroy();
		}
	}

	void HandleOnAdded(object[] args) {
		CreateItem((Friend)args [0]);
	}

	public void CreateItem(Friend f) {
		GameObject obj = null;
		string spriteKey = "friends_avatar_";
		if (f.IsBlocked) {
			obj = (GameObject)Instantiate(Resources.Load("BlockFriendItem"));
			// Passing false keeps the prefab's local layout under content instead of keeping its
			// world position.
			obj.transform.SetParent(content.transform, false);
			obj.GetComponent<BlockFriendView>().Init(this, f);
			spriteKey = "friends_avatar_0";
			if (!String.IsNullOrEmpty(f.AvatarUrl)) {
				downl.download(f.AvatarUrl, OnDownloadFinished, new object[]{spriteKey, obj.GetComponent<BlockFriendView>()});
			}
		} else {
			obj = (GameObject)Instantiate(Resources.Load("GameFriendItem"));
			obj.transform.SetParent(content.transform, false);
			obj.GetComponent<GameFriendView>().Init(this, f);
			spriteKey = "friends_avatar_1";
			if (!String.IsNullOrEmpty(f.AvatarUrl)) {
				downl.download(f.AvatarUrl, OnDownloadFinished, new object[]{spriteKey, obj.GetComponent<GameFriendView>()});
			}
		}
	}

	public void OnItemClickBtn (IFriend im) {
		OnResult(this, new LogicEventArgs("EventOnItemFriendClick", im));
	}

	public void SetActiveLoader(params object[] args) {
		args = (object[])args[0];
		if ((bool)args[0]) {
			loaderSuits.InitScaleShow();
		} else {
			loaderSuits.InitScaleHide();
		}
	}

	public void OnBtnClick(string nameBtn) {
		Debug.Log(nameBtn);
		SetCategory(nameBtn);
		OnResult(this, new LogicEventArgs("EventOnBtnClicked", nameBtn));
	}

	/// <summary>
	/// Sprite 1 and color 1 mark the selected tab and entry 0 marks the other tab. A name that
	/// matches neither case leaves the tabs unchanged.
	/// </summary>
	void SetCategory(string name) {
		switch (name) {
		case "show_allfriends":
			categorySelectorImgages[0].sprite = categorySelectorSprites[1];
			categorySelectorImgages[1].sprite = categorySelectorSprites[0];
			categoryText[0].color = categoryColorText[1];
			categoryText[1].color = categoryColorText[0];
			break;
		case "show_blockfriends":
			categorySelectorImgages[0].sprite = categorySelectorSprites[0];
			categorySelectorImgages[1].sprite = categorySelectorSprites[1];
			categoryText[0].color = categoryColorText[0];
			categoryText[1].color = categoryColorText[1];
			break;
		}
	}

	void SetTextLocalization() {
		foreach(Text component in textToLocalization) {
			if (component != null) {
				// Each Text object's name is its localization key, and null entries are skipped.
				string name = component.name;
				component.text = TextManager.GetString(name);
			}
		}
	}

	public void SetActiveRefreshBtn(params object[] args) {
		args = (object[])args[0];
		Debug.Log(" ++++++ " + (bool)args[0]);
		// The flag goes through DurakButtonClickEffectView, so the button dims as well as being
		// disabled.
		refreshBtn.GetComponent<DurakButtonClickEffectView>().SetInteractable((bool)args[0]);
	}

	public void SetActiveImportBtn(params object[] args) {
		args = (object[])args[0];
		Debug.Log(" ++++++ " + (bool)args[0]);
		importBtn.GetComponent<DurakButtonClickEffectView>().SetInteractable((bool)args[0]);
	}
}
