/*
 * Builds the ticket pack list from item models, one InAppTickets prefab row per model, and
 * forwards a row's buy click to the logic layer as "end_on_item_click" with that model. Rows stay
 * in a list so their buttons can be switched together and destroyed in Destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;
using ru.evrevex.logic;

public class TicketsView : AssignerBase, IAssigner{

	public GameObject scrollView;
	public Text headerText;
	public GameObject container;

    private List<InAppTicketsView> tickets;
    
    public override void _Start()
    {
        tickets = new List<InAppTicketsView>();
        base._Start();
    }

	public void Show(){
		scrollView.SetActive(true);
		headerText.text = TextManager.GetString ("TICKETS_HEADER");
	}

	public void Hide(){
		scrollView.SetActive(false);
	}

    /// <summary>
    /// This override is empty, so global logic events cause no action here.
    /// </summary>
    protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
    {
    }

	public void CreateItem(ItemModel im){
		GameObject item = (GameObject)Instantiate (Resources.Load("InAppTickets"));
		item.transform.SetParent (container.transform, false);
        item.GetComponent<InAppTicketsView>().parent = this;
        tickets.Add(item.GetComponent<InAppTicketsView>());
        Debug.Log(im.ItemName);
		// With Reward 5 and Cost 1.99, the row receives "5" joined to the translation of "
		// tickets", and "1.99$"; the row then splits that reward text on a space.
		item.GetComponent<InAppTicketsView>().SetData(im.ItemName, im.Reward+TextManager.GetString(" tickets"),im.Cost+"$", im);
	}

    public void OnClickBtn(ItemModel im)
    {
        Debug.Log(" on click btn");
        SendActiveLogic("end_on_item_click", im);
    }

    public void DisableButtons()
    {
        foreach (InAppTicketsView ticket in tickets)
        {
            ticket.BtnDisable();
        }
    }
    public void EnableButtons()
    {
        foreach(InAppTicketsView ticket in tickets)
        {
            ticket.BtnEnable();
        }
    }

    public void Destroy()
    {
        while (tickets.Count > 0)
        {
            tickets[0].Destroy();
            tickets.Remove(tickets[0]);
        }
    }
}
