/*
 * Shows one player's stats panel that a button toggles. Start parks the background off-screen and
 * SetResponse stores a '|'-separated response string. OnClickBtn then alternates between Show,
 * which fills the texts from that string and plays the show animation, and Hide. The animating
 * flag blocks further clicks until HandleAnimationCompleted reports "show" or "hide", and that
 * call also records whether the panel is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerOnlineStatView : GameComponentBase, IGameComponent {

    private string playersStatInfoResponse = string.Empty;

    public GameObject mainButton;
	public Canvas mainCanvas;
    public Animation infoAnim;
	public Image bg;
	/// <summary>
	/// Where the background sits in the scene; Start saves it before parking the background at y
	/// 10000, and Show moves it back here.
	/// </summary>
	private Vector3 mainPosition;

	private bool infoShowed = false;
    /// <summary>
    /// Set when an animation starts and cleared only by HandleAnimationCompleted, so clicks in
    /// between are ignored.
    /// </summary>
    private bool animating = false;

	public Text dataText;
	public Text winText;
	public Text loseText;
	public Text placeText;
	public Text[] medalsText;

    public Text[] textToLocalization;
    	
	// Use this for initialization
	void Start () {
		mainPosition = bg.transform.position;
		bg.GetComponent<Canvas>().enabled = false;
		bg.transform.position = new Vector3(transform.position.x, 10000, transform.position.z);
        playersStatInfoResponse = string.Empty;

        SetTextLocalization();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetResponse(params object[] args) {
        // Callers pass the payload wrapped: args[0] is itself an object array whose first item is
        // the response string.
        args = args[0] as object[];
        playersStatInfoResponse = (string)args[0];
    }


    public void OnClickBtn() {
        if (!animating) {
            if (!infoShowed) {
                Show();
            } else {
                Hide();
            }
        }
    }
	
	
	private void Show() {
        // With no response stored, Show does nothing and animating stays false, so the next click
        // tries again; otherwise it always shows the entry for index 0.
        if (playersStatInfoResponse.Length > 0) {
            SetPlayerStat(0);
            mainCanvas.enabled = true;
            bg.GetComponent<Canvas>().enabled = true;
            bg.transform.position = mainPosition;

            animating = true;
            infoAnim.Play("GameInfoShowAnim");
        }
	}
	
	private void Hide() {
		// mainCanvas stays enabled here; it is switched off only when the hide animation reports
		// completion.
		bg.GetComponent<Canvas>().enabled = false;
		bg.transform.position = new Vector3(transform.position.x, 10000, transform.position.z);

        animating = true;
        infoAnim.Play("GameInfoHideAnim");
	}

    public void HandleAnimationCompleted(string anim) {
        Debug.Log(anim);
        switch(anim) {
            case "show":
                infoShowed = true;
                break;
            case "hide":
                mainCanvas.enabled = false;
                infoShowed = false;
                break;
        }

        // Any name, including ones not matched above, ends the animating state.
        animating = false;
    }
	
    private void SetPlayerStat(int index) {
        SetData(index);
		SetWinLose(index);
		SetMedalsCount(index);
		SetPlace(index);
    }

    private void SetData(int index)
    {
        // The response is split on '|': fields 2 and 3 are parsed as ints for the index
        // translation, and fields 4 to 7 are comma lists giving data, place, wins/losses and
        // medals per entry.
        string[] data = playersStatInfoResponse.Split('|')[4].Split(',');
        // DurakUtils.IndexTranslatorAlt turns the requested index into a position in these lists,
        // using fields 3 and 2 of the response.
        int resindex = DurakUtils.IndexTranslatorAlt(index, int.Parse(playersStatInfoResponse.Split('|')[3]), 0, int.Parse(playersStatInfoResponse.Split('|')[2]));
        dataText.text = data[resindex];
    }

    private void SetPlace(int index) {
        string[] data = playersStatInfoResponse.Split('|')[5].Split(',');
        int resindex = DurakUtils.IndexTranslatorAlt(index, int.Parse(playersStatInfoResponse.Split('|')[3]), 0, int.Parse(playersStatInfoResponse.Split('|')[2]));
        Debug.Log("SET PLACE =" + data[resindex]);
        placeText.text = data[resindex];
    }

    private void SetWinLose(int index)
    {
        string[] data = playersStatInfoResponse.Split('|')[6].Split(',');
        int resindex = DurakUtils.IndexTranslatorAlt(index, int.Parse(playersStatInfoResponse.Split('|')[3]), 0, int.Parse(playersStatInfoResponse.Split('|')[2]));
        // Each entry is "wins/losses"; for "12/5" winText gets "12" and loseText gets "5".
        winText.text = data[resindex].Split('/')[0];
        loseText.text = data[resindex].Split('/')[1];

    }

    private void SetMedalsCount(int index)
    {
        string[] data = playersStatInfoResponse.Split('|')[7].Split(',');
        int resindex = DurakUtils.IndexTranslatorAlt(index, int.Parse(playersStatInfoResponse.Split('|')[3]), 0, int.Parse(playersStatInfoResponse.Split('|')[2]));

        // Each entry holds three '/'-separated counts, one per medal text; "3/1/0" fills them with
        // 3, 1 and 0.
        medalsText[0].text = data[resindex].Split('/')[0];
        medalsText[1].text = data[resindex].Split('/')[1];
        medalsText[2].text = data[resindex].Split('/')[2];
    }

    private void SetTextLocalization()
    {
        foreach (Text text in textToLocalization)
        {
            if (text != null)
            {
                string name = text.name;
                text.text = TextManager.GetString(name);
            }
        }
    }

    public void SetActiveMainButton(params object[] args)
    {
        args = args[0] as object[];
        // A false flag makes the button clickable and scales it in; true disables it and scales it
        // out.
        if (!(bool)args[0])
        {
            mainButton.GetComponent<Button>().interactable = true;
            mainButton.GetComponent<ShowMessage>().InitScaleShow();
        }
        else
        {
            mainButton.GetComponent<Button>().interactable = false;
            mainButton.GetComponent<ShowMessage>().InitScaleHide();
        }   
    }
}
