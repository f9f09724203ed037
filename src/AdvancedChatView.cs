/*
 * Displays a scrolling in-game chat bound to an AdvancedChatController. Init unwraps the
 * controller, subscribes to its message collection and prepares per-seat name and avatar tables.
 * After that, each added message is instantiated as an item under content, and each removed
 * message has its view destroyed. Reposition scrolls to the newest item and trims the collection
 * once it passes LIMIT_CHAT_MSG, which fires the removal handler. Show and Hide play slide
 * animations; the "hide" animation trigger disables the canvas and parks the view far above the
 * screen until Show restores the position saved in Start.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class AdvancedChatView : GameComponentBase, IGameComponent
{
	public Canvas mainCanvas;
	public GameObject topPanel;
	public GameObject bottomObject;
	public Image bg;
	public InputField inputField;
	public GameObject content;
	public ScrollRect scroll;
	public ShowOffEmoji emojiCreator;

	private AdvancedChatController controller;
	private Vector3 mainPosition;
	/// <summary>
	/// Sender tables are indexed by a message's SenderIndex, and slot 0 belongs to the local
	/// player.
	/// </summary>
	private string[] senderNames;
	private Sprite[] senderAvatars;
	/// <summary>
	/// Largest number of messages kept; Reposition removes the oldest once the count goes above it.
	/// </summary>
	private int LIMIT_CHAT_MSG = 30;

	public override event DLogicEvent OnResult;

	private void Start()
	{
		mainPosition = this.transform.position;
		Hide();
	}

	public void Init(params object[] args)
	{
		Debug.Log ("++++ INIT ADVANCED CHAT VIEW ++++");
		// The arguments arrive wrapped: args[0] is itself the object[] whose first element is the
		// controller.
		args = args[0] as object[];

		controller = (AdvancedChatController)args[0];

		controller.collection.OnAdded += HandleOnAdded;
		controller.collection.OnRemoved += HandleOnRemoved;

		// Both tables are sized to CountPlayers, so every SenderIndex must be below that count.
		senderAvatars = new Sprite[controller.parent.CountPlayers];

		for (int i = 1; i < senderAvatars.Length; i++) {
			senderAvatars[i] = StaticHelpers.DefaultAvatar;
		}
		// Seat 0 gets the player's own avatar; the other seats keep the default until
		// SetSenderAvatar replaces them.
		senderAvatars [0] = StaticHelpers.MyAvatar;

		senderNames = new string[controller.parent.CountPlayers];

		// Names start empty, so items created before SetSenderName runs show a blank sender.
		for (int i = 0; i < senderNames.Length; i++) {
			senderNames[i] = string.Empty;
		}
	}

	private void HandleOnAdded (params object[] args)
	{
		CreateItem ((AdvancedChatMsg)args [0]);
	}

	private void HandleOnRemoved (params object[] args)
	{
		((AdvancedChatMsg)args [0]).View.Destroy ();
	}

	public void CreateItem(AdvancedChatMsg msg)
	{
		GameObject item = (GameObject)Instantiate(Resources.Load("AdvancedChatItem"));
		item.transform.SetParent(content.transform, false);
		item.GetComponent<AdvancedChatItemView>().SetData(msg, senderNames[msg.SenderIndex], senderAvatars[msg.SenderIndex], msg.Text, msg.SenderIndex, this);
		StartCoroutine(Reposition());
	}

	public IEnumerator Reposition()
	{
		// The short wait lets the new item enter the layout before scrolling; a normalized
		// position of 0 is the bottom of the scroll area.
		yield return new WaitForSeconds(0.05f);
		scroll.verticalNormalizedPosition = 0;

		// Only one message is removed per call: at 31 messages index 0 is removed, which raises
		// OnRemoved and destroys that item's view.
		if (controller.collection.Count () > LIMIT_CHAT_MSG)
				controller.collection.Remove (controller.collection [0]);
	}

	public void Show(params object[] args)
	{
		if (mainCanvas != null)
			mainCanvas.enabled = true;

		this.transform.position = mainPosition;
		topPanel.GetComponent<Animation>().Play("AdvancedChatTopPanelShow");
		bottomObject.GetComponent<Animation>().Play("AdvancedChatBottomPanelShow");
	}

	public void Hide(params object[] args)
	{
		topPanel.GetComponent<Animation>().Play("AdvancedChatTopPanelHide");
		bottomObject.GetComponent<Animation>().Play("AdvancedChatBottomPanelHide");
	}

	public void OnClickBtn(string nameBtn)
	{
		switch (nameBtn) {
		case "send":
            // Empty input sends nothing; otherwise each '|' becomes 'I' before the text reaches
            // the controller.
            if (inputField.text.Length > 0)
            {
                controller.OnMessageSend(inputField.text.Replace('|', 'I'));
                inputField.text = string.Empty;
            }
			break;
		default:
			controller.OnBtnClick (nameBtn);
			break;
		}
	}

	public void SetSenderAvatar(params object[] args)
	{
		// Same wrapping as Init: the inner args[0] is the seat index and args[1] the sprite.
		args = args[0] as object[];
		senderAvatars [(int)args [0]] = (Sprite)args [1];
	}

	public void SetSenderName(params object[] args)
	{
		args = args[0] as object[];
		Debug.Log ((int)args [0]);
		Debug.Log ((string)args [1]);
		Debug.Log ((string)args [2]);

		// args[2] acts as a status; with "wait", "invate" or "default_ai" the name is not stored
		// and the seat keeps its previous name.
		if ((string)args [2] != "wait" && (string)args [2] != "invate" && (string)args [2] != "default_ai") {
			Debug.Log ("!!!");
			senderNames [(int)args [0]] = (string)args [1];
		}		
	}

	public void OnAnimationTrigger(string anim)
	{
		switch (anim) {
		case "show":
			break;
		case "hide":
			if (mainCanvas != null)
				mainCanvas.enabled = false;
			// A y of 10000 keeps the hidden view out of sight until Show puts it back at
			// mainPosition.
			this.transform.position = new Vector3 (this.transform.position.x, 10000, this.transform.position.z);
			break;
		}
	}

	public void OnItemClick(IMessage msg)
	{
		// Clicking another player's message starts a reply addressed to that name; the player's
		// own messages (index 0) leave the input unchanged.
		if (msg.SenderIndex != 0) {
			inputField.text = senderNames[msg.SenderIndex] + ", ";
		}
	}
}
