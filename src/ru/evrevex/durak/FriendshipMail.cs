/*
 * Adds the other user's name, avatar URL and the self flag to a Mail, all fixed at construction.
 * MailCollection uses self to choose between the incoming and outgoing subclasses.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class FriendshipMail : Mail
	{
		private bool self;

		private string username = string.Empty;

		private string avatarUrl = string.Empty;

		public string UserName
		{
			get
			{
				return username;
			}
		}

		public string AvatarUrl
		{
			get
			{
				return avatarUrl;
			}
		}

		public bool Self
		{
			get
			{
				return self;
			}
		}

		public FriendshipMail(int id, int msgId, string username, string avatarUrl, bool self) : base(id, msgId)
		{
			this.username = username;
			this.avatarUrl = avatarUrl;
			this.self = self;
		}
	}
}
