/*
 * Holds a fixed id and the msgId type code that MailCollection sorts by, with 0 for system mail
 * and 1 for friendship mail.
 */
using LitJson;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class Mail : IMail
	{
		private int id;

		private int msgId;

		public int Id
		{
			get
			{
				return id;
			}
		}

		public int MsgId
		{
			get
			{
				return msgId;
			}
		}

		public Mail(int id, int msgId)
		{
			this.id = id;
			this.msgId = msgId;
		}
	}
}
