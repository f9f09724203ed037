/*
 * Holds the shop's background items. CreateItem instantiates an InAppBg prefab for each item and
 * places it in the first container with fewer than two children. It then keeps the view in bgs and
 * gives it this view as parent plus the item data. Item clicks come back through OnClickBtn and go
 * to the active logic as end_on_item_click. SetChooseBg marks the items whose ItemName matches and
 * unmarks the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using ru.evrevex.logic;
using ru.evrevex.durak;
using UnityEngine.UI;

public class BackgroundsView : AssignerBase, IAssigner
{
	public GameObject scrollView;
	public Text headerText;
	public GameObject headerDisabledSpr;
	public GameObject[] container;
	
	List<InAppBgsView> bgs;


	public override void _Start ()
	{
		// The list must exist before CreateItem or the other methods use it.
		bgs = new List<InAppBgsView>();

		base._Start();
	}

	public void Show()
	{
		scrollView.SetActive(true);
		headerText.text = TextManager.GetString("BACKGROUNDS");
	}

	public void Hide()
	{
		scrollView.SetActive(false);
	}

	protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
	{
	}


	public void CreateItem(ItemModel im)
	{
		GameObject _obj = (GameObject)Object.Instantiate(Resources.Load("InAppBg"));
		for(int i = 0; i < container.Length; i++)
		{
			// Containers act as rows of two items each; when every row is full, the new object
			// stays unparented.
			if(container[i].transform.childCount < 2)
			{
				_obj.transform.SetParent(container[i].transform, false);
				break;
			}
		}

		bgs.Add(_obj.GetComponent<InAppBgsView>());
		_obj.GetComponent<InAppBgsView>().parent = this;
		_obj.GetComponent<InAppBgsView>().SetData(im.ItemName, im.Cost.ToString(), im);
	}
	
	public void OnClickBtn(ItemModel im)
	{
		Debug.Log(" on click btn");
		SendActiveLogic("end_on_item_click", im);
		
	}

	public void SetChooseBg(string name)
	{
		foreach(var e in bgs)
		{
			if(e.model.ItemName == name)
				e.SetChoose(true);
			else
				e.SetChoose(false);
		}
	}

	public void DisableButtons()
	{
		foreach(var e in bgs)
			e.BtnDisable();
	}
	
	public void EnableButtons()
	{
		foreach(var e in bgs)
			e.BtnEnable();
	}

	public void Destroy()
	{
		// Removes from the front until the list is empty, destroying each item view before
		// dropping it, so a later fill starts from an empty list.
		while(bgs.Count > 0)
		{
			bgs[0].Destroy();
			bgs.Remove(bgs[0]);
		}
		Debug.Log("bgs count = "+bgs.Count);
	}
}
