/*
 * Drives one kind of system message, chosen by msgType, from global events, and reports when a
 * show or hide finishes to the active logic. Several instances can listen to the same controller.
 * Most cases act only when the event's first argument equals this instance's msgType, so each
 * event reaches just the matching message.
 */
using System;
using UnityEngine;
using ru.evrevex.logic;

public class SystemMessageAssigner : AssignerBase, IAssigner
{
	/// <summary>
	/// Set per instance; it is compared with args.Args[0] and decides whether result events use the
	/// pause variants.
	/// </summary>
	public string msgType;

	protected override void HandleOnGlobalEvent(System.Object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
		case "on_show_message":
			// The first argument must be the message type as a string; a value that is not a
			// string makes the cast throw.
			if ((string)args.Args[0] == msgType) {
			
				Do ("Show", args.Args);

			}
			break;
			
			case "on_show_message_and_hide":
			if( (string)args.Args[0] == msgType )
			{
				
				Do ("ShowAndHide", args.Args);
				
			}
			break;
			
			case "on_hide_message":
			if( (string)args.Args[0] == msgType )
			{
				
				// Hide is invoked with nothing beyond the name.
				Do ("Hide");
				
			}
			break;
			
			case "on_set_game_result":
			if( (string)args.Args[0] == msgType )
			{
				Do( "SetResult", args.Args );
				
			}
			break;
			
			case "on_set_loading_tips":
			
			// There is no msgType check here, so every message instance reacts to loading tips.
			Do("SetAdvice");
			
			break;
			
			case "on_set_game_result_timer":
			if( (string)args.Args[0] == msgType )
			{
				Do( "SetTimer", args.Args );
				
			}
			break;
			
			case "on_set_game_result_buttons":
			if( (string)args.Args[0] == msgType )
			{
				Do( "SetButtons", args.Args );
				
			}
			break;

			case "on_sound_enable_changed":
			if( (string)args.Args[0] == msgType )
			{
				Do( "ChangeSoundEnable", args.Args );
				
			}
			break;

			case "on_action_button_place_changed":
			if( (string)args.Args[0] == msgType )
			{
				Do( "ChangeActionButtonPlace", args.Args );
				
			}
			break;

			case "on_turn_changed":
			if( (string)args.Args[0] == msgType )
			{
				Do( "ChangeTurn", args.Args );
				
			}
			break;

			case "on_draw_changed":
			if( (string)args.Args[0] == msgType )
			{
				Do( "ChangeDraw", args.Args );
				
			}
			break;

			case "on_save_filters_changed":
			if( (string)args.Args[0] == msgType )
			{
				Do( "ChangeSaveFilters", args.Args );
				
			}
			break;

			case "on_set_medals_reward":
			if( (string)args.Args[0] == msgType )
			{
				Do( "SetMedalsReward", args.Args );
				
			}
			break;

			case "on_collected_medals_reward":
			if( (string)args.Args[0] == msgType )
			{
				Do( "CollectedMedalsReward", args.Args );
				
			}
			break;
		}
	}
	
	
	
	protected override void HandleOnResult(System.Object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
		case "EventOnSystemMessageShowEnd":
			switch(msgType)
			{
			// Pause messages report under mod_ names; every other type reports under end_ names.
			case "game_pause":
				
				SendActiveLogic("mod_message_show", args.Args);
				
				break;
				
			default:

				SendActiveLogic("end_message_show", args.Args);
				break;
			}
			break;
			
			case "EventOnSystemMessageHideEnd":
			switch(msgType)
			{
			case "game_pause":
				
				SendActiveLogic("mod_message_hide", args.Args);
				
				break;
				
			default:
				
				// Passes this instance's msgType instead of the event arguments.
				SendActiveLogic("end_message_hide", msgType);
				break;
			}
			break;


			
			case "EventOnSystemMessageHideDelayEnd":
			// Sent for every msgType, with no arguments.
			SendActiveLogic("end_message_hide_delay");	
			
			break;
	

		}
		
	}
}
