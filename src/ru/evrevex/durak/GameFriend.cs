/*
 * A friend entry with a three-state online status and an attached GameFriendView. The constructor
 * maps the server code silently: 0 to online, 1 to ingame, anything else to empty. SetStatus
 * applies the same mapping through the Status setter, which raises OnStatusChanged, so a
 * subscriber must be attached before it is called.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class GameFriend : Friend
	{
		public enum OnlineStatus
		{
			empty,
			online,
			ingame
		}

		private GameFriendView view;

		private OnlineStatus status;

		public event MainGameController.DChanged OnStatusChanged;

		public GameFriendView View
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

		public GameFriend(int id, string name, string avatarUrl, int status) : base(id, name, avatarUrl, false)
		{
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
		}
	}
}
