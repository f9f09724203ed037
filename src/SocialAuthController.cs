/*
 * Connects the game's logic layer to VK, Facebook, Google Play Games and Game Center. Public
 * methods start logins, shares, group joins and friend lookups, and their outcomes go back through
 * the single OnResult event as a LogicEventArgs whose first argument names the event, such as
 * "EventAuthed" or "EventShareFAILED". VK work is sent as VKRequest objects. When a callback sees
 * error code "5", it adds a one-shot LoggedIn handler, calls Login, and repeats the work once
 * login ends. Facebook outcomes arrive as pipe-separated strings on FbAuthStateChanged and are
 * dispatched by their first field. Whenever a profile picture URL is known, downl fetches it and
 * OnDownloadFinished turns it into the cached avatar sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

using com.calroRix.VkUnityPlugin;
using GooglePlayGames;
using Facebook.MiniJSON;
using ru.evrevex.logic;

public class SocialAuthController : GameComponentBase, IGameComponent
{

    #region Members

	/// <summary>
	/// Can be set in the Inspector; when left null, Start fills it from VkApi.VkApiInstance.
	/// </summary>
	public VkApi vkapi;    
    /// <summary>
    /// When null, Start looks up a scene object named "FbApi" and takes its FbApi component, so
    /// that object must exist before Start runs.
    /// </summary>
    public FbApi fbapi;
    /// <summary>
    /// Falls back to a Downloader on the same GameObject. Every avatar download path in this class
    /// uses it.
    /// </summary>
    public Downloader downl;

    /// <summary>
    /// Text from VK and Facebook user-data responses is appended here and never cleared within this
    /// class.
    /// </summary>
    private string friendsName = string.Empty;

    /// <summary>
    /// Holds the last VK request path built by ShareVK, ShareVKMedalsReward or JoinVkGroup. After
    /// an error code "5", OnVkShareLogin and OnVkJoinLogin resend exactly this path.
    /// </summary>
    private string urlSave = string.Empty;

    /// <summary>
    /// Passed to downl.download with the extra parameter "avatar". It acts only when the download
    /// has no error and param[0] equals "avatar". It stores the texture size in PlayerPrefs, builds
    /// StaticHelpers.MyAvatar as a sprite covering the whole texture with a centred pivot, and
    /// saves the texture under "myava". Example: a 200×200 picture gives Rect(0, 0, 200, 200) and
    /// stores avatar_width = avatar_height = 200.
    /// </summary>
    Action<WWW, object[]> OnDownloadFinished = (www, param) =>
        {
            if (string.IsNullOrEmpty(www.error) && param[0].Equals("avatar"))
            {
                Debug.Log("Entered Here");
                
                if (null != www.texture)
                {
                    Debug.Log(www.texture.width + " " + www.texture.height);
                    PlayerPrefs.SetInt("avatar_width", www.texture.width);
                    PlayerPrefs.SetInt("avatar_height", www.texture.height);
                    // Writes the two values to storage now instead of leaving them until the
                    // application quits.
                    PlayerPrefs.Save();
                    
                    StaticHelpers.MyAvatar = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                    StaticHelpers.SaveTextureToFile(www.texture, "myava");
                }
            }
        };

    #endregion

	#region Methods

	
	/// <summary>
	/// Every result of this class leaves through this event. It is invoked without a null check, so
	/// a handler must be subscribed before any operation reports back.
	/// </summary>
	public override event ru.evrevex.logic.DLogicEvent OnResult;

    /// <summary>
    /// Fills missing references, then adds OnLoggedOut and HandleFbAuthStateChanged. These two
    /// subscriptions stay for the component's lifetime, unlike the one-shot LoggedIn handlers added
    /// elsewhere.
    /// </summary>
    void Start()
    {
        
        if (fbapi == null)
        {
            fbapi = GameObject.Find("FbApi").GetComponent<FbApi>();
        }

        if (vkapi == null)
        {
            vkapi = VkApi.VkApiInstance;
        }
        vkapi.LoggedOut += new Action(OnLoggedOut);

        fbapi.FbAuthStateChanged += new FbApi.FbAuthEventHandler(HandleFbAuthStateChanged);
        if (null == downl)
        {
            downl = GetComponent<Downloader>();
        }
    }
    

    /// <summary>
    /// Callback for the users.get request from VkGetUserData. On error code "5" it adds
    /// OnAuthStateChanged again and logs in, which on success calls VkGetUserData once more. Any
    /// other error reports "EventGetDataFAILED". In both cases GlobalErrorHandler is notified.
    /// </summary>
    void HandleVkResponseRecieved(VKRequest arg1)
    {
        if (null != arg1.error)
        {
            Debug.LogError("VK >> GET USER DATA FAILED");
            if (arg1.error.error_code == "5")
            {
                vkapi.LoggedIn += new Action(OnAuthStateChanged);
                vkapi.Login();
            }
            else
            {
                OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventGetDataFAILED"));
            }
            FindObjectOfType<GlobalErrorHandler>().Notification.Notify(arg1);
         
        }

        else
        {
            Debug.Log(" -- > " + arg1.response);
            // The JSON's "response" key holds a list of user objects, and only the first entry is
            // read, so an empty list throws at friends[0].
            var load = Json.Deserialize(arg1.response) as Dictionary<string, object>;
            friendsName += load["response"];
            List<object> friends = (List<object>)load["response"];
            friendsName += friends[0];
            // получаем данные из ответа
            Dictionary<string, object> user = new Dictionary<string, object>();
            user = friends[0] as Dictionary<string, object>;
            string url = string.Empty;
            string urlOrig = string.Empty;
            // photo_200 is optional. When it is absent, both URLs stay empty, no download starts,
            // and an empty urlOrig goes into the result.
            if (user.ContainsKey("photo_200"))
            {
                urlOrig = user["photo_200"].ToString();
                // Backslashes are removed only for the download, so "a\/b.jpg" becomes "a/b.jpg".
                // urlOrig keeps the raw value for the event.
                url = user["photo_200"].ToString().Replace("\\", string.Empty);
            }
            Debug.LogError("VK >> id = " + user["id"].ToString() + " first name = " + user["first_name"].ToString() + " last name = " + user["last_name"].ToString()+" avatar url = "+url);
            
            if (!string.IsNullOrEmpty(url))
            {
                downl.download(url, OnDownloadFinished, "avatar");
            }

            // Arguments are the user id, "first last", AuthType.VK and the raw photo URL. The
            // Facebook and Google Play paths report the same shape.
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventAuthed", user["id"].ToString(), user["first_name"].ToString() + " " + user["last_name"].ToString(), AuthType.VK, urlOrig));
        }
    }


    /// <summary>
    /// Messages look like "auth|ok" or "get_user_data|ok|id|first|last|pictureUrl". The first field
    /// selects the case and the second is "ok" on success. A first field that matches no case is
    /// ignored.
    /// </summary>
    void HandleFbAuthStateChanged(object sender, string e)
    {
        string[] messages = e.Split('|');
        switch (messages[0])
        {
            case "auth":
                if (messages[1] == "ok")
                {
                    Debug.LogError("FB AUTH OK");
                    // A successful login at once asks for user data, which comes back later as a
                    // separate "get_user_data" message.
                    fbapi.GetUserData();
                }
                else
                {
                    Debug.LogError("FB AUTH FAILED");
                    OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventAuthedFAILED"));
                }
                break;

            case "get_user_data":
                if (messages[1] == "ok")
                {
                    Debug.LogError("FB >> id = " + messages[2] + " first name = " + messages[3] + " last name = " + messages[4]);
                    #region
                    friendsName += "FB >> id = " + messages[2] + " first name = " + messages[3] + " last name = " + messages[4];
                    // Stores id|first|last|pictureUrl under "fb_user_info".
                    PlayerPrefs.SetString("fb_user_info", messages[2] + "|" + messages[3] + "|" + messages[4] + "|" + messages[5]);
                    PlayerPrefs.Save();

                    
                    // Backslashes are stripped for the download only. The result event receives
                    // messages[5] unchanged.
                    string url = messages[5].ToString().Replace("\\", string.Empty); ;
                    if (!string.IsNullOrEmpty(url))
                    {
                        downl.download(url, OnDownloadFinished, "avatar");
                    }
                    #endregion
                    OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventAuthed", messages[2], messages[3] + " " + messages[4],  AuthType.FB, messages[5]));
                }
                else
                {
                    Debug.LogError("FB GET USER DATA FAILED");
                    OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventGetDataFAILED"));
                }
                break;
            case "share":
                if (messages[1] == "ok")
                {
                    MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("Social").SetEventAction("Share").SetEventLabel("Facebook"));
                    Debug.LogError("FB SHARE OK");
                    OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventSharedOK"));
                }
                else
                {
                    Debug.LogError("FB SHARE FAILED");
                    OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventShareFAILED"));
                }
                break;
            case "import":
                // messages[1] is split on commas, one list entry per piece, so "import|a,b,c"
                // yields ["a", "b", "c"] and "import|" yields a single empty string. There is no
                // "ok" check, and the event always reports true.
                List<object> serializedRet = new List<object>();
                for (int i = 0; i < messages[1].Split(',').Length; i++)
                {
                    serializedRet.Add(messages[1].Split(',')[i]);
                }
                OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventImportFriends", true, serializedRet));
                break;
            // The logout and request cases report only success. Any other second field produces no
            // event.
            case "logout":
                if (messages[1] == "ok")
                {
                    OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventLogoutOK"));
                }
                break;
            case "request":
                if (messages[1] == "ok")
                {
                    OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventRequestOK"));
                }
                break;
        }
    }

    /// <summary>
    /// One-shot handler: it removes itself first so a later login does not run it again. On
    /// success, VkGetUserData carries the flow on to "EventAuthed".
    /// </summary>
    void OnAuthStateChanged()
    {
        vkapi.LoggedIn -= OnAuthStateChanged;
        if (vkapi.IsUserLoggedIn)
        {
            Debug.Log("VK AUTH OK");
            VkGetUserData();
        }
        else
        {
            Debug.Log("VK AUTH FAILED");
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventAuthedFAILED"));
        }
    }

    /// <summary>
    /// Runs on every LoggedOut event, but reports "EventLogoutOK" only when the API confirms no
    /// user is logged in.
    /// </summary>
    void OnLoggedOut()
    {
        if (!vkapi.IsUserLoggedIn)
        {
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventLogoutOK"));
        }
    }
        
    /// <summary>
    /// Asks users.get for the current token's user with the photo_200 field, and
    /// HandleVkResponseRecieved handles the reply. VkApi.CurrentToken must already hold a user_id.
    /// </summary>
    void VkGetUserData()
    {
        VKRequest friendsRequest = new VKRequest()
        {
            url = "users.get?user_id=" + VkApi.CurrentToken.user_id + "&fields=photo_200",
            CallBackFunction = HandleVkResponseRecieved,

        };
        vkapi.Call(friendsRequest);
    }

	void Update ()
	{
	}
	#endregion


    /// <summary>
    /// The outcome arrives later as a "share" message in HandleFbAuthStateChanged.
    /// </summary>
    public void ShareFB()
    {
        fbapi.Share();
    }


   public void ShareFBMedalsReward(params object[] args)
   {
       // Arguments arrive wrapped: args[0] is itself an object[] whose first element is a boxed
       // int, and the (int) unbox needs exactly that type.
       args = args[0] as object[];
       fbapi.ShareMedalsReward((int)args[0]);
    }

    #region ShareVk

    /// <summary>
    /// When logged out, login is started, and the post is sent once login succeeds.
    /// </summary>
    public void ShareVK(params object[] args)
    {
        Debug.Log(" + share vk + " + vkapi.IsUserLoggedIn );
        if (!vkapi.IsUserLoggedIn)
        {
            // Both handlers are added, so one successful login fetches user data, ending in
            // "EventAuthed", and also posts the share.
            vkapi.LoggedIn += new Action(OnAuthStateChanged);
            vkapi.LoggedIn += new Action(OnVkShareVKLogin);
            vkapi.Login();
        }
        else
        {
            // Calls the parameterless overload that builds and sends the post.
            ShareVK();
        }
    }

    /// <summary>
    /// One-shot handler that removes itself. It posts if login succeeded and otherwise reports
    /// "EventShareFAILED".
    /// </summary>
    void OnVkShareVKLogin()
    {
        vkapi.LoggedIn -= OnVkShareVKLogin;
        if (vkapi.IsUserLoggedIn)
        {
            ShareVK();
        }
        else
        {
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventShareFAILED"));
        }
    }

    /// <summary>
    /// Builds a wall.post on the current user's wall with a fixed message, one photo attachment and
    /// one link attachment. The same path is saved in urlSave so the re-login path can resend it.
    /// </summary>
    void ShareVK()
    {
        Debug.Log("SHARE VK");

        string message = "Го играть в Дурачка, я создам!";
        string attachments = "http://players-club.example";
        urlSave = "wall.post?owner_id=" + VkApi.CurrentToken.user_id + "&message=" + message + "&attachments=photo-109948557_394238798," + attachments + "";
        VKRequest request = new VKRequest()
        {
            url = "wall.post?owner_id=" + VkApi.CurrentToken.user_id + "&message="+message+"&attachments=photo-109948557_394238798," + attachments + "",
            CallBackFunction = HandleVkShareRecieved,
        };
        vkapi.Call(request);
    }

    public void ShareVKMedalsReward(params object[] args)
    {
        // After unwrapping, the first element picks one of three photo attachments, so valid
        // values are 0 to 2, and 1 selects the second. The method does not check login; an error
        // code "5" in the reply triggers login and a resend of urlSave.
        args = args[0] as object[];
        string[] images = new string[]
        {
            "photo-109948557_403090181",
            "photo-109948557_403090195",
            "photo-109948557_403090190"
        };
        string message = "Я стал победителем турнира в игре Дурак онлайн! Кто осмелится бросить мне вызов?";
        string attachments = "http://players-club.example";
        urlSave = "wall.post?owner_id=" + VkApi.CurrentToken.user_id + "&message=" + message + "&attachments=" + images[(int)args[0]] + "," + attachments + "";
        VKRequest request = new VKRequest()
        {
            url = "wall.post?owner_id=" + VkApi.CurrentToken.user_id + "&message=" + message + "&attachments="+images[(int)args[0]]+"," + attachments + "",
            CallBackFunction = HandleVkShareRecieved,
        };
        vkapi.Call(request);
    }

    public void JoinVkGroup(params object[] args)
    {
        args = args[0] as object[];
        string groupId = string.Empty;
        // Index 0 or 1 picks a group id. Any other value leaves groupId empty, and the request is
        // still sent.
        switch ((int)args[0])
        {
            case 0:
                groupId = "109948557";
                break;
            case 1:
                groupId = "78616012";
                break;
        }
        urlSave = "groups.join?group_id=" + groupId + "";
        VKRequest request = new VKRequest()
        {
            url = "groups.join?group_id=" + groupId + "",
            CallBackFunction = HandleVkJoinGroup,
        };
        vkapi.Call(request);
    }



    /// <summary>
    /// One-shot handler that resends the saved join path after login. If login failed, it reports
    /// "EventJoinVkGroup" with false.
    /// </summary>
    void OnVkJoinLogin()
    {
        Debug.Log("+++ OnVkJoinLogin");
        vkapi.LoggedIn -= OnVkJoinLogin;
        if (vkapi.IsUserLoggedIn)
        {
            VKRequest request = new VKRequest()
            {
                url = urlSave,
                CallBackFunction = HandleVkJoinGroup,
            };
            vkapi.Call(request);
        }
        else
        {
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventJoinVkGroup", false));
        }
    }

    /// <summary>
    /// Error code "5" starts login and a retry through OnVkJoinLogin. Other errors report false,
    /// and success reports true.
    /// </summary>
    void HandleVkJoinGroup(VKRequest arg1)
    {
        if (null != arg1.error)
        {
            if (arg1.error.error_code == "5")
            {
                vkapi.LoggedIn += OnVkJoinLogin;
                vkapi.Login();
            }
            else {
                OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventJoinVkGroup", false));
            }
            FindObjectOfType<GlobalErrorHandler>().Notification.Notify(arg1);
        }
        else
        {
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventJoinVkGroup", true));
        }
    }


    /// <summary>
    /// One-shot handler that resends urlSave, the last share path, after login. If login failed, it
    /// reports "EventShareFAILED".
    /// </summary>
    void OnVkShareLogin()
    {
        Debug.Log("+++ OnVkShareLogin");
        vkapi.LoggedIn -= OnVkShareLogin;
        if (vkapi.IsUserLoggedIn)
        {
            VKRequest request = new VKRequest()
            {
                url = urlSave,
                CallBackFunction = HandleVkShareRecieved,

            };
            vkapi.Call(request);
        }
        else
        {
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventShareFAILED"));
        }
    }
    //-- Vk Share 
    void HandleVkShareRecieved(VKRequest arg1)
    {
        // Shared by ShareVK and ShareVKMedalsReward. On success it logs a Social/Share/VK event
        // before reporting "EventSharedOK".
        if (null != arg1.error)
        {
            if (arg1.error.error_code == "5")
            {
                vkapi.LoggedIn += new Action(OnVkShareLogin);
                vkapi.Login();
            }
            else {
                OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventShareFAILED"));
            }
            FindObjectOfType<GlobalErrorHandler>().Notification.Notify(arg1);
        }
        else
        {
            MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("Social").SetEventAction("Share").SetEventLabel("VK"));
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventSharedOK"));
        }
    }

    #endregion

    #region AUTHENTICATION

    /// <summary>
    /// Acts as a toggle. When logged out it logs in through OnAuthStateChanged; when logged in it
    /// calls Logout, whose LoggedOut event reaches OnLoggedOut. The three Debug lines only log
    /// token state.
    /// </summary>
    public void AuthenticateVK(params object[] args)
    {
        Debug.Log("isUserLoggedIn: " + vkapi.IsUserLoggedIn);
        Debug.Log("isValidToken: " + VKToken.IsValidToken(VkApi.CurrentToken));
        Debug.Log("TokenValidFor: " + VKToken.TokenValidFor());

        if (!vkapi.IsUserLoggedIn)
        {
            vkapi.LoggedIn += new Action(OnAuthStateChanged);
            vkapi.Login();
        }
        else
        {
            vkapi.Logout();
        }
    }

    // -------------------------------------------------------------------------FB

    public void AuthenticateFB(params object[] args)
    {
        
        Debug.Log("FB.IsLoggedIn " + FB.IsLoggedIn);
        // Both branches hand off to fbapi, and the outcome returns as an "auth|..." message.
        // Unlike the VK and Google Play toggles, an existing login here does not lead to a logout.
        if (!FB.IsLoggedIn)
        {
           fbapi.openDialogForlogin();
        }
        else
        {
           fbapi.loginOnFb();
           
        }
    }

    /// <summary>
    /// Acts as a toggle. Signing out reports "EventLogoutOK" at once, while sign-in reports from
    /// the InitSocial callback.
    /// </summary>
    public void AuthenticateGPlus(params object[] args)
    {
        Debug.Log("GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated(): " + GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated());
        if (!GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
        {
            InitSocial();
        }
        else
        {
            GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventLogoutOK"));
        }
    }

    public void AuthenticateGameCenter(params object[] args)
    {
        // A missing key reads as 0. Only a stored 4 reports "EventLogoutOK", without contacting
        // Game Center; any other value starts InitGC.
        int authType = PlayerPrefs.GetInt("authtype", 0);
        if (authType == 4)
        {
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventLogoutOK"));
        }
        else
        {
            InitGC();
        }
    }

    /// <summary>
    /// Reports from the Authenticate callback rather than on return. On success it starts the
    /// avatar download when a URL exists, and it passes GetUserImageUrl's value into "EventAuthed"
    /// even when that value is empty.
    /// </summary>
    void InitSocial()
    {
        GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool successAuthenticate) =>
        {
            Debug.Log("G+ successAuthenticate: " + successAuthenticate);
            if (successAuthenticate)
            {
                string userName = GooglePlayGames.PlayGamesPlatform.Instance.localUser.userName;
                string userId =  GooglePlayGames.PlayGamesPlatform.Instance.localUser.id;

                string url =  GooglePlayGames.PlayGamesPlatform.Instance.GetUserImageUrl();
                if (!string.IsNullOrEmpty(url))
                {
                    downl.download(url, OnDownloadFinished, "avatar");
                }
                OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventAuthed", userId, userName, AuthType.GPGS, GooglePlayGames.PlayGamesPlatform.Instance.GetUserImageUrl()));
            }
            else
            {
                OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventAuthedFAILED"));
            }
        });
    }

    /// <summary>
    /// Coroutine that must be started with StartCoroutine. It polls every 0.2 s for up to 10 s,
    /// about 50 attempts, until localUser.image is set. It then saves the URL under
    /// "useravatarurl", downloads it, and stops.
    /// </summary>
    IEnumerator KeepCheckingAvatar()
    {
        float secondsOfTrying = 10f;
        float secondsPerAttempt = 0.2f;

        while (secondsOfTrying > 0)
        {
            if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.image != null)
            {
                string url = GooglePlayGames.PlayGamesPlatform.Instance.GetUserImageUrl();

                PlayerPrefs.SetString("useravatarurl", url);
                Debug.LogError(url);
                if (!string.IsNullOrEmpty(url))
                {
                    downl.download(url, OnDownloadFinished, "avatar");
                }

                break;
            }

            secondsOfTrying -= secondsPerAttempt;
            yield return new WaitForSeconds(secondsPerAttempt);
        }
    }

    /// <summary>
    /// Uses Unity's Social API and reads the image texture directly instead of downloading it. It
    /// builds the same sprite and "myava" file as OnDownloadFinished but stores no size in
    /// PlayerPrefs. "EventAuthed" carries no URL here.
    /// </summary>
    void InitGC()
    {
        Social.Active.localUser.Authenticate((bool successAuthenticate) =>
        {
            Debug.Log("GC successAuthenticate: " + successAuthenticate);
            if (successAuthenticate)
            {
                string userName = Social.localUser.userName;
                string userId = Social.localUser.id;
                Texture2D userImage = Social.localUser.image;

                if (null != userImage)
                {
                    StaticHelpers.MyAvatar = Sprite.Create(userImage, new Rect(0, 0, userImage.width, userImage.height), new Vector2(0.5f, 0.5f));
                    StaticHelpers.SaveTextureToFile(userImage, "myava");
                }
                OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventAuthed", userId, userName, AuthType.GC));
            }
            else
            {
                OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventAuthedFAILED"));
            }
        });
    }

    #endregion

    #region FRIENDS

    /// <summary>
    /// Calls friends.getAppUsers for the current user, and HandleVkImportFriends handles the reply.
    /// </summary>
    public void ImportVKFriends(params object[] args)
    {
        Debug.Log("+++ ImportVKFriends");
        VKRequest friendsRequest = new VKRequest()
        {
            url = "friends.getAppUsers?user_id=" + VkApi.CurrentToken.user_id + "&fields=photo_200",
            CallBackFunction = HandleVkImportFriends,
            
        };
        vkapi.Call(friendsRequest);
    }

    /// <summary>
    /// Calls friends.get ordered by hints with nickname and photo_50, and HandleVkGetFriends
    /// handles the reply.
    /// </summary>
    public void GetVKFriends(params object[] args)
    {
        VKRequest friendsRequest = new VKRequest()
        {
            url = "friends.get?user_id=" + VkApi.CurrentToken.user_id + "&order=hints&fields=nickname,photo_50",
            CallBackFunction = HandleVkGetFriends,

        };
        vkapi.Call(friendsRequest);
    }

    public void  InviteVKFriend(params object[] args)
    {
        // After unwrapping, the first element is the target user id, put into the path as it is.
        // HandleVkInviteFriend only logs the reply, so no OnResult event follows.
        args = args[0] as object[];

        VKRequest friendsRequest = new VKRequest()
        {
            url ="apps.sendRequest?user_id=" + args[0] + "&text=Дурак дурака видит издалека. Я тебя заметил, так что заходи!&type=request",
            CallBackFunction = HandleVkInviteFriend,

        };
        vkapi.Call(friendsRequest);
    }

    

    /// <summary>
    /// One-shot handler that reruns ImportVKFriends after login, or reports "EventImportFriends"
    /// with false.
    /// </summary>
    void OnVkImportFriendsLogin()
    {
        Debug.Log("+++ OnVkImportFriendsLogin");
        vkapi.LoggedIn -= OnVkImportFriendsLogin;
        if (vkapi.IsUserLoggedIn)
        {
            ImportVKFriends();
        }
        else
        {
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventImportFriends", false));
        }
    }

    /// <summary>
    /// Errors are reported to GlobalErrorHandler first, then code "5" retries through login while
    /// other codes report false. On success, "response" is cast straight to a list and passed on as
    /// the friend list.
    /// </summary>
    void HandleVkImportFriends(VKRequest arg1)
    {
        if (null != arg1.error)
        {
            Debug.Log("+++ HandleVkImportFriends " + arg1.error.error_code);
            FindObjectOfType<GlobalErrorHandler>().Notification.Notify(arg1);

            if (arg1.error.error_code == "5")
            {
                vkapi.LoggedIn += new Action(OnVkImportFriendsLogin);
                vkapi.Login();
            }
            else
            {
                OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventImportFriends", false));
            }
        }
        
        else
        {
            var ret = Json.Deserialize(arg1.response) as Dictionary<string, object>;
            Debug.Log(ret["response"]);
            List<object> friends = (List<object>)ret["response"];
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventImportFriends", true, friends));
        }
    }

    /// <summary>
    /// One-shot handler that reruns GetVKFriends after login. If login failed, it reports
    /// "EventImportFriends" with false.
    /// </summary>
    void OnVkGetFriendsLogin()
    {
        Debug.Log("+++ OnVkGetFriendsLogin");
        vkapi.LoggedIn -= OnVkGetFriendsLogin;
        if (vkapi.IsUserLoggedIn)
        {
            GetVKFriends();
        }
        else
        {
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventImportFriends", false));
        }
    }

    void HandleVkGetFriends(VKRequest arg1)
    {
        // Any error reports "EventGetVkFriends" with false at once, code "5" included. For code
        // "5", login also starts, so a caller can get false now and true later from the retry.
        if (null != arg1.error)
        {
            FindObjectOfType<GlobalErrorHandler>().Notification.Notify(arg1);

            if (arg1.error.error_code == "5")
            {
                vkapi.LoggedIn += new Action(OnVkGetFriendsLogin);
                vkapi.Login();
            }
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventGetVkFriends", false));
        }
        else
        {
            Dictionary<string, object> load = Json.Deserialize(arg1.response) as Dictionary<string, object>;
            // Here "response" is an object holding an "items" list, unlike friends.getAppUsers,
            // where "response" is the list itself.
            Dictionary<string, object> response = (Dictionary<string, object>)load["response"];
            Debug.Log("Vk Friends count: " + ((List<object>)response["items"]).Count);
            
            OnResult.Invoke(this, new ru.evrevex.logic.LogicEventArgs("EventGetVkFriends", true, (List<object>)response["items"]));
        }
        
    }

    /// <summary>
    /// Only logs the reply, and errors go to GlobalErrorHandler. It raises no OnResult event.
    /// </summary>
    void HandleVkInviteFriend(VKRequest arg1)
    {
        Debug.Log(arg1.response);
        if (null != arg1.error)
        {
            Debug.Log("HandleVkInviteFriend ERROR");
            FindObjectOfType<GlobalErrorHandler>().Notification.Notify(arg1);
        }
        else
        {
            Debug.Log("HandleVkInviteFriend OKKK" + arg1.response);
            var ret = Json.Deserialize(arg1.response) as Dictionary<string, object>;
            Debug.Log( ret["response"] );
        }
    }

    //Facebook
//-- Fb Import
    public void ImportFBFriends(params object[] args)
    {
        // The friend ids come back as an "import|id1,id2" message handled in
        // HandleFbAuthStateChanged.
        fbapi.ImportFriends();
    }

   
    public void GetFBFriends(params object[] args)
    {
        // Passes the call straight to fbapi and does nothing with the result here.
        fbapi.GetFriends();
    }

    #endregion
}
