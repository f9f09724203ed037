/*
 * Holds the shop's deck items, in the same shape as the backgrounds view but with a single
 * container. CreateItem instantiates an InAppBoard prefab under that container, records the view
 * in boards, and passes it this view as parent plus the item data. Item clicks go to the active
 * logic as end_on_item_click. SetChooseBoard selects the items whose ItemName matches and
 * deselects the others.
 */
using UnityEngine;
using System.Collections.Generic;
using ru.evrevex.logic;
using ru.evrevex.durak;
using UnityEngine.UI;

public class BoardsView : AssignerBase, IAssigner
{
	public GameObject scrollView;
	public Text headerText;
	public GameObject container;
	
	List<InAppBoardView> boards;


	public override void _Start ()
	{
		// Created here so that CreateItem and the button methods have a list to use.
		boards = new List<InAppBoardView>();

		base._Start();
	}

	public void Show()
	{
		scrollView.SetActive(true);
		headerText.text = TextManager.GetString("DECKS");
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
		GameObject _obj = (GameObject)Object.Instantiate(Resources.Load("InAppBoard"));
		_obj.transform.SetParent(container.transform, false);
		boards.Add(_obj.GetComponent<InAppBoardView>());
		_obj.GetComponent<InAppBoardView>().parent = this;
		_obj.GetComponent<InAppBoardView>().SetData(im.ItemName, im.Cost.ToString(), im);
	}
	
	public void OnClickBtn(ItemModel im)
	{
		Debug.Log(" on click btn");
		SendActiveLogic("end_on_item_click", im);
		
	}

	public void SetChooseBoard(string name)
	{
		foreach(var e in boards)
		{
			if(e.model.ItemName == name)
				e.SetChoose(true);
			else
				e.SetChoose(false);
		}
	}

	public void DisableButtons()
	{
		foreach(var e in boards)
			e.BtnDisable();
	}
	
	public void EnableButtons()
	{
		foreach(var e in boards)
			e.BtnEnable();
	}

	public void Destroy()
	{
		// Each item view is destroyed before it leaves the list; the loop ends with the list
		// empty, ready for the next fill.
		while(boards.Count > 0)
		{
			boards[0].Destroy();
			boards.Remove(boards[0]);
		}
		Debug.Log("boards count = "+boards.Count);
	}
}
