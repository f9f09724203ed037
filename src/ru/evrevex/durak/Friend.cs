/*
 * Holds a fixed id, name and avatar URL plus two mutable flags. Setting IsShow raises OnShowChange
 * with the new value, while setting IsBlocked raises nothing.
 */
using LitJson;
using UnityEngine;

namespace ru.evrevex.durak
{
	public class Friend : IFriend
	{
		private int id;

		private string name;

		private string avatarUrl;

		private bool isBlocked;

		private bool isShow;

		public event MainGameController.DChanged OnShowChange;

		public bool IsBlocked
		{
			get
			{
				return isBlocked;
			}
			set
			{
				isBlocked = value;
			}
		}

		public bool IsShow
		{
			get
			{
				return isShow;
			}
			set
			{
				isShow = value;
				OnShowChange(new object[]
				{
					value
				});
			}
		}

		public int Id
		{
			get
			{
				return id;
			}
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public string AvatarUrl
		{
			get
			{
				return avatarUrl;
			}
		}

		public Friend(int id, string name, string avatarUrl, bool isBlocked)
		{
			this.id = id;
			this.name = name;
			this.avatarUrl = avatarUrl;
			this.isBlocked = isBlocked;
			// New friends start shown. The field is set directly, so the constructor raises no
			// OnShowChange.
			isShow = true;
		}
	}
}
