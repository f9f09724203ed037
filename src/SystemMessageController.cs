/*
 * Shows a modal system message that scales in and out through the ShowMessage component and
 * reports each phase through OnResult. Show keeps the message open until Hide. ShowAndHide starts
 * a named coroutine that closes it after a delay chosen by message type. While hidden, the
 * background sits off-screen and the transform is scaled to zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ru.evrevex.logic;

public class SystemMessageController : GameComponentBase, IGameComponent
{
    public Canvas mainCanvas;
    public Image bg;
	public Text msgText;
	public Button[] buttons;
	public Text[] texts;

    Vector3 mainPosition;

    bool keyHide;

    public override event DLogicEvent OnResult;

	// Use this for initialization
    void Start()
    {
        GetComponent<ShowMessage>().OnScalingEnd += HandleOnScalingEnd;
        mainPosition = bg.transform.position;
        bg.transform.position = new Vector3(transform.position.x, 10000, transform.position.z);
        // Starting at zero scale keeps the message invisible until InitScaleShow animates it in.
        transform.localScale = new Vector3(0, 0, 0);

		SetTextOnButtons();
		SetTextOnHeader();
    }

	public void Show(params object[] args)
	{
		// args[0] wraps the real arguments; element 1 is the message text. ShowAndHide also reads
		// element 0 as the type key.
		args = args[0] as object[];
		if (mainCanvas != null) mainCanvas.enabled = true;
		if (msgText != null) msgText.text = (string)args[1];
		bg.transform.position = mainPosition;
	    GetComponent<ShowMessage>().InitScaleShow();
	}

    public void ShowAndHide(params object[] args)
    {
        args = args[0] as object[];
        if (mainCanvas != null) mainCanvas.enabled = true;
        if (msgText != null) msgText.text = (string)args[1];
        bg.transform.position = mainPosition;
        GetComponent<ShowMessage>().InitScaleShow();

        float p;
        // Delay before the automatic hide: 5 seconds for a friend invitation, 3 for a system
        // alert, 4 for anything else.
        switch ((string)args[0])
        {
            case "game_friend_invitation":
                p = 5f;
                break;
                case "system_alert":
                // A system alert cancels any pending timer and fast-hides the previous message
                // before its own 3-second timer starts.
                StopCoroutine("TestCoroutine");
                GetComponent<ShowMessage>().FastHide();
                p = 3f;
                break;
            default:
                p = 4f;
                break;
        }

        // Started by name so the StopCoroutine calls with the same string can cancel it.
        StartCoroutine("TestCoroutine", p);
    }

    IEnumerator TestCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        Debug.Log(" ===++++ ====+");
        GetComponent<ShowMessage>().FastHide();
        if (mainCanvas != null) mainCanvas.enabled = false;
        
        // Raises the same event as the "hidedelay" scaling phase, but directly, since FastHide is
        // called here.
        OnResult(this, new LogicEventArgs("EventOnSystemMessageHideDelayEnd"));
    }

    public void Hide(params object[] args)
    {
        // Cancels a pending auto-hide so it cannot fire after this manual hide.
        StopCoroutine("TestCoroutine");
        GetComponent<ShowMessage>().InitScaleHide();
    }

	void HandleOnScalingEnd(object[] args)
	{
        // args[1] names the scaling phase that just finished.
        switch ((string)args[1])
        {
            case "show":
                OnResult(this, new LogicEventArgs("EventOnSystemMessageShowEnd"));
                break;
            case "hide":
                // After the hide animation the background is parked off-screen again, matching the
                // state set in Start.
                bg.transform.position = new Vector3(transform.position.x, 10000, transform.position.z);
                if (mainCanvas != null) mainCanvas.enabled = false;
                OnResult(this, new LogicEventArgs("EventOnSystemMessageHideEnd"));
                break;
            case "hidedelay":
                bg.transform.position = new Vector3(transform.position.x, 10000, transform.position.z);
                if (mainCanvas != null) mainCanvas.enabled = false;
                OnResult(this, new LogicEventArgs("EventOnSystemMessageHideDelayEnd"));
                break;
        }
    }

	private void SetTextOnButtons()
	{
		foreach (Button b in buttons)
		{
			if (b != null)
			{
				string code = b.name;
				// The button's name is used as the localization key for its child label.
				b.GetComponentInChildren<Text>().text = TextManager.GetString(code);
			}
		}
	}
	
	private void SetTextOnHeader()
	{
		foreach (Text t in texts)
		{
			if (t != null)
			{
				string code = t.name;
				t.text = TextManager.GetString(code);
			}
		}
	}
}
