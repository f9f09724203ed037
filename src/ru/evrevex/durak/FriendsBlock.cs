/*
 * Runs the friends screen. It connects to the game server and loads the friend list. It lets the
 * user filter, remove or unblock friends, and imports friends from VK or FB, depending on the
 * login type. Replies come back later through End, Response and OnUpdate, so fields carry progress
 * between calls. The usual order is OnEnter, canvas activation, main connect, GetFriends, and then
 * one automatic ImportFriends. A successful import sends the found ids in a feedback request, and
 * its JSON-RPC reply runs GetFriends again.
 */
namespace ru.evrevex.durak
{
    using ru.evrevex.logic;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class FriendsBlock : DurakUnityLogicAdvanced, ILogic, IUnityLogic
    {
        /// <summary>
        /// Seconds accumulated by OnUpdate while refreshDisable is set. Once it passes 5, the
        /// refresh button is enabled again and this goes back to 0.
        /// </summary>
        private float df;
        /// <summary>
        /// Last search text handled by "end_edit". Sending the same text again is ignored, so the
        /// social list is not rebuilt for nothing.
        /// </summary>
        private string inputFieldText = string.Empty;
        /// <summary>
        /// True while the refresh cooldown runs. It is set when a friend list arrives and cleared
        /// by the timer, a manual refresh or a disconnect.
        /// </summary>
        private bool refreshDisable;
        /// <summary>
        /// Lets the automatic import run only after the first friend list received since OnEnter
        /// reset this to false.
        /// </summary>
        private bool importDisable;
        /// <summary>
        /// Current list filter. ShowFriends also passes its integer value into the collection when
        /// new data arrives.
        /// </summary>
        private TypeFriendsShowing typeFriends;
        private FriendCollection friends;
        /// <summary>
        /// Set once an import reports a positive count, so the next ShowFriends skips its own
        /// alert. Connecting and manual refresh clear it again.
        /// </summary>
        private bool afterImport;
        /// <summary>
        /// Ids from the last successful import. They are passed along with every FillCollection
        /// call on the social list.
        /// </summary>
        private List<object> importFriendsId;

        /// <summary>
        /// Social friend entries from the last successful fetch. Each entry is a dictionary with
        /// "first_name" and "last_name", and the search filters this list.
        /// </summary>
        private List<object> getSocialFriends;
        /// <summary>
        /// True after a successful social fetch. While it is set, the import button reopens the
        /// cached list instead of asking again.
        /// </summary>
        private bool getSocialDone;

        /// <summary>
        /// With no arguments this is a fresh entry: it resets every flag and list, creates a new
        /// list controller, disables refresh, import and the loader, then shows the "friends"
        /// canvas. With arguments, args[0] is a bool: true starts ImportFriends, false only enables
        /// the import button again.
        /// </summary>
        public override void OnEnter(params object[] args)
        {
            args = args;
            if (args.Length == 0)
            {
                this.Controller.MainGameMode = MainGameController.GameMode.Friends;
                this.typeFriends = TypeFriendsShowing.ALL_FRIENDS;
                this.friends = new FriendCollection();
                this.refreshDisable = false;
                this.df = 0f;
                this.importDisable = false;
                this.importFriendsId = new List<object>();
                this.getSocialFriends = new List<object>();
                // A new list controller is made on each fresh entry, so social entries from an
                // earlier visit are dropped, together with the getSocialDone reset below.
                this.Controller.friendsController = new GameFriendsListController(this.Controller);
                base.DoGlobalEvent("on_init_game_friends_list", new object[] { this.Controller.friendsController, "social_list" });
                this.getSocialDone = false;
                this.inputFieldText = string.Empty;
                base.DoGlobalEvent("on_set_active_refresh_friends", new object[] { false });
                base.DoGlobalEvent("on_set_active_import_friends", new object[] { false });
                base.DoGlobalEvent("on_set_active_loader", new object[] { false });
                base.DoGlobalEvent("on_init_friends", new object[] { this.friends });
                base.DoGlobalEvent("on_show_canvas", new object[] { "friends" });
            }
            else
            {
                if ((bool)args[0])
                {
                    this.ImportFriends();
                }
                else
                {
                    base.DoGlobalEvent("on_set_active_import_friends", new object[] { true });
                }
            }
        }

        /// <summary>
        /// Runs when the canvas reports it is active. The connect request goes through the shared
        /// socket queue, and its result arrives as "end_server_connect".
        /// </summary>
        private void Start()
        {
            this.SocketMainConnect();
        }

        private void SocketMainConnect()
        {
            base.DoGlobalEvent("on_show_connecting", new object[] { "multiplayer_lobby" });
            this.Controller.socketRequestQueue.Enqueue(new MainConnectRequestCmd(this.Controller));
        }

        /// <summary>
        /// Shows the loader and disables refresh until "end_get_friends" arrives. That reply hides
        /// the loader and starts the 5-second cooldown.
        /// </summary>
        private void GetFriends()
        {
            base.DoGlobalEvent("on_set_active_loader", new object[] { true });
            base.DoGlobalEvent("on_set_active_refresh_friends", new object[] { false });
            this.Controller.socketRequestQueue.Enqueue(new GetFriendsCmd(0));
        }

        /// <summary>
        /// args[0] is the event key. For most keys, args[1] is an object array holding the payload.
        /// </summary>
        public override void End(params object[] args)
        {
            
            switch ((string) args[0])
            {
                case "end_canvas_activated":
                    this.Start();
                    break;

                // Clearing afterImport here makes the first list load show its normal alert.
                case "end_server_connect":
                    Debug.Log(" = 0 = 0 =");
                    base.DoGlobalEvent("on_hide_connecting", new object[] { "multiplayer_lobby" });
                    this.afterImport = false;
                    this.GetFriends();
                    break;

                // A disconnect stops the cooldown and leaves refresh and import disabled until
                // some later event enables them.
                case "end_server_disconnect":
                    this.refreshDisable = false;
                    this.df = 0f;
                    base.DoGlobalEvent("on_set_active_refresh_friends", new object[] { false });
                    base.DoGlobalEvent("on_set_active_import_friends", new object[] { false });
                    break;

                // Payload is [success flag, JSON text]. The import button is enabled and the
                // cooldown started whether or not loading worked. The automatic import follows
                // only the first reply.
                case "end_get_friends":
                    args = (object[]) args[1];
                    base.DoGlobalEvent("on_set_active_loader", new object[] { false });
                    this.df = 0f;
                    this.refreshDisable = true;
                    base.DoGlobalEvent("on_set_active_import_friends", new object[] { true });
                    if ((bool) args[0])
                    {
                        this.ShowFriends((string) args[1]);
                    }
                    else
                    {
                        Debug.LogError("GET MAIL FAILED!");
                    }
                    if (!this.importDisable)
                    {
                        this.importDisable = true;
                        this.ImportFriends();
                    }
                    return;

                case "end_button_clicked":
                    args = (object[]) args[1];
                    switch (((string)args[0]))
                    {
                        // Asks the server to leave the room, hides the friends canvas and social
                        // list, clears both collections and hands control to the "profile" logic.
                        case "escape":
                            base.DoGlobalEvent("on_hide_connecting", new object[] { "multiplayer_lobby" });
                            this.Controller.socketRequestQueue.Enqueue(new ExitRoomRequestCmd());
                            base.DoGlobalEvent("on_hide_canvas", new object[] { "friends" });
                            base.DoGlobalEvent("on_hide_message", new object[] { "social_friends_list" });
                            this.ClearCollection();
                            this.Controller.SetActiveLogic("profile", new object[0]);
                            break;

                        // A manual refresh cancels any running cooldown and clears afterImport, so
                        // the load alert shows again.
                        case "refresh":
                            this.df = 0f;
                            this.refreshDisable = false;
                            this.afterImport = false;
                            this.GetFriends();
                            break;

                        case "import_friends":
                            this.GetSocialFriends();
                            break;

                        // The all-friends view hides blocked entries and shows the rest. Choosing
                        // the view that is already active changes nothing.
                        case "show_allfriends":
                            Debug.Log("all");
                            if (this.typeFriends != TypeFriendsShowing.ALL_FRIENDS)
                            {
                                this.typeFriends = TypeFriendsShowing.ALL_FRIENDS;
                                for (int i = 0; i < this.friends.Count; i++)
                                {
                                    if (((Friend) this.friends[i]).IsBlocked)
                                    {
                                        ((Friend) this.friends[i]).IsShow = false;
                                    }
                                    else
                                    {
                                        ((Friend) this.friends[i]).IsShow = true;
                                    }
                                }
                            }
                            return;

                        // The blocked view is the reverse: only blocked entries get IsShow set to
                        // true.
                        case "show_blockfriends":
                            Debug.Log("block");
                            if (this.typeFriends != TypeFriendsShowing.BLOCKED)
                            {
                                this.typeFriends = TypeFriendsShowing.BLOCKED;
                                for (int j = 0; j < this.friends.Count; j++)
                                {
                                    if (((Friend) this.friends[j]).IsBlocked)
                                    {
                                        ((Friend) this.friends[j]).IsShow = true;
                                    }
                                    else
                                    {
                                        ((Friend) this.friends[j]).IsShow = false;
                                    }
                                }
                            }
                            return;

                        // Closing the social list enables again the import button that
                        // GetSocialFriends turned off.
                        case "social_friends_hide":
                            base.DoGlobalEvent("on_hide_message", new object[] { "social_friends_list" });
                            base.DoGlobalEvent("on_set_active_import_friends", new object[] { true });
                            return;

                        // args[1] is the search text. An entry matches when its first or last name
                        // starts with the text, ignoring case; for example, "iv" matches "Ivan".
                        // An empty text matches every entry and turns the title panel back on.
                        case "end_edit":
                            Debug.Log((string)args[1]);
                            if ((string)args[1] != this.inputFieldText)
                            {
                                this.inputFieldText = (string)args[1];
                                List<object> list = new List<object>();
                                for (int k = 0; k < this.getSocialFriends.Count; k++)
                                {
                                    Dictionary<string, object> dictionary = (Dictionary<string, object>)this.getSocialFriends[k];
                                    if (dictionary["first_name"].ToString().ToLower().StartsWith(((string)args[1]).ToLower()) || dictionary["last_name"].ToString().ToLower().StartsWith(((string)args[1]).ToLower()))
                                    {
                                        Debug.Log(dictionary["first_name"] + " " + dictionary["last_name"]);
                                        list.Add(this.getSocialFriends[k]);
                                    }
                                }
                                // If nothing matches, the controller keeps showing the entries
                                // from the previous search.
                                if (list.Count > 0)
                                {
                                    if (this.Controller.friendsController != null)
                                    {
                                        this.Controller.friendsController.Clear();
                                    }
                                    this.Controller.friendsController.FillCollection(list, this.importFriendsId);
                                    if (((string)args[1]).Length == 0)
                                    {
                                        base.DoGlobalEvent("on_set_active_title_panel", new object[] { "social_list", true });
                                    }
                                    else
                                    {
                                        base.DoGlobalEvent("on_set_active_title_panel", new object[] { "social_list", false });
                                    }
                                }
                            }
                            return;
                    }
                    break;

                // The payload's args[0] is the clicked friend. A blocked friend is unblocked with
                // RemoveBlockFriendCmd, and any other friend is removed with RemoveFriendCmd. The
                // local entry is removed at once, without waiting for the server's reply.
                case "end_on_item_click":
                    args = args[1] as object[];
                    IFriend friend = (IFriend) args[0];
                    if (((Friend) friend).IsBlocked)
                    {
                        this.Controller.socketRequestQueue.Enqueue(new RemoveBlockFriendCmd(friend.Id));
                    }
                    else
                    {
                        this.Controller.socketRequestQueue.Enqueue(new RemoveFriendCmd(friend.Id));
                    }
                    this.friends.Remove(friend);
                    break;

                // Payload is [success flag, list of ids]. The ids are stored even when the list is
                // empty. Only a non-empty list sends the feedback request and shows the loader,
                // which Response hides later.
                case "end_import_friends":
                    args = args[1] as object[];
                    if ((bool) args[0])
                    {
                        this.importFriendsId = (List<object>) args[1];
                        if (((List<object>) args[1]).Count > 0)
                        {
                            this.RequestToFeedback((List<object>) args[1]);
                            base.DoGlobalEvent("on_set_active_loader", new object[] { true });
                        }
                    }
                    break;

                // The reply text is split on '|'. Only code "136" in field 0 is handled, and field
                // 2 being "0" or "2" picks which alert to show. Other values show nothing.
                case "end_friends_cmd_response":
                    Debug.Log(" !!! ");
                    args = args[1] as object[];
                    if ((bool) args[0])
                    {
                        switch (((string) args[1]).Split(new char[] { '|' })[0])
                        {
                            case "136":
                                switch (((string) args[1]).Split(new char[] { '|' })[2])
                                {
                                    case "0":
                                        base.DoGlobalEvent("on_show_message_and_hide", new object[] { "system_alert", TextManager.GetString("system_alert_friends_0") });
                                        break;

                                    case "2":
                                        base.DoGlobalEvent("on_show_message_and_hide", new object[] { "system_alert", TextManager.GetString("system_alert_friends_2") });
                                        break;
                                }
                                break;
                        }
                    }
                    break;

                // Payload is [success flag, list of friend dictionaries]. On success the list is
                // cached for search, filled into the controller and shown. On failure
                // getSocialDone stays false, so the next click asks again.
                case "end_get_vk_friends":
                    args = (object[]) args[1];
                    if ((bool) args[0])
                    {
                        this.getSocialDone = true;
                        this.getSocialFriends = (List<object>) args[1];
                        this.Controller.friendsController.FillCollection((List<object>) args[1], this.importFriendsId);
                        base.DoGlobalEvent("on_set_active_title_panel", new object[] { "social_list", true });
                        this.Controller.friendsController.ShowFriends();
                    }
                    else
                    {
                        Debug.LogError("GET FRIENDS FAILED!");
                        this.getSocialDone = false;
                    }
                    break;
                
                // A completed request enables the import button again.
                case "end_request_ok":
                    base.DoGlobalEvent("on_set_active_import_friends", new object[] { true });
                    break;
            }
        }

        /// <summary>
        /// Starts the import for the current login type; any type other than VK or FB does nothing.
        /// The result arrives as "end_import_friends".
        /// </summary>
        private void ImportFriends()
        {
            switch (this.Controller.AuthType)
            {
                case AuthType.VK:
                    base.DoGlobalEvent("on_import_vk_friends", new object[0]);
                    return;

                case AuthType.FB:
                    base.DoGlobalEvent("on_import_fb_friends", new object[0]);
                    return;
            }
        }

        /// <summary>
        /// Asks for social friends until one fetch has succeeded; after that it only reopens the
        /// cached list. The import button is disabled before each request.
        /// </summary>
        private void GetSocialFriends()
        {
            if (!this.getSocialDone)
            {
                switch (this.Controller.AuthType)
                {
                    case AuthType.VK:
                        base.DoGlobalEvent("on_set_active_import_friends", new object[] { false });
                        base.DoGlobalEvent("on_get_vk_friends", new object[0]);
                        break;

                    case AuthType.FB:
                        base.DoGlobalEvent("on_set_active_import_friends", new object[] { false });
                        base.DoGlobalEvent("on_get_fb_friends", new object[0]);
                        break;
                }
            }
            else
            {
                this.Controller.friendsController.ShowFriends();
            }
        }

        /// <summary>
        /// Parses the reply with LitJson, adds it under the current filter mode and refreshes the
        /// collection. The "friends_3" alert is skipped when this load follows a successful import.
        /// </summary>
        private void ShowFriends(string response)
        {
            LitJson.JsonData js = LitJson.JsonMapper.ToObject(response);
            this.friends.Add(js, (int) this.typeFriends);
            this.friends.RefreshFriends();
            Debug.Log("->> " + this.friends.Count);
            if (!this.afterImport)
            {
                base.DoGlobalEvent("on_show_message_and_hide", new object[] { "system_alert", TextManager.GetString("system_alert_friends_3") });
            }
        }

        /// <summary>
        /// Clears both the social list controller and the local friend collection; runs on escape
        /// and on exit.
        /// </summary>
        private void ClearCollection()
        {
            if (this.Controller.friendsController != null)
            {
                this.Controller.friendsController.Clear();
            }
            Debug.Log(this.Controller.friendsController.friends.Count);
            this.friends.RemoveAll();
        }

        /// <summary>
        /// Leaving the block hides any system alert and empties both friend lists.
        /// </summary>
        public override void OnExit(params object[] args)
        {
            base.DoGlobalEvent("on_hide_message", new object[] { "system_alert" });
            this.ClearCollection();
        }

        /// <summary>
        /// Builds the "import" POST body from the device UUID, the user name, the login type as an
        /// integer and every id turned into a string. The reply comes back through Response as
        /// JSON-RPC.
        /// </summary>
        private void RequestToFeedback(List<object> ids)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("uuid", AFJsonRpc.UUID);
            dictionary.Add("username", this.Controller.UserName);
            dictionary.Add("type", (int) this.Controller.AuthType);
            string[] idStrings = new string[ids.Count];
            for (int i = 0; i < ids.Count; i++)
            {
                idStrings[i] = ids[i].ToString();
            }
            dictionary.Add("ids", idStrings);
            dictionary.Add("cmd", "import");
            base.DoGlobalEvent("on_bellavik_request", new object[] { "import", dictionary, "POST" });
        }

        /// <summary>
        /// args[0] is the elapsed time for the frame. For example, at 0.1 per frame the sum first
        /// passes 5 around the 51st frame, and then refresh is enabled again once.
        /// </summary>
        public override void OnUpdate(params object[] args)
        {
            if (this.refreshDisable)
            {
                this.df += (float) args[0];
                if (this.df > 5f)
                {
                    this.refreshDisable = false;
                    this.df = 0f;
                    base.DoGlobalEvent("on_set_active_refresh_friends", new object[] { true });
                }
            }
        }

        /// <summary>
        /// Both error kinds hide the loader and show the same "friends_7" alert. Only a successful
        /// reply goes on to AnalysisData.
        /// </summary>
        public override void Response(params object[] args)
        {
            
            switch ((string) args[0])
            {
                case "response_jsonrpc_error":
                    Debug.Log("response_jsonrpc_error");
                    base.DoGlobalEvent("on_set_active_loader", new object[] { false });
                    base.DoGlobalEvent("on_show_message_and_hide", new object[] { "system_alert", TextManager.GetString("system_alert_friends_7") });
                    break;

                case "response_jsonrpc_rpcerror":
                    Debug.Log("response_jsonrpc_rpcerror");
                    base.DoGlobalEvent("on_set_active_loader", new object[] { false });
                    base.DoGlobalEvent("on_show_message_and_hide", new object[] { "system_alert", TextManager.GetString("system_alert_friends_7") });
                    break;

                case "response_jsonrpc":
                    base.DoGlobalEvent("on_set_active_loader", new object[] { false });
                    this.AnalysisData((LitJson.JsonData) args[1]);
                    break;
            }
        }

        /// <summary>
        /// Handles only "import" replies. "OK" with a positive count shows a count alert and sets
        /// afterImport, and "ERR" shows the failure alert. Every status, even an unknown one, is
        /// followed by GetFriends.
        /// </summary>
        private void AnalysisData(LitJson.JsonData data)
        {
            if (((string) data["cmd"]) == "import")
            {
                switch ((string) data["status"])
                {
                    case "OK":
                        Debug.Log("Import OKKKK " + ((int)data["count"]).ToString());
                        int count = (int) data["count"];
                        string countText = count.ToString();
                        // The last digit picks the closing text. "friends_6" is used when the
                        // count is 1, or has two or more digits ending in 1 and is not 11;
                        // otherwise "friends_5" is used. For example, 21 gives friends_6, 11 gives
                        // friends_5, 5 gives friends_5 and 101 gives friends_6. A count of 0 shows
                        // nothing and leaves afterImport as it was.
                        int lastDigit = int.Parse(countText[countText.Length - 1].ToString());
                        if (count > 0)
                        {
                            if ((count == 1) || (((countText.Length >= 2) && (lastDigit == 1)) && (count != 11)))
                            {
                                base.DoGlobalEvent("on_show_message_and_hide", new object[] { "system_alert", TextManager.GetString("system_alert_friends_4") + " " + ((int)data["count"]).ToString() + " " + TextManager.GetString("system_alert_friends_6") });
                            }
                            else
                            {
                                base.DoGlobalEvent("on_show_message_and_hide", new object[] { "system_alert", TextManager.GetString("system_alert_friends_4") + " " + ((int)data["count"]).ToString() + " " + TextManager.GetString("system_alert_friends_5") });
                            }
                            this.afterImport = true;
                        }
                        break;

                    case "ERR":
                        Debug.Log("Import ERRRR");
                        base.DoGlobalEvent("on_show_message_and_hide", new object[] { "system_alert", TextManager.GetString("system_alert_friends_7") });
                        break;
                }
                this.GetFriends();
            }
        }

        /// <summary>
        /// Filter modes. The integer value is also passed to FriendCollection.Add.
        /// </summary>
        public enum TypeFriendsShowing
        {
            ALL_FRIENDS,
            BLOCKED
        }
    }
}
