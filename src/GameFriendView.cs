/*
 * Displays one friend row. Init copies the friend's name, maps its online status to a status slot,
 * and registers the row on the model so the model's show and status events keep it current. Slot 0
 * means online and slot 1 means in game, and each slot indexes statusTest, icons and colors at the
 * same position. Any other status hides the status block. Clicks are passed to the owning
 * FriendsController together with this row's model.
 */
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;

public class GameFriendView : MonoBehaviour
{
	public Text username, onlineState;
	public RawImage avatar;
	public Button cancelBtn;
	public GameObject statusContainer;
	public Image onlineStateIcon;
	public Sprite[] icons;
	public Color32[] colors;

	private FriendsController controller;
	private IFriend model;
	private string[] statusTest = new []{ "ONLINE", "IN GAME" };

	public void Init (FriendsController c, IFriend m)
	{
		controller = c;
		model = m;

		username.text = m.Name;
		// The avatar stays hidden until SetImage supplies a texture.
		avatar.enabled = false;

		switch (((GameFriend)m).Status) {
		case GameFriend.OnlineStatus.ingame:
			SetStatus (1);
			break;
		case GameFriend.OnlineStatus.online:
			SetStatus (0);
			break;
		default:
			SetStatus (-1);
			break;
		}

		((GameFriend)model).View = this;
		((GameFriend)model).OnShowChange += HandleOnShowChange;
		((GameFriend)model).OnStatusChanged += HandleOnStatusChanged;
	}

	void HandleOnStatusChanged (object[] args)
	{
		switch ((GameFriend.OnlineStatus)args[0]) {
		case GameFriend.OnlineStatus.ingame:
			SetStatus (1);
			break;
		case GameFriend.OnlineStatus.online:
			SetStatus (0);
			break;
		default:
			SetStatus (-1);
			break;
		}
	}

	public void OnClickBtn (string nameBtn)
	{
		controller.OnItemClickBtn (model);
	}

	public void Destroy ()
	{
		Destroy (gameObject, 0.1f);
	}

	private void SetStatus(int status)
	{
		// Slot -1 hides the text, the icon and their container together.
		if (status > -1) {
			statusContainer.SetActive (true);
			onlineState.enabled = true;
			onlineStateIcon.enabled = true;
			onlineState.text = TextManager.GetString (statusTest [status]);
			onlineStateIcon.sprite = icons [status];
			onlineStateIcon.color = colors [status];
			onlineState.color = colors [status];
			onlineStateIcon.SetNativeSize ();
		} else {
			onlineState.enabled = false;
			onlineStateIcon.enabled = false;
			statusContainer.SetActive (false);
		}
	}

	void HandleOnShowChange (object[] args)
	{
		// The model's show event toggles the whole row, hiding it without destroying it.
		this.gameObject.SetActive ((bool)args [0]);
	}

	public void SetImage (Texture image)
	{
		if (avatar != null) {
			avatar.enabled = true;
			avatar.texture = image;
		}
	}
}
