/*
 * Shows a medal reward screen and moves it from a collect step to a share-and-next step.
 * SetMedalsReward fills the ticket, score and medal images and shows only the collect button.
 * CollectedMedalsReward then swaps in the share and next buttons. Fixed labels are localized with
 * each Text object's name as the key.
 */
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;

public class MadelsRewardController : GameComponentBase,IGameComponent {
	public Image[] medalsImage;
	public Text ticketRewardText,scoreText;
	public Button collectBtn,shareBtn,nextBtn;
	public Text[] textToLocalization;

	void Start () {
		SetTextLocalization();
	}

	public void SetMedalsReward(params object[] args){
		args = args[0] as object[];
		ticketRewardText.text = "+"+(string)args[1];
		scoreText.text = (string)args[3];

		// Medal slot i is shown when its value is above zero: "0,3,1" shows slots 1 and 2.
		string[] medalsReward = ((string)args[2]).Split(',');
		for(int a=0;a<medalsReward.Length;a++){
			if(int.Parse(medalsReward[a])>0){
				medalsImage[a].gameObject.SetActive(true);
			}else{
				medalsImage[a].gameObject.SetActive(false);
			}
		}
		shareBtn.interactable = false;
		nextBtn.interactable = false;
		collectBtn.interactable = true;
		SetInteractableBtn(shareBtn,false);
		SetInteractableBtn(collectBtn,true);
		SetInteractableBtn(nextBtn,false);
	}

	/// <summary>
	/// Despite the name, this shows or hides the button instead of changing interactable.
	/// </summary>
	void SetInteractableBtn(Button b,bool isActive){
		b.gameObject.SetActive (isActive);
	}

	public void OnBtnClick(string name){
		switch(name){
		case "collect":
			// Collect is disabled until CollectedMedalsReward hides it.
			collectBtn.interactable = false;

			break;
		}
	}

	public void CollectedMedalsReward(params object[] args){
		SetInteractableBtn(collectBtn,false);
		SetInteractableBtn(shareBtn,true);
		SetInteractableBtn(nextBtn,true);

		nextBtn.interactable = true;
		// Share is enabled only when any argument is passed.
		if(args.Length>0){
			shareBtn.interactable = true;
		}else{
			shareBtn.interactable = false;
		}
	}

	void SetTextLocalization(){
		foreach(Text text in textToLocalization){
			if(text!=null){
				string key = text.name;
				text.text = TextManager.GetString(key);
			}
		}
	}

	#region IGameComponent implementation

	public override event ru.evrevex.logic.DLogicEvent OnResult;

	#endregion
}
