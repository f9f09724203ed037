/*
 * Shows a connecting indicator for one location when a matching global event arrives, and asks the
 * logic to reconnect while it is visible. HandleOnGlobalEvent compares the event's first argument
 * with locationViewName, and Show and Hide drive the ShowMessage scaling. Update cycles the loader
 * images and sends reconnect requests until Hide clears the loading flag.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;

public class ServerConnectingView : AssignerBase, IAssigner {

	public string locationViewName;
	public Canvas mainCanvas;
	public Text mainText;

	public Image[] images;
	private bool loading;
	private int currentIndex;

	private float df;
	private float dff;

	public override void _Start()
	{
		mainText.text = TextManager.GetString("CONNECTING TO SERVER...");
		GetComponent<ShowMessage>().OnScalingEnd += HandleOnScalingEnd;
		base._Start();
	}

	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
		switch(args.EventName)
		{
		case "on_show_connecting" : 
			if((string)args.Args[0] == locationViewName)
			{
				Show();
			}
			break;
		case "on_hide_connecting" :
			if((string)args.Args[0] == locationViewName)
			{
				Hide();
			}
			break;
		}
	}
	
	private void Show()
	{
		if (mainCanvas != null) {
			mainCanvas.enabled = true;
		}
		SetLoaderImage ();
		df = 0;
		dff = 0;
		loading = true;
		GetComponent<ShowMessage>().InitScaleShow();
	}
	
	private void Hide()
	{
		GetComponent<ShowMessage>().InitScaleHide();
		loading = false;
		// The index is reset so the next Show starts from the first image.
		currentIndex = 0;
	}

	void Update()
	{
		if (loading) {
			df += Time.deltaTime;
			dff += Time.deltaTime;
			// A new image every 0.25 seconds; with four images the cycle takes one second.
			if(df > 0.25f)
			{
				df = 0;
				currentIndex++;
				if(currentIndex >= images.Length)
				{
					currentIndex = 0;
				}
				SetLoaderImage();
			}
			// Every 2 seconds while loading, "mod_try_reconnect" is passed to SendActiveLogic.
			if(dff > 2f)
			{
				dff = 0;
				SendActiveLogic(new object[]{"mod_try_reconnect"});
			}
		}
	}

	private void SetLoaderImage()
	{
		for(int i=0; i<images.Length; i++)
		{
			// Only the image at currentIndex ends up enabled.
			if(i != currentIndex)
			{
				images[i].enabled = false;
			}
			else
			{
				images[i].enabled = true;
			}
		}
	}

	private void HandleOnScalingEnd(object[] args)
	{
		switch((string)args[1])
		{
		case "hide":
			if(mainCanvas != null)
			{
				mainCanvas.enabled = false;
			}
			break;
		}
	}

}
