/*
 * Tracks friend invitations for seats at the table. The FriendCollection holds the friend list,
 * filled from a JSON response or from two lists. handsInvate pairs each pending or joined friend
 * with the seat index it was invited to. Invites go out through the parent's socket request queue,
 * and every UI change is raised as a global event on the parent. OnItemClick uses the seat stored
 * by ShowFriends(int); timers, joins, leaves and server confirmations then update or drop the
 * matching pair.
 */
namespace ru.evrevex.durak
{
    using System;
    using System.Collections.Generic;
    using LitJson;

    public class GameFriendsListController
    {
	    public MainGameController parent;
         
		/// <summary>
		/// Each entry is { friend, seat index }. OnItemClick adds one only for a seat that has no
		/// entry yet.
		/// </summary>
		private List<Object[]> handsInvate  = new List<Object[]>();
		public FriendCollection friends;
		/// <summary>
		/// Holds -1 when no seat is selected; ShowFriends(int) sets it and HideFriends resets it.
		/// </summary>
		public int indexPlayerHand = -1;

		public GameFriendsListController (MainGameController _parent)
        {
	        parent = _parent;
			friends = new FriendCollection ();
			handsInvate = new List<object[]> ();
        }

		public void	 GetFriendsRequest()
		{
			parent.socketRequestQueue.Enqueue (new GetFriendsCmd (1));
		}

		public void FillCollection (string response)
		{
			JsonData fs = LitJson.JsonMapper.ToObject (response);
			// The collection is refreshed after the JSON friends are added; the list overload
			// below adds without refreshing.
			friends.Add (fs);
			friends.RefreshFriends ();
		}

		public void FillCollection (List<Object> response, List<Object> ids)
		{
			friends.Add (response, ids);
		}

		public void ShowFriends(int index)
		{
			Debug.Log ("->> " + friends.Count + " " + index);
			indexPlayerHand = index;
			SetFocusOnItem (index);
			SetFocusOnHand (index);
			parent.DoGlobalEvent (this, "on_hide_waiting_players");
			parent.DoGlobalEvent (this, "on_show_message", "game_friends_list", TextManager.GetString ("INVITE FRIENDS"));
		}

		public void ShowFriends()
		{
			parent.DoGlobalEvent (this, "on_friend_list_normalized", "social_list");
			parent.DoGlobalEvent (this, "on_show_message", "social_friends_list", TextManager.GetString ("INVITE FRIENDS"));
		}

		public void HideFriends()
		{
			indexPlayerHand = -1;
			SetFocusOnHand (-1);
			parent.DoGlobalEvent (this, "on_hide_message", "game_friends_list");
			parent.DoGlobalEvent (this, "on_show2_waiting_players");
		}

		public void OnItemClick(IFriend f)
		{
			Debug.Log (" + ");
			// A seat that already has a pending or joined friend accepts no new invite.
			if (isRequesting (indexPlayerHand))
				return;
			Debug.Log (" ++ " + ((FriendToInvate)f).IsInvated);
			// The first click marks the friend as requested, records the seat, starts its timer
			// and queues the invite command. A click on an already invited friend clears the flag
			// and restores the saved online status.
			if (!((FriendToInvate)f).IsInvated) {
				((FriendToInvate)f).IsInvated = true;
				((FriendToInvate)f).Status = FriendToInvate.OnlineStatus.request;
				handsInvate.Add (new Object[]{ f, indexPlayerHand });
				SetFocusOnItem (indexPlayerHand);
				ShowTimerOnRequest (indexPlayerHand, f.Name);
				parent.socketRequestQueue.Enqueue (new InvateFriendToGameCmd (f.Id, indexPlayerHand));
			} else {
				((FriendToInvate)f).IsInvated = false;
				((FriendToInvate)f).Status = ((FriendToInvate)f).saveOnlineStatus;
			}

		}



		public void OnSocialItemClick(IFriend f)
		{
			parent.DoGlobalEvent (this, "on_invite_vk_friend", f.Id);
		}

		private void SetFocusOnHand(int index)
		{
			// The seat index is shifted down by one before sending, so seat 1 is sent as 0 and the
			// -1 from HideFriends as -2.
			parent.DoGlobalEvent (this, "on_set_focus_on_hand", new object[] {index - 1, "game_list" });
		}

		private void SetFocusOnItem (int index)
		{
			// Sets focus on the friend invited to this seat and clears it on every other entry.
			foreach (Object[] item in handsInvate) {
				if ((int)item [1] == index) {
					((FriendToInvate)item [0]).IsFocus = true;
				} else {
					((FriendToInvate)item [0]).IsFocus = false;
				}
			}
		}

		public bool isRequesting (int index)
		{
			foreach (Object[] item in handsInvate) {
				if ((int)item [1] == index) {
					return true;
				}
			}
			return false;
		} 

		public void OnUpdate(float dTime)
		{
		}

		public void TimerIsOver (IFriend f)
		{
			Debug.Log ("++ **** timer is over *** ++");
			((FriendToInvate)f).IsInvated = false;
			((FriendToInvate)f).IsFocus = false;
			((FriendToInvate)f).Status = ((FriendToInvate)f).saveOnlineStatus;
			RemoveFromHandsInvate (f);
		}

		private void RemoveFromHandsInvate (IFriend f)
		{
			Object[] itemToRemove = null;
			// The entry is removed after the loop because a List cannot change while foreach
			// enumerates it; the seat is also reset to the invite prompt.
			foreach (Object[] item in handsInvate) {
				if ((IFriend)item [0] == f) {
					itemToRemove = item;
					parent.DoGlobalEvent (this, "on_hand_set_player_info", new object[]{ (int)item [1], TextManager.GetString ("INVITE FRIEND..."), "invate" });
					break;
				}
			}
			if (itemToRemove != null) {
				handsInvate.Remove (itemToRemove);
			}
		}


		public void SetJoinFriend (int index)
		{
			foreach (Object[] item in handsInvate) {
				if ((int)item [1] == index) {
					((FriendToInvate)item [0]).IsJoin = true;
				}
			}
		}

		public void SetLeaveFriend (int index)
		{
			Object[] itemToRemove = null;
			Debug.Log (index + " " + handsInvate.Count);
			foreach (Object[] item in handsInvate) {
				Debug.Log ((int)item [1]);
				// Leaving clears the join, invite and focus flags, restores the saved status and
				// frees the seat. Unlike TimerIsOver, it raises no seat reset event.
				if ((int)item [1] == index) {
					((FriendToInvate)item [0]).IsJoin = false;
					((FriendToInvate)item [0]).IsInvated = false;
					((FriendToInvate)item [0]).IsFocus = false;
					((FriendToInvate)item [0]).Status = ((FriendToInvate)item [0]).saveOnlineStatus;
					itemToRemove = item;
					break;
				}
			}
			if (itemToRemove != null) {
				handsInvate.Remove (itemToRemove);
			}
		}

		private void ShowTimerOnRequest (int index, string name)
		{
			parent.DoGlobalEvent (this, "on_hand_set_player_info", new object[]{ index, name, "request" });
			// The seat's running timer is stopped before the request timer starts.
			parent.DoGlobalEvent (this, "on_stop_timer", index);
			parent.DoGlobalEvent (this, "on_start_request_timer", new object[]{ index, "attack" });
		}

		public void Clear ()
		{
			// Only empties the friend collection; handsInvate and indexPlayerHand keep their
			// values.
			friends.RemoveAll ();
		}

		public void  CheckPlayerInvite (string response)
		{
			IFriend item = null;
			// The response is split on '|', with the third field as the friend id and the fourth
			// as the seat index. Example: "a|b|42|2" gives friend 42 at seat 2.
			int friendId = int.Parse(response.Split('|')[2]);      
			int indexInGame = int.Parse (response.Split ('|') [3]);
	
			Debug.Log ("CheckPlayerInvite " + friendId + " " + indexInGame);
			foreach (Object[] it in handsInvate) {
				if (((IFriend)it [0]).Id == friendId) {
					item = (IFriend)it [0];
					break;
				}
			}
			if (item == null)
				return;
			// Any earlier entry for this friend is cleared first, then re-added under the seat
			// reported by the server, so the friend ends up recorded once. If no matching friend
			// is pending, nothing is recorded.
			TimerIsOver (item);
	        
	        
			handsInvate.Add (new Object[]{ item, indexInGame });


			((FriendToInvate)item).IsInvated = true;                 
			((FriendToInvate)item).IsJoin = true;
		}

    }
}
