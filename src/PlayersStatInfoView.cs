/*
 * Pops up a player's stats from a stored '|'-separated response and hides them again after five
 * seconds. SetResponse stores the string. ShowInfo fills the texts, scales the panel in through
 * ShowMessage and starts the timer that Update counts down, and HideInfo scales the panel out.
 * Both raise EventOnClickToShowPlayersInfo through OnResult, with true or false, and the canvas
 * itself is disabled only when ShowMessage reports that the hide scaling has ended.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class PlayersStatInfoView : GameComponentBase, IGameComponent {

    private string playersStatInfoResponse = string.Empty;

    public Canvas mainCanvas;
    public Text dataText;
    public Text winText;
    public Text loseText;
    public Text placeText;
    public Text[] medalsText;
    public Text[] textToLocalization;

    private bool startTimer;
    /// <summary>
    /// Seconds elapsed since ShowInfo; reset whenever the timer starts or stops.
    /// </summary>
    private float df;

    public override event DLogicEvent OnResult;

    // Use this for initialization
    void Start()
    {
        // Subscribed here so the canvas is switched off once any hide scaling finishes, including
        // the one HideInfo starts below.
        GetComponent<ShowMessage>().OnScalingEnd += HandleOnScalingEnd;
        playersStatInfoResponse = string.Empty;
        SetTextLocalization();
        // The response is still empty here, so this only shrinks the panel and raises no event.
        HideInfo();
    }

    // Update is called once per frame
    void Update() {
        if (startTimer) {
            df += Time.deltaTime;
            // After more than 5 seconds on screen, the panel hides itself through HideInfo.
            if (df > 5f) {
                startTimer = false;
                df = 0;
                HideInfo();
            }
        }    
    }

    private void HandleOnScalingEnd(object[] args) {
        // ShowMessage passes itself and its mode, so args[1] is "show", "hide" or "hidedelay";
        // only "hide" is acted on.
        switch ((string)args[1]) {
            case "hide":
                mainCanvas.enabled = false;
                break;
        }
    }

    public void SetResponse(params object[] args) {
        args = args[0] as object[];
        playersStatInfoResponse = (string)args[0];
    }
        

    private void SetPlayerStat(int index)
    {
        SetData(index);
        SetWinLose(index);
        SetMedalsCount(index);
        SetPlace(index);
    }

    private void SetData(int index) {
        string[] data = playersStatInfoResponse.Split('|')[4].Split(',');
        // As in the other stat setters, fields 3 and 2 of the response feed
        // DurakUtils.IndexTranslatorAlt, which turns index into a position in the comma list from
        // field 4.
        int resindex = DurakUtils.IndexTranslatorAlt(index, int.Parse(playersStatInfoResponse.Split('|')[3]), 0, int.Parse(playersStatInfoResponse.Split('|')[2]));
        dataText.text = data[resindex];
    }

    private void SetPlace(int index)
    {
        string[] data = playersStatInfoResponse.Split('|')[5].Split(',');
        int resindex = DurakUtils.IndexTranslatorAlt(index, int.Parse(playersStatInfoResponse.Split('|')[3]), 0, int.Parse(playersStatInfoResponse.Split('|')[2]));
        Debug.Log("SET PLACE =" + data[resindex]);
        placeText.text = data[resindex];
    }

    private void SetWinLose(int index)
    {
        string[] data = playersStatInfoResponse.Split('|')[6].Split(',');
        int resindex = DurakUtils.IndexTranslatorAlt(index, int.Parse(playersStatInfoResponse.Split('|')[3]), 0, int.Parse(playersStatInfoResponse.Split('|')[2]));
        winText.text = data[resindex].Split('/')[0];
        loseText.text = data[resindex].Split('/')[1];

    }

    private void SetMedalsCount(int index)
    {
        string[] data = playersStatInfoResponse.Split('|')[7].Split(',');
        int resindex = DurakUtils.IndexTranslatorAlt(index, int.Parse(playersStatInfoResponse.Split('|')[3]), 0, int.Parse(playersStatInfoResponse.Split('|')[2]));

        medalsText[0].text = data[resindex].Split('/')[0];
        medalsText[1].text = data[resindex].Split('/')[1];
        medalsText[2].text = data[resindex].Split('/')[2];
    }

    public void ShowInfo(int index) {
        // Nothing is shown, and no event is raised, until a response has been stored.
        if(playersStatInfoResponse.Length != 0)
        {
            mainCanvas.enabled = true;
            SetPlayerStat(index);
            GetComponent<ShowMessage>().InitScaleShow();
            startTimer = true;
            df = 0;
            // Raised after the stats are filled, telling listeners the info is now open.
            OnResult(this, new LogicEventArgs("EventOnClickToShowPlayersInfo", new object[] { true }));
        }
    }

    public void HideInfo() {
        startTimer = false;
        df = 0;
        GetComponent<ShowMessage>().InitScaleHide();
        // Keeps the hide in Start, which runs before any response arrives, from raising an event.
        if (playersStatInfoResponse.Length != 0) {
            OnResult(this, new LogicEventArgs("EventOnClickToShowPlayersInfo", new object[] { false }));
        }  
    }

    private void SetTextLocalization() {
        foreach (Text text in textToLocalization)
        {
            if (text != null)
            {
                string name = text.name;
                text.text = TextManager.GetString(name);
            }
        }
    }

}
