/*
 * Holds a friend for an invite list, with its list view and whether an invite was sent. The status
 * argument is not passed on, and the base always gets false. Setting IsInvated raises
 * OnIsInvatedChanged with the new value, even when the value is unchanged.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class SocialFriendToInvate: Friend {

		public event MainGameController.DChanged OnIsInvatedChanged;

		private SocialFriendsListItemView view;
		private bool isInvated;
		
		public SocialFriendToInvate (int id, string name, string avatarUrl, int status) : base(id, name, avatarUrl, false) {
			this.isInvated = false;
		}
		
		public SocialFriendsListItemView View {
			get { return this.view; }
			set { this.view = value; }
		}
		
		public bool IsInvated {
			get {return this.isInvated;}
			set { 
				isInvated = value;
				OnIsInvatedChanged(new object[]{value});
			}
		}
	}
	
}
