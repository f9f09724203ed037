/*
 * A friendship mail with a settable FriendshipIncomingMailView reference; MailCollection creates
 * it for msg_id 1 when self is false.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class FriendshipIncomingMail : FriendshipMail
	{
		private FriendshipIncomingMailView view;

		public FriendshipIncomingMailView View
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

		public FriendshipIncomingMail(int id, int msgId, string username, string avatarUrl, bool self) : base(id, msgId, username, avatarUrl, self)
		{
		}
	}
}
