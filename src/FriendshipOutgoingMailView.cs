/*
 * Shows one outgoing friendship request row. Init sets the name and a localized label, hides the
 * avatar until SetImage runs, and stores this view on the model. Cancel clicks pass the model and
 * the button name to MailController.
 */
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;

public class FriendshipOutgoingMailView  : MonoBehaviour  {
	

	public Text username;
    public Text msg;
    public RawImage avatar;
    public Button cancelBtn;

	MailController controller;
	IMail model;
	
	public void Init(MailController c, IMail m) {
		controller = c;
		model = m;
        username.text = ((FriendshipMail)m).UserName;
		msg.text = TextManager.GetString("OUTGOING INVITE");
        avatar.enabled = false;
		((FriendshipOutgoingMail)model).View = this;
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
