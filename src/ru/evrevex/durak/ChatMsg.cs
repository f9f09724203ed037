/*
 * A selectable preset chat message identified by id and tag, which saves the whole message set
 * through its controller whenever its selection changes.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class ChatMsg : IChatMsg
	{
		public ChatMsgController controller;
		
		private int id;
		private string tag;
		private string msg;
		private bool isSelected;
		
		public ChatMsg (int _id, string _tag, string _msg, bool _isSelected)
		{
			this.id = _id;
			this.tag = _tag;
			this.msg = _msg;
			this.isSelected = _isSelected;
		}
		
		public int Id
		{
			get
			{
				return this.id;
			}
		}

		public string Tag	
		{
			get
			{
				return this.tag;
			}
		}

		public string Msg
		{
			get
			{
				return this.msg;
			}
		}

		public bool IsSelected
		{
			get
			{
				return this.isSelected;
			}
			
			// The controller must be assigned before this setter runs, because it calls Save on
			// it; ChatMsgController.Add assigns it for every message it creates.
			set
			{
				this.isSelected = value;
				
				this.controller.Save();
			}
		}
	}
}
