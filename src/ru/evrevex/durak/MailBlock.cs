/*
 * Runs the mail screen. A fresh entry resets state, hands a new MailCollection to the UI through
 * "on_init_mail" and shows the "mail" canvas. Once the canvas reports it is active, the block
 * queues a main socket connect, and the connect reply triggers a GetMailCmd in the device
 * language. The JSON reply fills the collection and starts a five-second cooldown, which OnUpdate
 * counts down before it re-enables the refresh button. End dispatches string-keyed UI and server
 * events: buttons, mail item clicks, command replies and the VK group join. Feedback goes out as a
 * POST through "on_bellavik_request", and its outcome arrives in Response.
 */
namespace ru.evrevex.durak {
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.SocialPlatforms;
    using LitJson;
    using ru.evrevex.logic;
    using ru.evrevex.utils;
    using System;

    public class MailBlock : DurakUnityLogicAdvanced {
		/// <summary>
		/// Shared with the UI through "on_init_mail". A fresh entry replaces it, and
		/// ClearCollection empties it before the block switches away.
		/// </summary>
		MailCollection mails;
		/// <summary>
		/// Starts as the localized "SuggestionsLabel" on each fresh entry and is replaced by the
		/// "toggle" choice. RequestToFeedback sends it as the title.
		/// </summary>
		string currentThemeFeedback = string.Empty;
		/// <summary>
		/// Set from "input_area" and sent as the feedback text. OnEnter does not reset it, so typed
		/// text carries over between visits.
		/// </summary>
		string currentTextFeedback = string.Empty;
		/// <summary>
		/// Seconds counted by OnUpdate while refreshDisable is true. Once the count passes 5, the
		/// refresh button is re-enabled.
		/// </summary>
		float df;
		/// <summary>
		/// True while the post-reply cooldown runs. Only "end_get_mail" sets it.
		/// </summary>
		bool refreshDisable;
		/// <summary>
		/// The last opened system mail (MsgId 0). "click_banner" and "end_join_vk_group" read its
		/// ActionId and ActionData, and "close_system_mail" clears it.
		/// </summary>
		SystemMail saveSystemMail;

		public MailBlock() : base() {}

		/// <summary>
		/// No arguments means a normal entry that resets everything. Otherwise a true first
		/// argument only starts the VK group join, and false does nothing.
		/// </summary>
		public override void OnEnter(params object[] args) {
			if (args.Length == 0) {
				Controller.MainGameMode = MainGameController.GameMode.Mail;
				mails = new MailCollection();
				refreshDisable = false;
				df = 0f;
				saveSystemMail = null;
				currentThemeFeedback = TextManager.GetString("SuggestionsLabel");
				// The collection is handed to the UI before the canvas is shown.
				ParentAdvanced.DoGlobalEvent(this, "on_init_mail", mails);
				ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", false);
				ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", "mail");
			} else if ((bool)args[0]) {
				JoinVkGroup();
			}
		}
		
		void Start() {
			SocketMainConnect();
		}
		
		/// <summary>
		/// The "multiplayer_lobby" connecting overlay stays up until "end_server_connect" hides it
		/// and fetches mail.
		/// </summary>
		void SocketMainConnect() {
			ParentAdvanced.DoGlobalEvent(this, "on_show_connecting", "multiplayer_lobby");
			Controller.socketRequestQueue.Enqueue(new MainConnectRequestCmd(Controller));
		}
		
		void GetMail() {
			ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", true);
			ParentAdvanced.DoGlobalEvent(this, "on_set_active_refresh_mail", false);
			// Only a Russian system language asks for "ru"; any other language, German for
			// example, asks for "en".
			string lang = "en";
			if (Application.systemLanguage == SystemLanguage.Russian) {
				lang = "ru";
			}
			Controller.socketRequestQueue.Enqueue(new GetMailCmd (lang));
		}
		
		/// <summary>
		/// args[0] is the event key. For most keys args[1] is an object[] payload that replaces
		/// args.
		/// </summary>
		public override void End(params object[] args) {
			switch ((string)args[0]) {
				case "end_canvas_activated":
					Start();
					break;
				case "end_server_connect":
					ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", "multiplayer_lobby");
					GetMail();
					break;
				case "end_server_disconnect":
					// Cancels the cooldown without re-enabling refresh. The button stays inactive
					// until another mail reply restarts the timer.
					refreshDisable = false;
					df = 0f;
					ParentAdvanced.DoGlobalEvent(this, "on_set_active_refresh_mail", false);
	 				break;
				case "end_get_mail":
					// Payload is [bool ok, string json]. The cooldown starts whether or not the
					// fetch succeeded.
					args = (object[])args[1];
					ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", false);
					df = 0f;
					refreshDisable = true;
					if ((bool)args[0]) {
						ShowMail((string)args[1]);
					} else {
						Debug.LogError("GET MAIL FAILED!");
					}
					break;
				case "end_button_clicked":
					args = (object[])args[1];
					switch ((string)args[0]) {
						case "escape":
							// Leaves the room, hides the canvas and empties the collection before
							// switching to the lobby logic.
							ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", "multiplayer_lobby");
							Controller.socketRequestQueue.Enqueue(new ExitRoomRequestCmd ());
							ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "mail");
							ClearCollection();
							Controller.SetActiveLogic("lobby");
							break;
						case "refresh":
							// Resets the timer and disables the button, so the next reply restarts
							// the cooldown from zero.
							df = 0f;
							refreshDisable = false;
							ParentAdvanced.DoGlobalEvent(this, "on_set_active_refresh_mail", false);
							GetMail();
							break;
						case "close_system_mail":
							saveSystemMail = null;
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "system_mail");
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "system_banner");
							break;
						case "feedback":
							ParentAdvanced.DoGlobalEvent(this, "on_show_message", "feedback", TextManager.GetString("FEEDBACK"));
							break;
						case "send_feedback":
							// Empty text is ignored, and only typed text is sent.
							if (currentTextFeedback.Length > 0) {
								RequestToFeedback();
							}
							break;
						case "close_feedback":
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "feedback");
							break;
						case "theme_feedback":
							ParentAdvanced.DoGlobalEvent(this, "on_show_message", "theme_feedback", TextManager.GetString("SUBJECT"));
							break;
						case "close_theme_feedback":
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "theme_feedback");
							break;
						case "toggle":
							currentThemeFeedback = (string)args[1];
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "theme_feedback");
							break;
						case "input_area":
							currentTextFeedback = (string)args[1];
							break;
						case "click_banner":			
							// Acts on the last opened system mail. ActionId 1 leaves the mail
							// screen and stores ActionData under the PlayerPrefs key
							// "save_shop_category" before switching to "appshopinit". ActionId 2
							// starts the VK group join. Any other id does nothing.
							if (saveSystemMail != null) {
								Debug.Log(saveSystemMail.ActionId);
								switch (saveSystemMail.ActionId) {
									case 1:
										ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "system_banner");
										ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", "multiplayer_lobby");
										Controller.socketRequestQueue.Enqueue(new ExitRoomRequestCmd ());
										ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "mail");

										PlayerPrefs.SetString("save_shop_category", saveSystemMail.ActionData);

										// Writes the stored category out before the logic switch.
										PlayerPrefs.Save();
										ClearCollection();
										Controller.SetActiveLogic("appshopinit");
										break;
									case 2:
										JoinVkGroup();
										break;
								}
							}
							break;
					}
					break;
				case "end_on_item_click":
					// Payload is [IMail, mode]. MsgId 0 is a system mail and 1 a friendship
					// request; other ids are ignored.
					args = args[1] as object[];
					IMail m = (IMail)args[0];
					switch (m.MsgId) {
						case 0:
							saveSystemMail = (SystemMail)m;
							// An empty banner shows the text dialog titled in upper case.
							// Otherwise the banner texture is requested and the banner dialog
							// shown. Either way the mail is acknowledged by its id as a string.
							if (((SystemMail)m).Banner.Length == 0) {
								ParentAdvanced.DoGlobalEvent(this, "on_set_system_mail_text", ((SystemMail)m).Text);
								ParentAdvanced.DoGlobalEvent(this, "on_show_message", "system_mail", ((SystemMail)m).Title.ToUpper());
							} else {
								ParentAdvanced.DoGlobalEvent(this, "on_download_banner_texture", ((SystemMail)m).Banner);
								ParentAdvanced.DoGlobalEvent(this, "on_show_message", "system_banner");
							}
							Controller.socketRequestQueue.Enqueue(new AckMailCmd (m.Id.ToString()));
							break;
						case 1:
							string mode = (string)args[1];
							// Maps the mode to a FriendshipMailCmd code: confirm 1, reject 0,
							// block 2, cancel 3. The mail is removed locally even for an unknown
							// mode.
							switch (mode) {
								case "confirm":
									Controller.socketRequestQueue.Enqueue(new FriendshipMailCmd(m.Id, 1));
									break;
								case "reject":
									Controller.socketRequestQueue.Enqueue(new FriendshipMailCmd(m.Id, 0));
									break;
								case "block":
									Controller.socketRequestQueue.Enqueue(new FriendshipMailCmd(m.Id, 2));
									break;
								case "cancel":
									Controller.socketRequestQueue.Enqueue(new FriendshipMailCmd(m.Id, 3));
									break;
							}
							mails.Remove(m);
							break;
					}
					break;
				case "end_mail_cmd_response":
					args = args[1] as object[];
					if ((bool)args[0]) {
						// Fields are pipe-separated, and only code "134" is handled. Its third
						// field, 0 to 3, picks the alert "system_alert_mail_N"; for example
						// "134|x|2" shows "system_alert_mail_2". Failed replies and other values
						// show nothing.
						string[] param = ((string)args[1]).Split('|');
						switch (param[0]) {
							case "134":
								switch (param[2]) {
									case "0":
										ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "system_alert", TextManager.GetString("system_alert_mail_0"));
										break;
									case "1":
										ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "system_alert", TextManager.GetString("system_alert_mail_1"));
										break;
									case "2":
										ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "system_alert", TextManager.GetString("system_alert_mail_2"));
										break;
									case "3":
										ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "system_alert", TextManager.GetString("system_alert_mail_3"));
										break;
								}
								break;
						}
					}
					break;
				case "end_join_vk_group":
					ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "system_banner");
					// Opens the URL held in the saved system mail's ActionData.
					Application.OpenURL(saveSystemMail.ActionData);
					break;
			}
		}
		
		/// <summary>
		/// Resets both temporary id lists, then adds each entry of the "mails" array in order. The
		/// two Refresh calls run only after every entry is added, followed by the
		/// "system_alert_mail_4" alert.
		/// </summary>
		void ShowMail (string response) {
			JsonData o = JsonMapper.ToObject(response);
			mails.tmpSystemMails = new List<int>();
			mails.tmpRequestMails = new List<int>();
			for (int i = 0; i < o["mails"].Count; i++) {
				mails.Add(o["mails"][i]);
			}
			mails.RefreshSystemMail();
			mails.RefreshRequestMail();
			ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "system_alert", TextManager.GetString("system_alert_mail_4"));
		}

		/// <summary>
		/// args[0] is the elapsed time since the last update. With 0.5 s steps, ten steps reach
		/// exactly 5.0, which is not over 5, so the eleventh step (5.5) re-enables refresh.
		/// </summary>
		public override void OnUpdate(params object[] args) {
			if (refreshDisable) {
				df += (float)args[0];
				if (df > 5f) {
					refreshDisable = false;
					df = 0f;
					ParentAdvanced.DoGlobalEvent(this, "on_set_active_refresh_mail", true);
				}
			}
		}
		
		void ClearCollection() {
			mails.RemoveAll();
		}

		/// <summary>
		/// Closes all three dialogs this block can open.
		/// </summary>
		public override void OnExit(params object[] args) {
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "system_mail");
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "system_banner");
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "system_alert");
		}

		/// <summary>
		/// Builds the POST body from the device UUID, user name, chosen theme and typed text.
		/// Response and AnalysisData handle the outcome.
		/// </summary>
		void RequestToFeedback() {
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("uuid", AFJsonRpc.UUID);
			args.Add("username", Controller.UserName);
			args.Add("title", currentThemeFeedback);
			args.Add("text", currentTextFeedback);
			ParentAdvanced.DoGlobalEvent(this, "on_bellavik_request", "send_feedback", args, "POST");
		}
		
		/// <summary>
		/// Both error kinds close the feedback dialog and show the failure alert, and a normal
		/// reply goes to AnalysisData.
		/// </summary>
		public override void Response(params object[] args) {			
			switch( (string)args[0] ) {
				case "response_jsonrpc_error":
					Debug.Log("response_jsonrpc_error");
					ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "feedback");
					ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "system_alert", TextManager.GetString("system_alert_feedback_fail"));
					break;
				case "response_jsonrpc_rpcerror":
					Debug.Log("response_jsonrpc_rpcerror");
					ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "feedback");
					ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "system_alert", TextManager.GetString("system_alert_feedback_fail"));
					break;
				case "response_jsonrpc":	
					AnalysisData((JsonData)args[1]);
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Only the "feedback" command is handled. The dialog closes before the status check, so a
		/// status other than OK or ERR closes it without any alert.
		/// </summary>
		void AnalysisData (JsonData data) {
			if ((string)data["cmd"] == "feedback") {
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "feedback");
				switch ((string)data["status"]) {
					case "OK":									
						Debug.Log("Feedback OKKKK");
						ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "system_alert", TextManager.GetString("system_alert_feedback_ok"));
						break;
					case "ERR":
						Debug.Log("Feedback ERRRR");
						ParentAdvanced.DoGlobalEvent(this, "on_show_message_and_hide", "system_alert", TextManager.GetString("system_alert_feedback_fail"));
						break;
				}
			}
		}
		
		/// <summary>
		/// Under VK auth it disables friend import and requests the join. Any other auth switches
		/// to the "accounts" logic, passing "mail".
		/// </summary>
		void JoinVkGroup() {
			AuthType authType = Controller.AuthType;
			switch (authType) {
				case AuthType.VK:
					ParentAdvanced.DoGlobalEvent(this, "on_set_active_import_friends", false);
					ParentAdvanced.DoGlobalEvent(this, "on_join_vk_group", 0);
					break;
				default:
					Controller.SetActiveLogic("accounts", "mail");
					break;
			}
		}
	}
}
