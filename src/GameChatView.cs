/*
 * Shows a localized message for about two seconds, using the ShowMessage scale animation on the
 * same object. Show enables the canvas, sets the text and scales in. Update calls Hide after 2
 * seconds, and HandleOnScalingEnd disables the canvas once the "hide" animation ends. Start
 * subscribes and hides instantly.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameChatView : MonoBehaviour
{

	public Text msgText;

	public Canvas mainCanvas;

	private bool isShowing;

	private float df;

	private void Start()
	{
		base.GetComponent<ShowMessage>().OnScalingEnd += this.HandleOnScalingEnd;
		base.GetComponent<ShowMessage>().FastHide();
	}

	private void HandleOnScalingEnd(object[] args)
	{
		// args[1] names the finished animation; only "hide" is acted on.
		string text = (string)args[1];
		if (text != null)
		{
			if (text == "hide")
			{
				if (this.mainCanvas != null)
				{
					this.mainCanvas.enabled = false;
				}
			}
		}
	}

	private void Update()
	{
		if (this.isShowing)
		{
			this.df += Time.deltaTime;
			if (this.df > 2f)
			{
				this.isShowing = false;
				this.df = 0f;
				this.Hide();
			}
		}
	}

	public void Show(string msg)
	{
		Debug.Log(this.isShowing + " msg = " + msg);
		// A message arriving during the 2-second window is dropped, not queued.
		if (this.isShowing)
		{
			return;
		}
		if (this.mainCanvas != null)
		{
			this.mainCanvas.enabled = true;
		}
		this.msgText.text = TextManager.GetString(msg);
		base.GetComponent<ShowMessage>().InitScaleShow();
		// Cleared only by Update after 2 seconds, before the hide animation finishes.
		this.isShowing = true;
	}

	public void Hide()
	{
		base.GetComponent<ShowMessage>().InitScaleHide();
	}
}
