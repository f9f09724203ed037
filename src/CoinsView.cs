/*
 * Builds the shop's coin pack list from item models, one InAppCoinsView row each, and forwards a
 * row's buy click to the logic layer as "end_on_item_click" with that row's model. The rows are
 * tracked so their buttons can be toggled together and destroyed in Destroy. Global logic events
 * are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;
using ru.evrevex.logic;

public class CoinsView : AssignerBase, IAssigner{

	public GameObject scrollView;
	public Text headerText;
	public GameObject container;

    private List<InAppCoinsView> coins;

    public override void _Start()
    {
        coins = new List<InAppCoinsView>();
        base._Start();
    }

	public void Show(){
		scrollView.SetActive(true);
		headerText.text = TextManager.GetString ("COINS_HEADER");
	}

	public void Hide(){
		scrollView.SetActive(false);
	}

    protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
    {
    }

	public void CreateItem(ItemModel im){
		GameObject item = (GameObject)Instantiate (Resources.Load("InAppCoins"));
		item.transform.SetParent (container.transform, false);
        // parent is set so that the row's OnClickBtn can reach OnClickBtn here.
        item.GetComponent<InAppCoinsView>().parent = this;
        coins.Add(item.GetComponent<InAppCoinsView>());
        Debug.Log(im.ItemName);
		// With Reward 100 and Cost 0.99, the row gets "100" followed by the translation of "
		// coins", and "0.99$".
		item.GetComponent<InAppCoinsView>().SetData(im.ItemName, im.Reward+TextManager.GetString(" coins"),im.Cost+"$", im);
	}

    public void OnClickBtn(ItemModel im)
    {
        Debug.Log(" on click btn");
        SendActiveLogic("end_on_item_click", im);
    }

    public void DisableButtons()
    {
        foreach (InAppCoinsView coin in coins)
        {
            coin.BtnDisable();
        }
    }
    public void EnableButtons()
    {
        foreach(InAppCoinsView coin in coins)
        {
            coin.BtnEnable();
        }
    }

    public void Destroy()
    {
        // Destroys rows from the front of the list until it is empty.
        while (coins.Count > 0)
        {
            coins[0].Destroy();
            coins.Remove(coins[0]);
        }
    }
}
