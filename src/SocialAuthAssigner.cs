/*
 * Routes social-network requests from the logic layer to view handlers through Do. This covers
 * authentication, sharing, friend import and friend lists, invites and group joins. Results from
 * the view return to the active logic as end_* names, and unknown names are dropped in both
 * switches.
 */
using UnityEngine;



using ru.evrevex.logic;



public class SocialAuthAssigner : AssignerBase, IAssigner
{
	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
		switch (args.EventName) 
		{
		// The auth events and on_share_fb call Do with the handler name only, so any args.Args is
		// not passed on.
		case "on_auth_vk": 
			Do("AuthenticateVK"); 
			break;
		case "on_auth_fb": 
			Do("AuthenticateFB");
			break;
		case "on_auth_g+": 
			Do("AuthenticateGPlus");
			break;
		case "on_auth_gc": 
			Do("AuthenticateGameCenter");
			break;
		case "on_share_fb": 
			Do("ShareFB");
			break;
		case "on_share_vk": 
			// The other share, friend, invite and group events pass their arguments through
			// unchanged.
			Do("ShareVK", args.Args);
			break;
		case "on_share_fb_mreward":
			Do("ShareFBMedalsReward", args.Args);
			break;
		case "on_share_vk_mreward":
			Do("ShareVKMedalsReward", args.Args);
			break;
		case "on_import_vk_friends":
			Do("ImportVKFriends", args.Args);
			break;
		case "on_import_fb_friends":
			Do("ImportFBFriends", args.Args);
			break;
		case "on_get_vk_friends":
			Do("GetVKFriends", args.Args);
			break;
		case "on_get_fb_friends":
			Do("GetFBFriends", args.Args);
			break;
		case "on_invite_vk_friend":
			Do("InviteVKFriend", args.Args);
			break;
		case "on_join_vk_group":
			Do("JoinVkGroup", args.Args);
			break;
		}
	}

	protected override void HandleOnResult(object sender, LogicEventArgs args)
	{
		switch (args.EventName) 
		{
		// Success and failure of each operation map to separate end names, so the active logic can
		// branch on the outcome.
		case "EventAuthed":
		SendActiveLogic(
			"end_auth_ok",
			args.Args
			);
			break;
		// Failures in authentication, data fetching and sharing each get their own end name.
		case "EventAuthedFAILED":
			SendActiveLogic(
				"end_auth_fail",
				args.Args
				);
			break;
		case "EventGetDataFAILED":
			SendActiveLogic(
				"end_data_fail",
				args.Args
			);
			break;
		case "EventShareFAILED":
			SendActiveLogic(
					"end_share_fail",
					args.Args
					);
			break;
		case "EventSharedOK":
			SendActiveLogic(
				"end_share_ok",
				args.Args
			);
			break;
		case "EventImportFriends":
			SendActiveLogic(
				"end_import_friends",
				args.Args
			);
			break;
		case "EventJoinVkGroup":
			SendActiveLogic(
				"end_join_vk_group",
				args.Args
			);
			break;
		case "EventLogoutOK":
			SendActiveLogic(
				"end_logout_ok",
				args.Args
			);
			break;
		case "EventGetVkFriends":
			SendActiveLogic(
				"end_get_vk_friends",
				args.Args
			);
			break;
		case "EventRequestOK":
			SendActiveLogic(
	            "end_request_ok",
	            args.Args
	        );
			break;
		default:
			
			break;
		}
	}
}
