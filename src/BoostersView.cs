/*
 * Toggles a booster category's scroll list and its header sprites between active and inactive, and
 * fills the list with rows built from the InAppCoins prefab. Show lights the active header, and
 * Hide swaps the headers depending on the category being switched to.
 */
using UnityEngine;
using ru.evrevex.durak;
using UnityEngine.UI;
using ru.evrevex.logic;



public class BoostersView : AssignerBase, IAssigner{

	public GameObject scrollView;
	public GameObject headerActiveSpr;
	public GameObject headerDisabledSpr;
	public GameObject container;

    void Start () {
		
	}
	
	void Update () {
		
	}

	public void Show(){
		scrollView.SetActive(true);
        headerActiveSpr.SetActive(true);
        headerDisabledSpr.SetActive(false);
	}

	/// <summary>
	/// The disabled header is shown only when the new category is "coins" or "boards"; for any
	/// other category it keeps whatever state it already had.
	/// </summary>
	public void Hide(string newCategory){
		scrollView.SetActive(false);
        headerActiveSpr.SetActive(false);
        switch(newCategory){
            case "coins":
                headerDisabledSpr.SetActive(true);
                break;
            case "boards":
                headerDisabledSpr.SetActive(true);
                break;
            default:
                break;
        }
	}

	public void CreateItem(ItemModel im){
		GameObject item = (GameObject)Instantiate (Resources.Load("InAppCoins"));
		item.transform.SetParent (container.transform, false);
		// Labels are plain concatenation, so Reward 100 and Cost 2 give "100 coins" and "2$".
		item.GetComponent<InAppCoinsView>().SetData(im.ItemName, im.Reward+" coins",im.Cost+"$", im);
	}
}
