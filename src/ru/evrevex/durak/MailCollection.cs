/*
 * Keeps received mail as IMail objects and raises OnAdded and OnRemoved for changes. Add reads
 * msg_id from JsonData: 0 makes a SystemMail, 1 makes a friendship mail chosen by self, and other
 * values are ignored. A duplicate id is skipped but still recorded. RefreshSystemMail and
 * RefreshRequestMail then drop mails of their type whose id was not recorded, so tmpSystemMails
 * and tmpRequestMails must be assigned before Add runs.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class MailCollection : MonoBehaviour
	{
		public List<IMail> mails = new List<IMail>();

		public List<int> tmpSystemMails;

		public List<int> tmpRequestMails;

		public event MainGameController.DChanged OnAdded;

		public event MainGameController.DChanged OnRemoved;

		public IMail this[int index]
		{
			get
			{
				return mails[index];
			}
			protected set
			{
				mails[index] = value;
			}
		}

		public MailCollection()
		{
			// The empty handlers keep both events non-null, so they can be raised without checks.
			OnAdded += delegate (object[] args)
			{
			};
			OnRemoved += delegate (object[] args)
			{
			};
		}

		public int Count()
		{
			return mails.Count;
		}

		public void Add(JsonData m)
		{
			switch ((int)m["msg_id"])
			{
			case 0:
				if (!IsAdded((int)m["id"]))
				{
					SystemMail systemMail = new SystemMail((int)m["id"], (int)m["msg_id"], (string)m["text"], (string)m["title"], (string)m["banner"], (int)m["action"], (string)m["action_data"]);
					mails.Add(systemMail);
					OnAdded(new object[]
					{
						systemMail
					});
				}
				tmpSystemMails.Add((int)m["id"]);
				break;
			case 1:
				if (!IsAdded((int)m["id"]))
				{
					if ((bool)m["self"])
					{
						FriendshipOutgoingMail friendshipOutgoingMail = new FriendshipOutgoingMail((int)m["id"], (int)m["msg_id"], (string)m["username"], (string)m["avatar"], (bool)m["self"]);
						mails.Add(friendshipOutgoingMail);
						OnAdded(new object[]
						{
							friendshipOutgoingMail
						});
					}
					else
					{
						FriendshipIncomingMail friendshipIncomingMail = new FriendshipIncomingMail((int)m["id"], (int)m["msg_id"], (string)m["username"], (string)m["avatar"], (bool)m["self"]);
						mails.Add(friendshipIncomingMail);
						OnAdded(new object[]
						{
							friendshipIncomingMail
						});
					}
				}
				tmpRequestMails.Add((int)m["id"]);
				break;
			}
		}

		public void RefreshSystemMail()
		{
			List<IMail> list = new List<IMail>();
			foreach (IMail mail in mails)
			{
				Debug.Log(mail.Id + " " + tmpSystemMails.IndexOf(mail.Id));
				// Only type 0 is checked here, so friendship mails survive a system refresh.
				if (mail.MsgId == 0 && tmpSystemMails.IndexOf(mail.Id) == -1)
				{
					list.Add(mail);
				}
			}
			// Removal waits until enumeration ends, because Remove changes the mails list.
			while (list.Count > 0)
			{
				Remove(list[0]);
				list.Remove(list[0]);
			}
		}

		public void RefreshRequestMail()
		{
			List<IMail> list = new List<IMail>();
			foreach (IMail mail in mails)
			{
				Debug.Log(mail.Id + " " + tmpRequestMails.IndexOf(mail.Id));
				if (mail.MsgId == 1 && tmpRequestMails.IndexOf(mail.Id) == -1)
				{
					list.Add(mail);
				}
			}
			while (list.Count > 0)
			{
				Remove(list[0]);
				list.Remove(list[0]);
			}
		}

		public void Remove(IMail m)
		{
			mails.Remove(m);
			OnRemoved(new object[]
			{
				m
			});
		}

		/// <summary>
		/// Comma-joins the ids of type 0 mails: ids 4 and 9 give "4,9", and with no such mail the
		/// result is an empty string.
		/// </summary>
		public string GetSystemMailId()
		{
			string text = string.Empty;
			int num = 0;
			foreach (IMail mail in mails)
			{
				if (mail.MsgId == 0)
				{
					text = text + mail.Id + ",";
					num++;
				}
			}
			if (num > 0)
			{
				return text.Substring(0, text.Length - 1);
			}
			return string.Empty;
		}

		private bool IsAdded(int id)
		{
			foreach (IMail mail in this.mails)
			{
				if (mail.Id == id)
				{
					return true;
				}
			}
			return false;
		}

		public void Clear()
		{
			mails.Clear();
		}

		/// <summary>
		/// Raises OnRemoved for every mail and then clears; Clear alone raises no events.
		/// </summary>
		public virtual void RemoveAll()
		{
			for (int i = 0; i < mails.Count; i++)
			{
				OnRemoved(new object[]
				{
					mails[i]
				});
			}
			Clear();
		}
	}
}
