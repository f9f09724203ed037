/*
 * Wraps Facebook SDK calls behind the FbAuthStateChanged event, which reports outcomes as
 * '|'-separated strings whose first field names the operation. Share, ShareMedalsReward,
 * ImportFriends and GetFriends pass a follow-up method to FB.Init when the SDK is not initialized,
 * or call it directly otherwise. openDialogForlogin always initializes and continues in SetInit.
 * Login, profile, friend and share results all come back through SDK callbacks that build the
 * event string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FbApi : MonoBehaviour {
	public delegate void FbAuthEventHandler (object sender, string e);
	public event FbAuthEventHandler FbAuthStateChanged;

	/// <summary>
	/// Index into the three reward pictures in FeedMedalsReward. ShareMedalsReward sets it before
	/// init so that the deferred feed call still sees it, and valid values are 0 to 2.
	/// </summary>
	private int medalsRewardPicture;
	void Start () {
	}
	
	void Update () {
	}

	public void openDialogForlogin()
	{
		FB.Init (SetInit, OnHideUnity);
	}

	/// <summary>
	/// Acts only when a session exists: it logs out and raises "logout|ok". Otherwise nothing is
	/// raised.
	/// </summary>
	public void loginOnFb()
	{
		if (FB.IsLoggedIn)
		{
			Debug.Log("IS LOGGED IN");
			FB.Logout();
			String name = "logout" + '|' + "ok";
			FbAuthStateChanged(this, name);
		}
	}

	void Feed()
	{
		string description = TextManager.GetString("Lock, stock and two smoking aces! Let's play!");
		FB.Feed(
			link: "https://share.example/app",
			linkName: description,
			picture: "https://images.example/share.jpg",
			callback: ShareCallback
			);
	}

	void FeedMedalsReward()
	{
		Debug.Log(medalsRewardPicture);
		string[] fbPictures = {"https://images.example/reward1.jpg", "https://images.example/reward2.jpg", "https://images.example/reward3.jpg"};
		// For example, mRewardDay 1 picks the second URL, and any value outside 0 to 2 throws an
		// index exception.
		string picture = fbPictures[medalsRewardPicture];
		string description = TextManager.GetString("I am the winner of the tournament in Durak online! Are you brave enough to challenge me?");
		FB.Feed(
			link: "https://share.example/app",
			linkName: description,
			picture: picture,
			callback: ShareCallback
			);
	}

	public void Share()
	{
		if (!FB.IsInitialized)
		{
			FB.Init (SetShare, OnHideUnity);
		} else
		{
			Feed();
		}
	}

	public void ShareMedalsReward(int mRewardDay)
	{
		medalsRewardPicture = mRewardDay;
		if (!FB.IsInitialized)
		{
			FB.Init (SetShareMedalsReward, OnHideUnity);
		} else
		{
			FeedMedalsReward();
		}
	}
	
	/// <summary>
	/// Runs when the init started by openDialogForlogin completes. It raises "auth|ok" at once if a
	/// session already exists; otherwise LoginCallback raises the result later.
	/// </summary>
	void SetInit()
	{
		if (FB.IsLoggedIn)
		{
			Debug.Log("IS LOGGED IN");
			string name = "auth" + '|' + "ok";
			FbAuthStateChanged(this, name);
		} else {
			FB.Login("email,publish_actions,user_friends", LoginCallback);
		}
	}

	void SetShare()
	{
		if (FB.IsLoggedIn)
		{
			Feed();
		} else {
			FB.Login("email,publish_actions,user_friends", LoginCallback);
		}
	}

	/// <summary>
	/// Unlike SetShare, this does not prompt for login, so with no session nothing is posted or
	/// raised.
	/// </summary>
	void SetShareMedalsReward()
	{
		if (FB.IsLoggedIn)
		{
			FeedMedalsReward();
		}
	}

	void OnHideUnity(bool isGameShown)
	{
		Debug.Log("ON HIDE UNITY");
	}

	void LoginCallback(FBResult result)
	{
		FbDebug.Log ("LOGIN CALLBACK");
		Debug.Log ("LOGIN CALLBACK");
		if (FB.IsLoggedIn)
		{
			Debug.Log("Loggin OK");
			string name = "auth" + '|' + "ok";
			FbAuthStateChanged(this, name);
		} else
		
		{
			Debug.Log("Loggin FAIL");
			string name = "auth" + '|' + "fail";
			FbAuthStateChanged(this, name);
		}
	}

	/// <summary>
	/// A null Error counts as success, and either way exactly one "share|ok" or "share|fail"
	/// message is raised.
	/// </summary>
	void ShareCallback(FBResult result)
	{
		Debug.Log (result.Text);
		Debug.Log (result.Error);
		String name = "share" + '|' + "fail";
		if (result.Error == null) { 
			name = "share" + '|' + "ok";
		} 
		FbAuthStateChanged(this, name);
	}

	public void GetUserData()
	{
		FB.API ("/me?fields=id,first_name,last_name,picture.type(large)", HttpMethod.GET, GetUserDataCallback);
	}

	/// <summary>
	/// Fields are appended in the order id, first name, last name, picture URL, and missing ones
	/// are skipped. For example, id 7, Ann, Lee gives "get_user_data|ok|7|Ann|Lee|url". A skipped
	/// field shifts the later ones left, and readers index by position.
	/// </summary>
	void GetUserDataCallback(FBResult result)
	{
		Debug.Log (result);
		string name = String.Empty;
		if(result.Error != null)
		{
			Debug.LogError(result.Error);
			name = "get_user_data" + '|' + "error";
			FbAuthStateChanged(this, name);
		} else {
			name = "get_user_data" + '|' + "ok";
			Dictionary<string, object>  profile = Facebook.MiniJSON.Json.Deserialize(result.Text) as Dictionary<string, object>;
			object firstName;
			object id;
			if (profile.TryGetValue ("id", out id)) {
				name = name + '|' + (string)id;
			}
			if (profile.TryGetValue ("first_name", out firstName)) {
				name = name + '|' + (string)firstName;
			}
			if (profile.TryGetValue ("last_name", out firstName)) {
				name = name + '|' + (string)firstName;
			}
			if (profile.ContainsKey ("picture"))
			{
				// The picture value is a nested object whose data entry holds the url.
				Dictionary<string, object> dict = (Dictionary<string, object>)profile["picture"];
				Dictionary<string, object> Data = (Dictionary<string, object>)dict["data"];
				name = name + '|' + (string)Data["url"];
			}
			FbAuthStateChanged(this, name);
		}
	}

	public void ImportFriends(){
		if (!FB.IsInitialized)
		{
			FB.Init (ImportRequest, OnHideUnity);
		} else
		{
			ImportRequest();
		}
	}

	void ImportRequest()
	{
		// With no session, the request is skipped and no import event is raised.
		if (FB.IsLoggedIn)
		{
			FB.API ("/me?fields=id,first_name,picture.type(large),friends.limit(100).fields(id)", HttpMethod.GET, APICallback);
		}
	}
	
	void APICallback(FBResult result)
	{
		Debug.Log ("APICallback " + result.Error);
		Debug.Log ("result ->> " + result.Text);
		// Ids are appended one after another, separated by ','. For example, ids "1" and "2" give
		// "import|1,2".
		String name = "import" + '|';
		// Each friend entry is cast to a dictionary, and only its id string is kept.
		List<object> friends = Util.DeserializeJSONFriends (result.Text);
		for (int i = 0; i < friends.Count; i++) {
			Dictionary<string, object> dict = (Dictionary<string, object>) friends [i];
			Dictionary<string, string> res = new Dictionary<string, string>();
			res["id"] = (string)dict["id"];
			Debug.Log(res["id"]);
			name = name + (i > 0 ? "," : "") + res["id"];
		} 
		FbAuthStateChanged(this, name);
	}

	public void GetFriends(){
		if (!FB.IsInitialized)
		{
			FB.Init (GetFriendsRequest, OnHideUnity);
		} else
		{
			GetFriendsRequest();
		}
	}

	void GetFriendsRequest()
	{
		if (FB.IsLoggedIn)
		{
			FB.AppRequest(
				message: "Hi!",
				filters: null,
				excludeIds: null,
				maxRecipients: null,
				data: "123",
				title: "Title",
				callback: appRequestCallback
				);
		}
	}
	
	void appRequestCallback(FBResult result)
	{
		Debug.Log (" ^^^ ");
		Debug.Log ("appRequestCallback " + result.Error);
		Debug.Log ("result ->> " + result.Text);
		// The result is only logged, so "request|ok" is raised even when Error is set.
		FbAuthStateChanged (this, "request|ok");
	}
}
