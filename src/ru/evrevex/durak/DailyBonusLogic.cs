/*
 * Runs the daily-bonus screen: OnEnter shows the canvas, End reacts to the canvas and its buttons,
 * and a "collect" click sends a get_bonus request and arms a 10 s timeout. A reply comes in
 * through Response (JSON-RPC) or through the socket queue polled in OnUpdate, and either path ends
 * in GetResponse. The fields wait, df, currTime and dState form one shared timer that OnUpdate
 * drives. When it expires it acts on the state: a timed-out request shows an error, then waits 7 s
 * and returns to the lobby; a finished collect either leaves for the lobby or shows the bonus
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;
using ru.evrevex.durak;
using ru.evrevex.logic;

namespace ru.evrevex.durak
{
	public class DailyBonusLogic : DurakUnityLogicAdvanced
	{
		enum DailyState { start, request, collect, error }
		bool wait = false, isOk = false;
		/// <summary>
		/// Indexed by day, so day must be 0 to 6; for example, day 2 pays 75 coins.
		/// </summary>
		int[] rewards = new int[] {25, 50, 75, 100, 150, 200, 250};
		string showType = "fast";
		int day = 0;
		float df = 0;
		float fastTime = 7.0f, longTime = 10.0f;
		DailyState dState = DailyState.start;
		float currTime = 0;
		
		public DailyBonusLogic ()
		{
		}
		
		/// <summary>
		/// args[0] must be the show type string and args[1] the day int, or the casts throw.
		/// Clearing wait and isOk stops any earlier countdown from running into this visit.
		/// </summary>
		public override void OnEnter(params object[] args)
		{
			showType = (string)args[0];
			day = (int)args[1];
			df = 0;
			wait = false;
			isOk = false;

			dState = DailyState.start;
			ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", "dailybonus");
		}
		public override void OnExit(params object[] args)
		{
			ParentAdvanced.DoGlobalEvent(this, "on_hide_dailybonus");

		}

		/// <summary>
		/// args[0] is the frame's elapsed time, added to df. Timers and the socket queue are only
		/// serviced while wait is true.
		/// </summary>
		public override void OnUpdate(params object[] args)
		{
			if(wait)
			{
				df += (float)args[0];

				if(df >= currTime)
				{
					df = 0;
					wait = false;
					switch (dState) 
					{
					// No reply arrived within longTime (10 s), so the loader is hidden and an
					// error is shown, which then lasts fastTime before the exit.
					case DailyState.request:
						ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", false);
						ParentAdvanced.DoGlobalEvent(this, "on_show_message", "db_brown", TextManager.GetString("OOPS, SOMETHING WENT WRONG! PLEASE, TRY AGAIN."));
						
						dState = DailyState.error;
						currTime = fastTime;
						wait = true;
						break;
					case DailyState.collect:
						
						// A failed collect keeps the player on the bonus screen so they can try
						// again, and re-sends only the day.
						if(isOk)
						{
							ExitToLobby();
						}
						else 
						{
							ParentAdvanced.DoGlobalEvent(this, "on_shop_message_hide");
							ParentAdvanced.DoGlobalEvent(this, "on_show_dailybonus", day);
						}

						break;
					case DailyState.error:
						ExitToLobby();
						break;
					}
				}

				// Only one queued socket event is taken per frame. A zero Result counts as
				// failure; otherwise success is only accepted when StepId is 0, and any other
				// event is dropped.
				if(Controller.socketNewEventQueue.Count > 0)
				{
					IResponseCmd cmd = Controller.socketNewEventQueue.Dequeue();
					if (cmd.Result == 0) {
						GetResponse(false);
					} else if (cmd.StepId == 0) {
						GetResponse(true);
					}
				}		
			}
		}
		void SendRequest()
		{
			Request ();
			dState = DailyState.request;
			currTime = longTime;
			wait = true;
		}
		void Request()
		{
			Dictionary<string, object> request = new Dictionary<string, object>();
			request.Add("cmd", "get_bonus");
			request.Add("uuid", Controller.DeviceId);
			
			ParentAdvanced.DoGlobalEvent(this, "on_bellavik_request", "get_bonus", request, "POST");
		}
		public override void End(params object[] args)
		{
			Debug.Log("++> " + (string)args[0]);
			switch ((string)args[0]) {
			case "end_canvas_activated":
				ParentAdvanced.DoGlobalEvent(this, "on_show_dailybonus", showType, day);
				break;
			case "end_button_clicked":
				// Button events carry their own argument array in args[1], whose first item is the
				// button name.
				args = (object[])args [1];
				switch ((string)args [0]) {
				case "escape":
					ExitToLobby ();
					break;
				case "collect":
						ParentAdvanced.DoGlobalEvent (this, "on_set_active_loader", true);

						SendRequest();
					break;		
				}
				break;
			}
		}

		/// <summary>
		/// Both JSON-RPC error kinds are treated like a failed collect. Only a "response_jsonrpc"
		/// reply is parsed, and it arrives as JsonData in args[1].
		/// </summary>
		public override void Response(params object[] args)
		{
			switch ((string)args[0]) 
			{
				case "response_jsonrpc_error":
					Debug.Log("response_jsonrpc_error");
					GetResponse (false);
					break;
				case "response_jsonrpc_rpcerror":
					Debug.Log("response_jsonrpc_rpcerror");
					GetResponse (false);	
					break;
				case "response_jsonrpc":
					AnalysisData ((JsonData)args[1]);
					break;
				default:
					break;
			}
		}
		
		private void AnalysisData(JsonData data)
		{
			if((string)data["cmd"] == "get_bonus")
			{
				// A status other than OK or ERR does nothing, so the 10 s request timeout still
				// runs and reports the error.
				switch((string)data["status"])
				{
				case "OK":
					MainSettings.GA.LogEvent(new EventHitBuilder()
					                         .SetEventCategory("Income")
					                         .SetEventAction("Collect bonus " + rewards[day])
					                         .SetEventLabel("Daily bonus")
					                         .SetEventValue(rewards[day])
					                         );
					
					// The server's balance already holds the bonus, so it replaces the one
					// EndCollectDB raised by rewards[day].
					GetResponse(true);
					Controller.Balance = (int)data["balance"];
					break;
					
				case "ERR":
					Debug.Log("Get Bonus ERRRR");
					GetResponse(false);
					break;
				}
			}
		}

		/// <summary>
		/// Stops the request timeout before EndCollectDB restarts the timer with fastTime. That way
		/// the result message stays up for 7 s before OnUpdate acts on the collect state.
		/// </summary>
		void GetResponse(bool res)
		{
			wait = false;
			df = 0;
			
			dState = DailyState.collect;
			currTime = fastTime;
			
			ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", false);		
			EndCollectDB(res);

		}
		void EndCollectDB(bool result)
		{
			dState = DailyState.collect;
			currTime = fastTime;
			
			ParentAdvanced.DoGlobalEvent(this, "on_set_active_loader", false);

			if(result)
			{
				isOk = true;

				// For example, on day 3 this adds 100 coins and the message reads "YOU GET 100
				// COINS!".
				Controller.Balance += rewards[day];
				ParentAdvanced.DoGlobalEvent(this, "on_get_adcolony_state", "db");
				ParentAdvanced.DoGlobalEvent(this, "on_sound_db_collect");
				ParentAdvanced.DoGlobalEvent(this, "on_show_message", "db_green", TextManager.GetString("CONGRATULATIONS!") + "\n" + TextManager.GetString("YOU GET") + " " + rewards[day] + " " + TextManager.GetString("COINS") + "!");
				wait = true;
			}
			else 
			{
				isOk = false;
				ParentAdvanced.DoGlobalEvent(this, "on_show_message", "db_brown", TextManager.GetString("OOPS, SOMETHING WENT WRONG! PLEASE, TRY AGAIN."));
				wait = true;
			}
		}

		/// <summary>
		/// Both message colours are hidden because the exit can follow either the success or the
		/// error message.
		/// </summary>
		void ExitToLobby()
		{
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "db_brown");
			ParentAdvanced.DoGlobalEvent(this, "on_hide_message", "db_green");

			ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", "dailybonus");
			Controller.SetActiveLogic("lobby");
		}
	}
}
