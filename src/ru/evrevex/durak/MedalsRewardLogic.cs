/*
 * Shows a medals reward dialog and lets the player collect, share or dismiss it. OnEnter takes
 * fields 3 to 5 of a pipe-separated string, passes them to the UI and builds the dialog title from
 * localized parts. "collect" sends a "get_medal_rewards" POST and arms a ten-second timeout, and
 * OnUpdate returns to the lobby if no reply ends it first. A successful reply updates Balance and
 * Tickets and marks the reward collected in the UI; an error leads back to the lobby.
 */
namespace ru.evrevex.durak {
    using System.Collections.Generic;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.SocialPlatforms;
    using LitJson;
    using ru.evrevex.logic;
    using ru.evrevex.utils;

    public class MedalsRewardLogic : DurakUnityLogicAdvanced {
		private enum MedalsState {
			start = 0,
			request = 1,
			collect = 2,
			error = 3
		}
		
		float fastTime = 7f;
		/// <summary>
		/// Timeout for the reward reply; SendRequest copies it into currTime.
		/// </summary>
		float longTime = 10f;
		/// <summary>
		/// True while the timeout runs; OnUpdate adds elapsed time to df until it reaches currTime.
		/// </summary>
		bool wait = false;
		bool isOk = false;
		float df = 0f;
		/// <summary>
		/// Index of the last medal kind with a positive count (0, 1 or 2), since later checks
		/// overwrite earlier ones. Share events send it.
		/// </summary>
		int mReward = 0;
		MedalsState dState;
		float currTime;
		
		public MedalsRewardLogic() : base() {

		}
		
		public override void OnEnter(params object[] args) {
			Debug.Log((string)args[0]);
			// The string needs at least six pipe fields, and field 4 needs three comma-separated
			// integers.
			string dailyValue = ((string)args[0]).Split('|')[3];
			string medalsValue = ((string)args[0]).Split('|')[4];
			string resultKey = ((string)args[0]).Split('|')[5];
			ParentAdvanced.DoGlobalEvent(this, "on_set_medals_reward", "medals_reward", dailyValue, medalsValue, resultKey);
			string titleMsg = TextManager.GetString("HeaderMedalsRewardPart1");
			string[] p = medalsValue.Split(',');
			int c = 0;
			if (int.Parse(p[0]) > 0) {
				c++;
				titleMsg += TextManager.GetString("HeaderMedalsRewardPart2");
				mReward = 0;
			}
			if (int.Parse(p[1]) > 0) {
				c++;
				titleMsg += TextManager.GetString("HeaderMedalsRewardPart3");
				mReward = 1;
			}
			if (int.Parse(p[2]) > 0) {
				c++;
				titleMsg += TextManager.GetString("HeaderMedalsRewardPart4");
				mReward = 2;
			}
			// Drops the final character of the assembled title before the ending is added. The
			// ending is Part5 when more than one count is positive and Part6 otherwise. For
			// example, "0,3,1" gives Part1+Part3+Part4, minus the last character, plus Part5.
			titleMsg = titleMsg.Substring(0, titleMsg.Length - 1);
			if (c > 1) {
				titleMsg += TextManager.GetString("HeaderMedalsRewardPart5");
			} else {
				titleMsg += TextManager.GetString("HeaderMedalsRewardPart6");
			}
			ParentAdvanced.DoGlobalEvent(this, "on_show_message", "medals_reward", titleMsg.ToUpper());
		}
		
		/// <summary>
		/// When df reaches currTime the timer stops. In the request state the screen returns to the
		/// lobby, 10 s after "collect" by default.
		/// </summary>
		public override void OnUpdate(params object[] args) {
			if (wait) {
				this.df += (float)args[0];
				if (this.df >= this.currTime) {
					this.df = 0f;
					this.wait = false;
					switch (this.dState) {
						case MedalsState.request:
							ExitToLobby();
							break;
					}
				}
			}
		}
		
		public override void End(params object[] args) {
			Debug.Log("++> " + (string)args[0]);
			switch ((string)args[0]) {
				case "end_button_clicked":
					args = (object[])args[1];
					switch ((string)args[0]) {
						case "ok":
							ExitToLobby();
							break;
						case "collect":
							SendRequest();
							break;
						// Only FB and VK auth post a share, but every auth type leaves to the
						// lobby.
						case "share":
							switch (Controller.AuthType) {
								case AuthType.FB:
									ParentAdvanced.DoGlobalEvent(this, "on_share_fb_mreward", mReward);
									break;
								case AuthType.VK:
									ParentAdvanced.DoGlobalEvent(this, "on_share_vk_mreward", mReward);
									break;
							}
							ExitToLobby();
							break;
					}
					break;
			}
		}
		
		void ExitToLobby () {
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "medals_reward");
			Controller.SetActiveLogic("lobby");
		}
		
		/// <summary>
		/// Fires the request, then arms the timeout in the request state.
		/// </summary>
		void SendRequest () {
			Request();
			dState = MedalsState.request;
			currTime = longTime;
			wait = true;		
		}
		
		void Request() {
			Dictionary<string, object> args = new Dictionary<string, object>();
			args.Add("cmd", "get_medal_rewards");
			args.Add("uuid", Controller.DeviceId);
			ParentAdvanced.DoGlobalEvent(this, "on_bellavik_request", "get_medal_rewards", args, "POST");
		}
		
		/// <summary>
		/// Both error kinds count as a failed collection, which returns to the lobby.
		/// </summary>
		public override void Response(params object[] args) {			
			switch( (string)args[0] ) {
				case "response_jsonrpc_error":
					Debug.Log("response_jsonrpc_error");
					EndCollectRewards(false);
					break;
				case "response_jsonrpc_rpcerror":
					Debug.Log("response_jsonrpc_rpcerror");
					EndCollectRewards(false);					
					break;
				case "response_jsonrpc":	
					AnalysisData((JsonData)args[1]);
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Replies for another cmd, or with a status other than OK or ERR, change nothing. The
		/// armed timeout then still leads to the lobby.
		/// </summary>
		void AnalysisData (JsonData data) {
			if ((string)data["cmd"] == "get_medal_rewards") {
				switch ((string)data["status"]) {
					case "OK":					
						Controller.Balance = (int)data["balance"];
						Controller.Tickets = (int)data["s_balance"];
						EndCollectRewards(true);
						break;
					case "ERR":
						Debug.Log("Get Bonus ERRRR");
						EndCollectRewards(false);
						break;
				}
			}
		}
		
		/// <summary>
		/// Disarms the timer first, so OnUpdate cannot leave after a reply. On success the dialog
		/// stays open in its collected state, with an extra "key" argument for FB and VK auth.
		/// </summary>
		void EndCollectRewards (bool result) {
			this.df = 0f;
			this.wait = false;
			if (result) {
				Debug.Log(Controller.AuthType);
				if (Controller.AuthType == AuthType.FB || Controller.AuthType == AuthType.VK) {
					ParentAdvanced.DoGlobalEvent(this, "on_collected_medals_reward", "medals_reward", "key");
				} else {
					ParentAdvanced.DoGlobalEvent(this, "on_collected_medals_reward", "medals_reward");
				}
			} else {
				ExitToLobby();
			}
		}
	}
}
