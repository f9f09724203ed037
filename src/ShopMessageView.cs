/*
 * Displays a shop message box in response to global logic events and reports the OK button to the
 * logic layer as "end_click_ok". The box is hidden as soon as _Start runs.
 */
using ru.evrevex.durak;
using ru.evrevex.logic;
using UnityEngine;
using UnityEngine.UI;

public class ShopMessageView : AssignerBase, IAssigner
{
    public Text messageText;
	public GameObject go;

	public override void _Start(){
		HideMessage();
		base._Start();
	}

	protected override void HandleOnGlobalEvent (object sender, LogicEventArgs args)
	{
		switch (args.EventName)
		{
			case "on_shop_message_show":
				ShowMessage ((string)args.Args[0]);
				break;
			case "on_shop_message_hide":
				HideMessage ();
				break;
		}
	}

	public void ClickOkBtn(){
		SendActiveLogic ("end_click_ok");
	}


	void ShowMessage(string mes){
		go.SetActive (true);
		messageText.text = mes;
	}

	void HideMessage(){
		go.SetActive (false);
	}


}
