/*
 * Renders one blocked-friend entry. Init fills the name, registers the view as the model's View
 * and follows the model's OnShowChange to show or hide itself. Clicks hand the model back to the
 * FriendsController.
 */
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;
using ru.evrevex.logic;

public class BlockFriendView : MonoBehaviour 
{
	public Text username;
	public RawImage avatar;
	public Button cancelBtn;

	private FriendsController controller;
	private IFriend model;

	public void Init(FriendsController c, IFriend m)
	{
		controller = c;
		model = m;
		username.text = m.Name;
		// The avatar stays hidden until SetImage supplies a texture.
		avatar.enabled = false;
		((BlockFriend)model).View = this;
		((BlockFriend)model).OnShowChange += HandleOnShowChange;
	}

	public void OnClickBtn(string nameBtn)
	{
		// Every button reports the same model; nameBtn is not read.
		controller.OnItemClickBtn(model);
	}

	public void Destroy()
	{
		Destroy(this.gameObject, 0.1f);
	}

    private void HandleOnShowChange (object[] args)
    {
        gameObject.SetActive((bool)args[0]);
    }

    public void SetImage(Texture image)
    {
        if (avatar != null)
        {
            avatar.enabled = true;
            avatar.texture = image;
        }
    }
}
