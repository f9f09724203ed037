/*
 * Extends Friend with an online status, invite, focus and join flags and an attached list-item
 * view, and each setter raises its own event with the new value. Server codes map 0 to online, 1
 * to ingame and anything else to empty, so that mapping never produces request. After each
 * mapping, saveOnlineStatus copies the status.
 */
using LitJson;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class FriendToInvate : Friend
	{
		public enum OnlineStatus
		{
			empty,
			online,
			ingame,
			request
		}

		private FriendsListItemView view;

		private OnlineStatus status;

		public OnlineStatus saveOnlineStatus;

		private bool isInvated;

		private bool isFocus;

		private bool isJoin;

		public event MainGameController.DChanged OnIsInvatedChanged;

		public event MainGameController.DChanged OnStatusChanged;

		public event MainGameController.DChanged OnFocusChanged;

		public event MainGameController.DChanged OnJoinChanged;

		public FriendsListItemView View
		{
			get
			{
				return view;
			}
			set
			{
				view = value;
			}
		}

		public OnlineStatus Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
				OnStatusChanged(new object[]
				{
					value
				});
			}
		}

		public bool IsInvated
		{
			get
			{
				return isInvated;
			}
			set
			{
				isInvated = value;
				OnIsInvatedChanged(new object[]
				{
					value
				});
			}
		}

		public bool IsFocus
		{
			get
			{
				return isFocus;
			}
			set
			{
				isFocus = value;
				OnFocusChanged(new object[]
				{
					value
				});
			}
		}

		public bool IsJoin
		{
			get
			{
				return isJoin;
			}
			set
			{
				isJoin = value;
				OnJoinChanged(new object[]
				{
					value
				});
			}
		}

		public FriendToInvate(int id, string name, string avatarUrl, int status) : base(id, name, avatarUrl, false)
		{
			// Only OnIsInvatedChanged gets an empty handler. The other events need a subscriber
			// before their setters run, or invoking the null event throws.
			OnIsInvatedChanged += delegate (object[] args)
			{
			};
			// The fields are assigned directly, so construction raises no events.
			isInvated = false;
			isFocus = false;
			isJoin = false;
			switch (status)
			{
			case 0:
				this.status = OnlineStatus.online;
				break;
			case 1:
				this.status = OnlineStatus.ingame;
				break;
			default:
				this.status = OnlineStatus.empty;
				break;
			}
			saveOnlineStatus = this.status;
		}

		public void SetStatus(int status)
		{
			switch (status)
			{
			case 0:
				Status = OnlineStatus.online;
				break;
			case 1:
				Status = OnlineStatus.ingame;
				break;
			default:
				Status = OnlineStatus.empty;
				break;
			}
			// The Status setter runs first, so OnStatusChanged handlers still see the previous
			// value in saveOnlineStatus.
			saveOnlineStatus = this.status;
		}
	}
}
