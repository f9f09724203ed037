/*
 * Runs the waiting room of a multiplayer game. It shows the waiting overlay and builds a fresh
 * PlayerHandButtonsController. It then tracks players joining and leaving from server commands
 * until the room is full. A command may arrive as the entry argument; later ones are taken from
 * socketNewPlayerConnectQueue, one per OnUpdate call. A connect command whose CurrentCount equals
 * CountPlayers switches to "readyplayers". A server disconnect goes to "syncstartmultiplayer", and
 * leaving this block stops the timer of every seat.
 */
using System;
using System.Collections.Generic;
using ru.evrevex.logic;
using UnityEngine;
using ru.evrevex.api;

namespace ru.evrevex.durak
{
	public class FillRoom : DurakUnityLogicAdvanced 
	{
		/// <summary>
		/// Keeps OnUpdate from reading the queue until OnEnter has built avaUrlSave.
		/// </summary>
		private bool responseQueueUpdate = false;
		/// <summary>
		/// Holds the last user name shown for each seat, starting as one empty string per seat. A
		/// repeated name is not pushed to the UI again.
		/// </summary>
		private List<string> avaUrlSave;

		public FillRoom() {}

		public override void OnEnter (params object[] args)
		{
			Debug.Log("FILL ROOM");

			ParentAdvanced.DoGlobalEvent(this, "on_hand_set_coins_up", new object[]{false});
			ParentAdvanced.DoGlobalEvent(this, "on_show_durak", new object[]{Controller.DurakMultiplayerIndex});
			ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", new object[]{"ActionButton"});
			ParentAdvanced.DoGlobalEvent(this, "on_hide_chat_msg", new object[]{Controller.HumanPlayerIndex});
			// The player counter starts at "1/" followed by the seat count.
			ParentAdvanced.DoGlobalEvent(this, "on_show_waiting_players", new object[]{TextManager.GetString("PLAYERS ") + "1/" + Controller.CountPlayers, TextManager.GetString("waiting_players_mes1")});
			ParentAdvanced.DoGlobalEvent(this, "on_set_players_stat_info", new object[]{string.Empty});
			
			Controller.playerHandButtonsController = new PlayerHandButtonsController(Controller, Controller.CountPlayers);
			ParentAdvanced.DoGlobalEvent(this, "on_phb_view_init", new object[]{Controller.playerHandButtonsController});

			if(Controller.advancedChatController != null){
				Controller.advancedChatController.collection.RemoveAll();
			}
			
			// Every branch builds avaUrlSave with CountPlayers empty entries before any command is
			// handled, because both handlers index it by seat.
			if(args.Length > 0){
				switch(((IResponseCmd)args[0]).Cmd)
				{
				case ProtocolCmd.NEW_PLAYER_CONNECT:
					avaUrlSave = new List<string>();
					for (int i = 0; i < Controller.CountPlayers; i++) {
						avaUrlSave.Add(string.Empty);
					}
					NewPlayerConnect((IResponseCmd)args[0]);
					break;
				case ProtocolCmd.PLAYER_LEAVE:
					avaUrlSave = new List<string>();
					for (int i = 0; i < Controller.CountPlayers; i++) {
						avaUrlSave.Add(string.Empty);
					}
					PlayerLeave((IResponseCmd)args[0]);
					break;
				}
			}else{
				avaUrlSave = new List<string>();
				for (int i = 0; i < Controller.CountPlayers; i++) {
					avaUrlSave.Add(string.Empty);
				}
			}

			responseQueueUpdate = true;
		}

		public override void OnUpdate (params object[] args)
		{
			if(responseQueueUpdate && Controller.socketNewPlayerConnectQueue.Count > 0){
				IResponseCmd responseCmd = Controller.socketNewPlayerConnectQueue.Dequeue();
				switch(responseCmd.Cmd)
				{
				case ProtocolCmd.NEW_PLAYER_CONNECT:
					NewPlayerConnect(responseCmd);
					break;
				case ProtocolCmd.PLAYER_LEAVE:
					PlayerLeave(responseCmd);
					break;
				}
			}
		}

		private void NewPlayerConnect(IResponseCmd cmd){
			
			// Stores the seat index the server assigned to this client.
			Controller.HumanMultiplayerIndex = ((NewPlayerConnect)cmd).MyIndex;

			ParentAdvanced.DoGlobalEvent(this, "on_refresh_waiting_players", new object[]{TextManager.GetString("PLAYERS ") + ((NewPlayerConnect)cmd).CurrentCount + "/" + Controller.CountPlayers});
			
			// Player info is a comma-separated list of "index::name::icon" entries. For example,
			// "2::name::" gives seat 2 with that name and the "default" icon, because the third
			// field is empty.
			string[] str = ((NewPlayerConnect)cmd).GetNewPlayerInfo().Split(new char[]{','});
			for (int i = 0; i < str.Length; i++) {
				Debug.Log(str[i]);
				int index = int.Parse(str[i].Split(new string[]{"::"}, StringSplitOptions.None)[0]);

				string userName = str[i].Split(new string[]{"::"}, StringSplitOptions.None)[1];

				string icon = "default";

				// Entries for the human seat are skipped.
				if(index != Controller.HumanPlayerIndex)
				{

					if(userName.Length > 0)
					{
						if(userName != avaUrlSave[index])
						{
							avaUrlSave[index] = userName;
							
							if(str[i].Split(new string[]{"::"}, StringSplitOptions.None)[2] != string.Empty)
								icon = str[i].Split(new string[]{"::"}, StringSplitOptions.None)[2];

							ParentAdvanced.DoGlobalEvent(this, "on_hand_set_player_info", new object[]{index, userName, icon});

							((Player)Controller.players[index]).Name = userName;

						}
					}
					else
					{
						// An empty name marks a free seat, which is shown with the waiting
						// placeholder; avaUrlSave is left unchanged here.
						ParentAdvanced.DoGlobalEvent(this, "on_hand_set_player_info", new object[]{index, TextManager.GetString("WAITING PLAYER..."), "wait"});
					}
				}
			}

			if(((NewPlayerConnect)cmd).CurrentCount == Controller.CountPlayers){
				Controller.SetActiveLogic("readyplayers");
			}
		}
		
		private void PlayerLeave(IResponseCmd cmd){
			int index = ((PlayerLeave)cmd).PlayerIndexLeave;

			// Clearing the saved name makes the next connect for this seat refresh its info, even
			// if the same name comes back.
			avaUrlSave[index] = string.Empty;

			ParentAdvanced.DoGlobalEvent(this, "on_hand_set_player_info", new object[]{index, TextManager.GetString("WAITING PLAYER..."), "wait"});
			
			ParentAdvanced.DoGlobalEvent(this, "on_refresh_waiting_players", new object[]{TextManager.GetString("PLAYERS ") + ((PlayerLeave)cmd).GetCountPlayers() + "/" + Controller.CountPlayers});
			ParentAdvanced.DoGlobalEvent(this, "on_refresh_waiting_message", new object[]{TextManager.GetString("waiting_players_mes1")});
		}

		public override void End (params object[] args)
		{
			switch((string)args[0]){
			case "end_server_disconnect":
				Debug.LogError(" FILL ROOM STEP SERVER DISCONNECT");
				Controller.SetActiveLogic("syncstartmultiplayer", new object[]{"fillroom"});
				break;
			}
		}
		
		public override void OnExit (params object[] args)
		{
			for (int i = 0; i < Controller.CountPlayers; i++) {
				ParentAdvanced.DoGlobalEvent(this, "on_stop_timer", new object[]{i});
			}
		}
	}
}
