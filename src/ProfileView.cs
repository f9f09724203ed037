/*
 * Displays the profile screen's name, avatar, balance, tickets and local game statistics, and
 * forwards button clicks as EventOnBtnClicked through OnResult. Each update method receives its
 * payload wrapped in an outer object array whose first item holds the actual values. SetLocalStat
 * parses each statistic and routes it to its text through SetTextObj.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class ProfileView : GameComponentBase, IGameComponent
{
	public ShowMessage loaderSuits;
	public Text statWinCount;
	public Text statLoseCount;
	public Text statWinStrips;
	public Text statWinPercent;
	public Text statGameCount;
    public Text[] localStatTexts;

    public Text[] texts;

	public Text balanceInfo;
	public Text ticketsInfo;
	public Text profileName;
	public Image avatar;

    public override event DLogicEvent OnResult;

	void Start()
	{
        SetTexts();
	}
		
	public void RefreshAvatar(params object[] args)
	{
		// The args are ignored; the sprite always comes from StaticHelpers.MyAvatar.
		avatar.sprite = StaticHelpers.MyAvatar;
	}

	public void RefreshName(params object[] args)
	{
		args = args[0] as object[];
		profileName.text = (string)args[0];
	}

	public void OnBtnClick(string nameBtn)
	{
		OnResult(this, new LogicEventArgs("EventOnBtnClicked", new object[]{nameBtn}));
	}

	public void OnChangeBalance(params object[] args)
	{
		args = args [0] as object[];
		// The value must be a boxed int, since the cast unboxes it before it is turned into text.
		balanceInfo.text = "" + (int)args[0];
	}

	public void OnChangeTickets(params object[] args)
	{
		args = args [0] as object[];
		ticketsInfo.text = "" + (int)args[0];
	}

	public void SetActiveLoader(params object[] args)
	{
		args = (object[])args[0];
		if((bool)args[0])
		{
			loaderSuits.InitScaleShow();
		}
		else
		{
			loaderSuits.InitScaleHide();
		}
	}

	public void SetLocalStat(params object[] args){
		args = (object[])args[0];
		// The string is a comma list of name_value pairs; "wincount_12,winpercent_60" sets
		// statWinCount to "12" and statWinPercent to "60%".
		string[] stat = ((string)args[0]).Split(',');
		for(int i=0; i<stat.Length; i++){
			string name = stat[i].Split('_') [0];
			// int.Parse throws if the part after '_' is not a whole number.
			int val = int.Parse(stat[i].Split('_') [1]);
            Debug.LogError(name);
            SetTextObj(name, val);
		}
	}

	private void SetTextObj(string name, int val){
		Text targetTxt = null;
		string valToStr = val.ToString ();

		switch (name) {
		case "wincount" : 
			// Each case also fills its label in localStatTexts, so labels appear only for
			// statistics that arrived; indices 0 to 4 hold games, wins, losses, win strip and win
			// percent.
			targetTxt = statWinCount; localStatTexts[1].text = TextManager.GetString("WINS COUNT");
			break;
		case "losecount" :
			targetTxt = statLoseCount; localStatTexts[2].text = TextManager.GetString("LOSES COUNT");
			break;
		case "gamecount" :
			targetTxt = statGameCount; localStatTexts[0].text = TextManager.GetString("GAMES COUNT");
			break;
		case "winstrips" :
			targetTxt = statWinStrips; localStatTexts[3].text = TextManager.GetString("WIN STRIP");
			break;
		case "winpercent" :
			targetTxt = statWinPercent; valToStr = val + "%"; localStatTexts[4].text = TextManager.GetString("WIN PERCENT");
			break;
		}

		// Unknown names leave targetTxt null and change nothing.
		if (targetTxt != null) {
			targetTxt.text = valToStr;
		}
	}

    private void SetTexts()
    {
        foreach (Text text in texts)
        {
            if (text != null)
            {
                string name = text.name;
                text.text = TextManager.GetString(name);
            }
        }
    }
}
