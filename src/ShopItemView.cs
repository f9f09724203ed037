/*
 * Shows or hides the shop's main scroll list and sets its translated "SHOP" header; _Start only
 * defers to the base class.
 */
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;
using ru.evrevex.logic;

public class ShopItemView : AssignerBase, IAssigner{

	public GameObject scrollView;
	public Text headerText;
	public GameObject container;

    public override void _Start()
    {
        base._Start();
    }

	public void Show(){
		scrollView.SetActive(true);
		headerText.text = TextManager.GetString ("SHOP");
	}

	public void Hide(){
		scrollView.SetActive(false);
	}
}
