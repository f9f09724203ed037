/*
 * Shows a waiting-for-players overlay with a player-count label, an info message and a looping
 * loader animation, driven entirely by global events. Show sets both texts, Show2 reopens the
 * overlay with the texts as they are, and the refresh events update one text at a time. While
 * loading, Update moves to the next loader image every quarter second. Hide scales the overlay
 * out, and the canvas is disabled once the "hide" scaling phase ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingPlayersView : AssignerBase, IAssigner
{
    public Canvas mainCanvas;
    public Text playersCountText;
	public Text infoText;
	public Image[] images;
	
	/// <summary>
	/// Gates the loader animation in Update; set by Show and Show2, cleared by Hide.
	/// </summary>
	bool loading = false;
	/// <summary>
	/// Index of the single loader image currently enabled.
	/// </summary>
	int currentIndex;
	float df;
	float dff;

    public override void _Start()
    {
        GetComponent<ShowMessage>().OnScalingEnd += HandleOnScalingEnd;
        // Starts hidden; the scale-out finishing is what disables the canvas.
        Hide();
        base._Start();
    }

    //Слушалка событий
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "on_show_waiting_players":
                Show(args.Args);
                break;
            case "on_refresh_waiting_players":
                RefreshCountPlayers(args.Args);
                break;
            case "on_refresh_waiting_message":
                RefreshMessage(args.Args);
                break;
            case "on_hide_waiting_players":
                Hide();
                break;
            case "on_show2_waiting_players":
                Show2(args.Args);
                break;
        }
    }
    
    private void Show(params object[] args)
    {
        // args[0] is the player-count text and args[1] the info message, both strings.
        playersCountText.text = (string)args[0];
        infoText.text = (string)args[1];
        mainCanvas.enabled = true;
        SetLoaderImage();
        loading = true;
        GetComponent<ShowMessage>().InitScaleShow();
    }

    private void Show2(params object[] args)
    {
        mainCanvas.enabled = true;
        SetLoaderImage();
        loading = true;
        GetComponent<ShowMessage>().InitScaleShow();
    }

    void HandleOnScalingEnd(object[] args)
    {
        switch ((string)args[1])
        {
            case "hide":
                mainCanvas.enabled = false;
                break;
        }
    }

    private void RefreshCountPlayers(params object[] args)
    {
        playersCountText.text = (string)args[0];
    }

    private void RefreshMessage(params object[] args)
    {
        infoText.text = (string)args[0];
    }

    private void Hide()
    {
        GetComponent<ShowMessage>().InitScaleHide();
        loading = false;
        // Resets the loader so the next Show starts from the first image.
        currentIndex = 0;
    }

    void Update()
    {
		if (loading)
		{
			df += Time.deltaTime;
			dff += Time.deltaTime;
            // Advances one frame every 0.25 seconds and wraps at the end. Example: with 4 images,
            // index 3 goes back to 0.
            if (df > 0.25f)
            {
                df = 0;
                currentIndex++;
                if (currentIndex >= images.Length)
                    currentIndex = 0;
                SetLoaderImage();
            }
        }
    }

	/// <summary>
	/// Enables only the image at currentIndex and disables all the others.
	/// </summary>
	void SetLoaderImage()
	{
		for (int i = 0; i < images.Length; i++)
		{
			if (i != currentIndex)
				images[i].enabled = false;
			else
				images[i].enabled = true;
		}
	}
}
