/*
 * Shows one incoming friendship request row. Init fills in the name and a localized label, hides
 * the avatar until SetImage supplies one, and links the model back to this view. Confirm, reject
 * and block clicks pass the model and the button's name to MailController.
 */
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;

public class FriendshipIncomingMailView  : MonoBehaviour  {

	public Text username;
	public Text msg;
	public RawImage avatar;

	public Button confirmBtn;
	public Button rejectBtn;
	public Button blockBtn;



	MailController controller;
	IMail model;
	
	public void Init(MailController c, IMail m) {
		controller = c;
		model = m;
		username.text = ((FriendshipMail)m).UserName;
		msg.text = TextManager.GetString("INCOMING INVITE");
        avatar.enabled = false;
		((FriendshipIncomingMail)model).View = this;
	}
	
	
	public void OnClickBtn(string nameBtn) {
		controller.OnItemClickBtn(model, nameBtn);
	}


    public void SetImage(Texture image)
    {
        if (avatar != null)
        {
            avatar.enabled = true;
            avatar.texture = image;
        }
    }

    public void Destroy()
    {
        Destroy(gameObject, 0.1f);
    }

}
