/*
 * A friendship mail with a settable FriendshipOutgoingMailView reference; MailCollection creates
 * it for msg_id 1 when self is true.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class FriendshipOutgoingMail : FriendshipMail
	{
		private FriendshipOutgoingMailView view;

		public FriendshipOutgoingMailView View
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

		public FriendshipOutgoingMail(int id, int msgId, string username, string avatarUrl, bool self) : base(id, msgId, username, avatarUrl, self)
		{
		}
	}
}
