/*
 * Drives the shop screen. It shows and hides the screen by moving its parent transform, fills item
 * lists, switches category panels, and updates balance, tickets and button states. Handlers that
 * take a params array expect the real payload wrapped in args[0] as a nested object[]. ShopFilled
 * sends each item to a per-type view component on the same GameObject, then reopens the category
 * saved in PlayerPrefs under save_shop_category. ShowCategory writes that key, and OnBtnClick
 * reads it to decide whether escape returns to main or is reported.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class AppShopController : GameComponentBase, IGameComponent
{
	/// <summary>
	/// Captured in Start and restored by Show; a Show before Start would move the parent to
	/// Vector3.zero, the field's default.
	/// </summary>
	private Vector3 startPosition;
	public Button[] buttons;
	public Button freeCoinsBtn;
	public Text balanceText;
	public Text ticketsText;
	public Text[] textsInComponent;
	public ShowMessage loaderSuits;
	
	public override event DLogicEvent OnResult;


	void Start()
	{
		startPosition = this.transform.parent.position;
		SetTextInComponent();
		loaderSuits.FastHide();
	}

	public override void Hide (params object[] args)
	{
		Debug.Log(this + ": HIDE");
		// Hides by moving the parent to y = 10000 instead of deactivating it. The x and z come
		// from this component's own transform, not the parent's.
		this.transform.parent.position = new Vector3(this.transform.position.x, 10000, this.transform.position.z);
	}
	
	public override void Show (params object[] args)
	{
		Debug.Log(this + ": SHOW");
		this.transform.parent.position = startPosition;
		// Raises end_shop_inited on every Show. OnResult is invoked directly, so a subscriber must
		// be attached first or a NullReferenceException is thrown.
		OnResult(this, new LogicEventArgs("end_shop_inited"));
	}

	public void OnChangeBalance(params object[] args)
	{
		// The payload is wrapped: args[0] is an object[] whose first element is a boxed int. For
		// example, { { 250 } } displays 250.
		args = args[0] as object[];
		balanceText.text = "" + (int)args[0];
	}

	public void OnChangeTickets(params object[] args)
	{
		args = args[0] as object[];
		ticketsText.text = "" + (int)args[0];
	}

	public void ShopFilled(params object[] args)
	{
		// args[0] holds { ItemCollection, ChatMsgController }; the second element is only read for
		// message items.
		args = (object[])args[0];
		Debug.Log(((ItemCollection)args[0]).Count);
		for(int i = 0; i < ((ItemCollection)args[0]).Count; i++)
		{
			switch(((ItemCollection)args[0])[i].PurchaseType)
			{
			// Each item goes to the view that matches its PurchaseType, and a type with no case is
			// skipped.
			case ItemModel.PurchaseTypes.coins: 		GetComponent<CoinsView>().CreateItem(((ItemCollection)args[0])[i]);	break;
			case ItemModel.PurchaseTypes.board:			GetComponent<BoardsView>().CreateItem(((ItemCollection)args[0])[i]);	break;
			case ItemModel.PurchaseTypes.booster: 		GetComponent<BoostersView>().CreateItem(((ItemCollection)args[0])[i]);	break;
			case ItemModel.PurchaseTypes.background: 	GetComponent<BackgroundsView>().CreateItem(((ItemCollection)args[0])[i]);	break;
			case ItemModel.PurchaseTypes.message: 		GetComponent<ChatMessagesView>().CreateItem(((ItemCollection)args[0])[i], (ChatMsgController)args[1]);	break;
			case ItemModel.PurchaseTypes.tickets:		GetComponent<TicketsView>().CreateItem(((ItemCollection)args[0])[i]);	break;
			}
				
		}
		// Once all items are built, the last saved category is reopened, defaulting to main.
		ShowCategory(PlayerPrefs.GetString("save_shop_category", "main"));
	}

	public void ShowCategory(string category)
	{
		// Saving here lets ShopFilled and OnBtnClick recover the category later. An unknown name
		// is still saved, but every panel stays as it was.
		PlayerPrefs.SetString("save_shop_category", category);
		Debug.Log(category);
		switch(category)
		{
		// Each case shows one panel and hides the other five. The main case shows ShopItemView,
		// and no case touches BoostersView.
		case "coins": 		GetComponent<CoinsView>().Show();		GetComponent<BoardsView>().Hide();		GetComponent<BackgroundsView>().Hide();	GetComponent<ShopItemView>().Hide();	GetComponent<ChatMessagesView>().Hide();GetComponent<TicketsView>().Hide();break;		
		case "messages":	GetComponent<BoardsView>().Hide();		GetComponent<CoinsView>().Hide();		GetComponent<BackgroundsView>().Hide();	GetComponent<ShopItemView>().Hide();	GetComponent<ChatMessagesView>().Show(); GetComponent<TicketsView>().Hide();break;		
		case "boards": 		GetComponent<BoardsView>().Show();		GetComponent<CoinsView>().Hide();		GetComponent<BackgroundsView>().Hide();	GetComponent<ShopItemView>().Hide();	GetComponent<ChatMessagesView>().Hide();GetComponent<TicketsView>().Hide();break;		
		case "backgrounds": GetComponent<BackgroundsView>().Show();	GetComponent<BoardsView>().Hide();		GetComponent<CoinsView>().Hide();		GetComponent<ShopItemView>().Hide();	GetComponent<ChatMessagesView>().Hide();GetComponent<TicketsView>().Hide();break;	
		case "tickets": 	GetComponent<BackgroundsView>().Hide();	GetComponent<BoardsView>().Hide();		GetComponent<CoinsView>().Hide();		GetComponent<ShopItemView>().Hide();	GetComponent<ChatMessagesView>().Hide();GetComponent<TicketsView>().Show();	break;	
		case "main":		GetComponent<ShopItemView>().Show();	GetComponent<BackgroundsView>().Hide();	GetComponent<BoardsView>().Hide();		GetComponent<CoinsView>().Hide();		GetComponent<ChatMessagesView>().Hide();GetComponent<TicketsView>().Hide();break;
		}
	}

	/// <summary>
	/// Only the button named MainMenuBtn is re-enabled, and args are not read.
	/// </summary>
	public void BuyItem(params object[] args)
	{
		foreach(var e in buttons)
		{
			if(e.name == "MainMenuBtn")
				e.interactable = true;
		}
	}
	
	public void OnBtnClick(string nameBtn)
	{
		string category = PlayerPrefs.GetString("save_shop_category", "main");

		// Escape from a sub-category returns to main without reporting anything. Escape from main,
		// or any other button, is reported as EventOnBtnClicked with the button name.
		if(nameBtn == "escape")
		{
			if(category == "main")
				OnResult(this, new LogicEventArgs("EventOnBtnClicked", nameBtn));
			else
				ShowCategory("main");
		}
		else
		{
			OnResult(this, new LogicEventArgs("EventOnBtnClicked", nameBtn));
		}
	}

	public void SetChooseBoard(params object[] args)
	{
		// The first element of the wrapped payload is the chosen board's ItemName.
		args = (object[])args[0];
		GetComponent<BoardsView>().SetChooseBoard((string)args[0]);
	}

	public void SetChooseBg(params object[] args)
	{
		args = (object[])args[0];
		GetComponent<BackgroundsView>().SetChooseBg((string)args[0]);
	}

	public void DisableButtons(params object[] args)
	{
		// Locks the screen buttons plus the coin and board item buttons; the background, message
		// and ticket items are not touched.
		foreach(var e in buttons)	e.interactable = false;
		GetComponent<CoinsView>().DisableButtons();
		GetComponent<BoardsView>().DisableButtons();
	}

	public void EnableButtons(params object[] args)
	{
		foreach(var e in buttons)	e.interactable = true;
		GetComponent<CoinsView>().EnableButtons();
		GetComponent<BoardsView>().EnableButtons();
	}

	public void CloseShop(params object[] args)
	{
		// Clears the item lists of five views; ShopItemView and BoostersView are left as they are.
		GetComponent<CoinsView>().Destroy();
		GetComponent<BoardsView>().Destroy();
		GetComponent<BackgroundsView>().Destroy();
		GetComponent<ChatMessagesView>().Destroy();
		GetComponent<TicketsView>().Destroy();
	}

	public void SetFreeCoinsBtnState(params object[] args)
	{
		// The wrapped payload carries a boxed bool.
		args = (object[])args[0];
		freeCoinsBtn.interactable = (bool)args[0];
	}

	private void SetTextInComponent()
	{
		foreach(var e in textsInComponent)
		{
			if(e != null)
			{
				// Each Text's GameObject name is used as its localisation key, and null slots in
				// the array are skipped.
				string _key = e.name;
				e.text = TextManager.GetString(_key);
			}
		}
	}

	public void SetActiveLoader(params object[] args)
	{
		// The wrapped payload's first element is a bool: true plays the loader's show animation,
		// false its hide animation.
		args = (object[])args[0];
		if((bool)args[0])
			loaderSuits.InitScaleShow();
		else
			loaderSuits.InitScaleHide();
	}

}
