/*
 * Entry logic for joining a multiplayer room. It shows the connecting screen and requests the room
 * connect, falls back to reconnecting to the main server on a disconnect, and once the room
 * reconnect succeeds routes to the next logic. Buffered step commands mean a game is already
 * running, so control goes to syncmultiplayer with "startmultiplayer"; otherwise a queued
 * new-player response leads to invatetoroom or fillroom, and with neither the state keeps waiting.
 * A failed reconnect leaves the room through exitmultiplayer.
 */
using System;
using ru.evrevex.logic;
namespace ru.evrevex.durak
{
	public class SyncStartMultiplayer : DurakUnityLogicAdvanced
	{
		public override void OnEnter (params object[] args)
		{
			this.Controller.startTryReconnect = false;
			this.ParentAdvanced.DoGlobalEvent(this, "on_show_connecting", new object[]{"multiplayer_game"});
			this.Controller.socketRequestQueue.Enqueue(new PhotonRoomConnectRequestCmd(this.Controller));
		}
		
		public override void Mod (params object[] args)
		{
			switch((string)args[0])
			{
				case "mod_server_disconnect":
				
				Debug.LogError("SYNC mod_server_disconnect ");
				
				// Only the first disconnect queues a main connect; later ones are ignored while
				// retries run, and mod_try_reconnect keeps requeueing until Socket clears the
				// flag.
				if(!this.Controller.startTryReconnect)
				{
					this.Controller.socketRequestQueue.Enqueue(new MainConnectRequestCmd(this.Controller));
					this.Controller.startTryReconnect = true;
				}
				
				break;
				
				case "mod_try_reconnect":
				
				Debug.Log("SYNC mod_try_reconnect " + this.Controller.startTryReconnect);
				
				if(this.Controller.startTryReconnect)
				{
					this.Controller.socketRequestQueue.Enqueue(new MainConnectRequestCmd(this.Controller));
				}
				
				break;
			}
		}
		
		public override void Socket (params object[] args)
		{
			switch((string)args[0])
			{
				case "socket_main_connect":
				case "socket_server_connect":
					
					args = args[1] as object[];
			
					if((bool)args[0])
					{
						// The step buffers are cleared before the room reconnect, so the check in
						// End sees only commands received afterwards.
						this.Controller.beginStepCommands.Clear();
				
						this.Controller.attackStepCommands.Clear();
				
						this.Controller.defenseStepCommands.Clear();
				
						this.Controller.resultsStepCommands.Clear();
				
						this.Controller.socketRequestQueue.Enqueue(new RoomReconnectRequestCmd(this.Controller));
						
						this.Controller.startTryReconnect = false;
						
						this.ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", new object[]{"multiplayer_game"});
					}
				break;
			}
		}
		
		public override void End (params object[] args)
		{
			switch((string)args[0])
			{
				case "end_room_reconnect":
		
					args = args[1] as object[];
				
					if((bool)args[0])
					{
						Debug.Log(""+this.Controller.beginStepCommands.Count()+" "+this.Controller.attackStepCommands.Count()+" "+this.Controller.defenseStepCommands.Count());
						// Any buffered step command means the game has started, so the leave
						// button is swapped for the white flag button before handing over to the
						// rebuild.
						if(this.Controller.beginStepCommands.Count() > 0 ||  this.Controller.attackStepCommands.Count() > 0 || this.Controller.defenseStepCommands.Count() > 0)
						{
							Debug.Log("IN GAME! SYNC TABLE AND HANDS.");
							
							this.ParentAdvanced.DoGlobalEvent(this, "on_buttons_hide", new object[]{"GameLeaveButton"});
							this.ParentAdvanced.DoGlobalEvent(this, "on_buttons_show", new object[]{"WhiteFlagButton"});
				
							this.Controller.SetActiveLogic("syncmultiplayer", "startmultiplayer");
							
							return;
						}
						
						if(this.Controller.socketNewPlayerConnectQueue.Count > 0)
						{
							// Only one queued response is taken; GAME_WITH_FRIENDS picks
							// invatetoroom over fillroom.
							IResponseCmd cmd = this.Controller.socketNewPlayerConnectQueue.Dequeue();
							
							if(this.Controller.GAME_WITH_FRIENDS)
							{
								this.Controller.SetActiveLogic("invatetoroom", new object[]{cmd});
							}
							else
							{
								this.Controller.SetActiveLogic("fillroom", new object[]{cmd});
							}
							
							return;
						}
						
						// With no step commands and no new player, the state stays active and
						// waits for further events.
						Debug.Log("WAITING 52 CMD!!!");
					}
					else
					{
						this.Controller.startTryReconnect = false;
						this.ParentAdvanced.DoGlobalEvent(this, "on_hide_connecting", new object[]{"multiplayer_game"});
			
						this.Controller.socketRequestQueue.Enqueue(new ExitGameRoomRequestCmd());
			
						this.Controller.SetActiveLogic("exitmultiplayer", new object[0]);
					}
				break;
			}
		}
		
		public override void OnExit (params object[] args)
		{
			// Leaving this state always hides the waiting-players screen.
			this.ParentAdvanced.DoGlobalEvent(this, "on_hide_waiting_players");
		}
	}
}
