/*
 * Fills an invitation panel from a wrapped argument array. A 1-based avatar number picks the
 * sprite from avatars, the second element is the name, and a status code picks the message. The
 * send button is enabled only for codes other than 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;
#pragma warning disable 219

public class FriendInvitationView : GameComponentBase, IGameComponent {
	public Image avaImage;
	public Text nameText;
	public Text msgText;
	public Image[] avatars;
	public Button sendBtn;

	public void SetInfo (params object[] args) {
		args = args[0] as object[];
		avaImage.sprite = avatars[(int)args [0] - 1].sprite;
		nameText.text = (string)args [1];
		switch ((int)args [2]) {
		case 0:
			msgText.text = TextManager.GetString("friend_invitation_mes1");
			sendBtn.interactable = false;
			break;
		case 1:
			msgText.text = TextManager.GetString("friend_invitation_mes2");
			sendBtn.interactable = false;
			break;
		default:
			msgText.text = TextManager.GetString("friend_invitation_mes3");
			sendBtn.interactable = true;
			break;
		}
	}
}
