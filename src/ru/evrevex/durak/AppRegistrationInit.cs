/*
 * Runs the registration flow as a logic state. OnEnter records which block opened it and shows the
 * registration canvas. A provider button click starts a login and a 10-second timeout checked in
 * OnUpdate, and success, failure or timeout each show an auth_result message. On success it stores
 * the user identity on Controller and sends an init request. Closing the accounts message hides
 * the canvas and returns to the opening block with the success flag; logout resets the identity,
 * returns there too and sends an unbind request.
 */
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.logic;

namespace ru.evrevex.durak
{
	public class AppRegistrationInit : DurakUnityLogicAdvanced
	{
		/// <summary>
		/// The block that opened this state; SetActiveLogic returns to it along with isOK.
		/// </summary>
		private string nameBlock = "profile";
		/// <summary>
		/// startTimer and dTime together form the login timeout, and isOK records whether the last
		/// attempt succeeded.
		/// </summary>
		private bool startTimer;
		private float dTime;
		private bool isOK;

		public AppRegistrationInit()
		{
		}

		public override void OnEnter(params object[] args)
		{
			// When args[0] is given it must be a string; otherwise the block defaults to profile.
			if (args.Length > 0)
				nameBlock = (string)args[0];
			else
				nameBlock = "profile";
			
			startTimer = false;
			dTime 		= 0f;
			isOK 		= false;
			ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", "registration");
		}

		public override void OnUpdate(params object[] args)
		{
			if(startTimer)
			{
				dTime += Time.deltaTime;
				// Once more than 10 seconds pass with no result, the buttons come back and
				// account_mes_2 is shown. At 60 fps that is about 600 updates.
				if(dTime > 10)
				{
					startTimer = false;
					dTime = 0f;
					ParentAdvanced.DoGlobalEvent(this, "on_enable_btns");
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", "auth_result", TextManager.GetString("account_mes_2"));
				}
			}
		}

		public override void End(params object[] args)
		{
			Debug.Log("---------------- "+ (string)args[0]);

			switch((string)args[0])
			{
			case "end_auth_ok":
				// Payload layout: [0] user id, [1] user name, [2] auth type as an int, and an
				// optional [3] avatar URL.
				var _args 					= args[1] as object[];
				Controller.UserID 	= (string)_args[0];
				// Every pipe character in the name becomes a capital I.
				Controller.UserName = ((string)_args[1]).Replace("|", "I");
				Controller.AuthType = (AuthType)(int)_args[2];
				if(_args.Length > 3)
					Controller.AvatarUrl = (string)_args[3];


				SocketMainConnect();
				// Stopping the timer after sending init keeps a later timeout from replacing the
				// success message with account_mes_2.
				startTimer = false;
				isOK= true;
				ParentAdvanced.DoGlobalEvent(this, "on_show_message", "auth_result", TextManager.GetString("account_mes_3"));
				break;
			
			case "end_data_fail":
			case "end_auth_fail":
				isOK = false;
				ParentAdvanced.DoGlobalEvent(this, "on_enable_btns");
				ParentAdvanced.DoGlobalEvent(this, "on_show_message", "auth_result", TextManager.GetString("account_mes_2"));
				break;

			case "end_close":
				ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "accounts");
				break;
				
			case "end_button_clicked":
				// args[1] is an object[] whose first element is the button name the view sent.
				args = (object[])args[1];
				switch((string)args[0])
				{
				case "close_accounts":
					ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "accounts");
					break;

				case "fb":
					ParentAdvanced.DoGlobalEvent(this, "on_auth_fb");
					// Each login restarts the timeout from zero.
					dTime = 0f;
					startTimer = true;
					break;

				case "gp":
					ParentAdvanced.DoGlobalEvent(this, "on_auth_g+");
					dTime = 0f;
					startTimer = true;
					break;

				case "vk":
					ParentAdvanced.DoGlobalEvent(this, "on_auth_vk");
					dTime = 0f;
					startTimer = true;
					break;

				case "gc":
					ParentAdvanced.DoGlobalEvent(this, "on_auth_gc");
					dTime = 0f;
					startTimer = true;
					break;
					
				case "close_auth_result":
					// Closing the result message also closes the accounts list.
					ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "auth_result");
					ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "accounts");
					break;
				}
				break;
					
			case "end_registration_activated":
				
				Debug.Log("end_registration_activated");

				// Mode sent to the view: friends becomes import, mail or publics become join_vk,
				// and anything else stays registration.
				string click_ = "registration";

				if(nameBlock == "friends")
					click_ = "import";
				
				if(nameBlock == "mail" || nameBlock == "publics")
					click_ = "join_vk";
				
				// Custom users and join_vk get account_mes_1, while users already signed in with a
				// provider get account_mes_6.
				if(Controller.AuthType == AuthType.Custom || click_ == "join_vk")
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", "accounts", TextManager.GetString("account_mes_1"), click_, Controller.AuthType);
				else
					ParentAdvanced.DoGlobalEvent(this, "on_show_message", "accounts", TextManager.GetString("account_mes_6"), click_, Controller.AuthType);
				break;
					
			case "end_message_hide":
				// Only hiding the accounts message leaves this state; other hidden messages are
				// ignored here.
				if((string)args[1] == "accounts")
				{
					ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "registration");
					Controller.SetActiveLogic(nameBlock, isOK);
					
				}
				break;
					
			case "end_logout_ok":
				
				// Identity is reset to Custom with empty name and avatar before the unbind
				// request; UserID keeps its value.
				Controller.AuthType 	= AuthType.Custom;
				Controller.UserName 	= string.Empty;
				Controller.AvatarUrl 	= string.Empty;
				startTimer = false;

				ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "registration");
				Controller.SetActiveLogic(nameBlock, isOK);
				

				// Restores the default avatar and tells listeners to refresh it.
				StaticHelpers.MyAvatar = StaticHelpers.DefaultAvatar;
				Controller.DoGlobalEvent(this, "on_refresh_avatar");
				Unbind();

				break;

			}
		}

		private void SocketMainConnect()
		{
			Request();
		}
		
		private void Request()
		{
			// The init request is a POST sent through on_bellavik_request under lobby_info, with
			// acc_type carrying the auth type as an int.
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params.Add("cmd", 			"init");
			_params.Add("uuid", 		Controller.DeviceId);
			_params.Add("username", 	Controller.UserName);
			_params.Add("version", 		Controller.Version);
			_params.Add("score", 		Controller.OnlineScore);
			_params.Add("acc_type", 	(int)Controller.AuthType);
			_params.Add("acc_id", 		Controller.UserID);
			_params.Add("ava_url", 		Controller.AvatarUrl);
			_params.Add("device", 		Controller.DeviceModel);

			ParentAdvanced.DoGlobalEvent(this, "on_bellavik_request", "lobby_info", _params, "POST");
		}

		private void Unbind()
		{
			// Unbind sends only the command and the device id.
			Dictionary<string, object> _params = new Dictionary<string, object>();
			_params.Add("cmd", 			"unbind");
			_params.Add("uuid", 		Controller.DeviceId);

			ParentAdvanced.DoGlobalEvent(this, "on_bellavik_request", "unbind", _params, "POST");
		}


	}
}
