/*
 * Runs the social share screen. Entry records which logic to return to and shows the registration
 * canvas. Pressing fb or vk remembers that network, fires its share event and starts a 10-second
 * timer that OnUpdate checks. A successful auth stores the user's identity, posts a lobby init
 * request and fires the remembered share event again. Hiding the "accounts" message closes the
 * canvas and returns to the recorded block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class SocialShareBlock : DurakUnityLogicAdvanced
	{
		/// <summary>
		/// Logic to return to when the accounts message is hidden; it defaults to "profile" when
		/// the block is entered without arguments.
		/// </summary>
		string nameBlock = "profile";
		string socialShare = string.Empty;
		bool startTimer;
		float dTime;

		public override void OnEnter (params object[] args)
		{
			if(args.Length>0)
			{
				nameBlock = (string)args[0];
			}
			else
			{
				nameBlock = "profile";
			}
			startTimer = false;
			dTime = 0.0f;
			ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", new object[]{"registration"});
		}

		public override void OnUpdate (params object[] args)
		{
			if (startTimer)
			{
				dTime += Time.deltaTime;
				// Time accumulates only while startTimer is set. After more than 10 seconds the
				// timer stops itself and shows account_mes_2, the same text an explicit share
				// failure shows.
				if (dTime > 10.0f)
				{
					startTimer = false;
					dTime = 0.0f;
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", new object[] { "auth_result", TextManager.GetString("account_mes_2") });
				}
			}
		}

		public override void End (params object[] args)
		{
			switch((string)args[0])
			{
				case "end_auth_ok":
					object[] aauth = (object[])args[1];
					Controller.UserID = (string) aauth[0];
					// Pipe characters in the name become "I", so "a|b" is stored as "aIb".
					Controller.UserName = ((string) aauth[1]).Replace("|", "I");
					Controller.AuthType = (AuthType) (int) aauth[2];
					// The avatar URL is updated only when the payload has a fourth element;
					// otherwise the previous value stays.
					if (aauth.Length > 3) {
						Controller.AvatarUrl = (string) aauth[3];
					}
					// Only dTime is reset here. A timer that is already running restarts its 10
					// seconds rather than stopping.
					dTime = 0.0f;
					// The lobby request is posted before the share event fires again, using the
					// identity just stored.
					Request();
					Share();
					break;
				case "end_button_clicked":
					args=(object[]) args[1];
					switch ((string)args[0])
					{
						case "close_accounts":
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[] { "accounts" });
							break;
						case "fb":
							socialShare = "fb";
							ParentAdvanced.DoGlobalEvent(this, "on_share_fb");
							dTime = 0.0f;
							startTimer = true;
							break;
						case "vk":
							socialShare = "vk";
							ParentAdvanced.DoGlobalEvent(this, "on_share_vk");
							dTime = 0.0f;
							startTimer = true;
							break;
						case "close_auth_result":
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[] { "auth_result" });
							ParentAdvanced.DoGlobalEvent(this, "on_hide_message", new object[] { "accounts" });
							break;
					}
					break;
				case "end_share_fail":
					ParentAdvanced.DoGlobalEvent(this, "on_enable_btns");
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", new object[] { "auth_result", TextManager.GetString("account_mes_2") });
					break;
				case "end_share_ok":
					// Stopping the timer keeps the timeout message from appearing after a success.
					startTimer = false;
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", new object[] { "auth_result", TextManager.GetString("account_mes_5") });
					break;
				case "end_registration_activated":
					Debug.Log("end_registration_activated");
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", new object[] { "accounts", TextManager.GetString("account_mes_4"), "share", Controller.AuthType });
					break;
                case "end_message_hide":
					// Only hiding the "accounts" message leaves the block; hiding "auth_result"
					// alone keeps the screen open.
					if ((string)args[1]=="accounts")
					{
						ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "registration" });
						Controller.SetActiveLogic(nameBlock);
					}
					break;
			}
		}

		void Share()
		{
			ParentAdvanced.DoGlobalEvent(this, "on_share_" + socialShare);
		}

		void Request()
		{
			// Builds the lobby "init" payload from the controller's device id, name, version,
			// score, account type and id, avatar URL and device model, and sends it as a POST to
			// "lobby_info" through a view event.
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("cmd", "init");
			data.Add("uuid", Controller.DeviceId);
			data.Add("username", Controller.UserName);
			data.Add("version", Controller.Version);
			data.Add("score", Controller.OnlineScore);
			data.Add("acc_type", (int) Controller.AuthType);
			data.Add("acc_id", Controller.UserID);
			data.Add("ava_url", Controller.AvatarUrl);
			data.Add("device", Controller.DeviceModel);

			ParentAdvanced.DoGlobalEvent(this, "on_bellavik_request", new object[]{"lobby_info", data, "POST"});
		}
	}
}
