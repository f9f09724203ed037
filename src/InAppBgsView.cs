/*
 * Shows one background entry in the shop with its image, price and a Buy or Take button, and
 * follows changes to its ItemModel. SetData subscribes to OnModelChange and picks the buttons from
 * the purchase state. Rows should be removed through Destroy so that this subscription is dropped
 * before the object goes. Clicks are passed to the owning BackgroundsView together with the model.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class InAppBgsView : MonoBehaviour {

    public Sprite[] boardsSpr;
    public Image boardImage;
    public Text paid;
    public Text header;
    public ru.evrevex.durak.ItemModel model;
    public BackgroundsView parent;
	public Image chooseSpr;
	public Button buyButton;
	public Button takeButton;
	public GameObject paidObj;
	public Text buyButtonText;
	public Text takeButtonText;

    public void SetData(string headerText,string paidText, ru.evrevex.durak.ItemModel im)
    {
        header.text = TextManager.GetString(headerText).ToUpper();
        paid.text = paidText;

        // The image is chosen by matching sprite names against the untranslated header key.
        for (int i = 0; i < boardsSpr.Length; i++)
        {
            if (boardsSpr[i].name == headerText)
            {
                boardImage.sprite = boardsSpr[i];
                break;
            }
        }
		buyButton.gameObject.SetActive (true);
		takeButton.gameObject.SetActive (true);
		buyButtonText.text = TextManager.GetString ("BUY");
		takeButtonText.text = TextManager.GetString ("TAKE");
        model = im;
        im.OnModelChange += HandleOnModelChange;
		// SetChoose reads model.Purchased, so model has to be assigned before this call.
		SetChoose (false);
		if (model.Purchased) {
			ShowButton (false, true);
			paidObj.SetActive (false);
		} else {
			ShowButton (true, false);
		}
    }

    void HandleOnModelChange(params object[] args)
    {
        // Only the "purchased" change is acted on; once the item is bought, the price is hidden
        // and Take replaces Buy.
        switch((string)args[0])
        {
            case "purchased":
			if (model.Purchased) {
				if (paid != null) {
					paidObj.SetActive(false);
					ShowButton(false, true);
				}
				else {
					Debug.LogError("Exception!");
				}
			} else {
				paid.text = model.Cost.ToString ();
			}
                break;
        }
    }

    public void OnClickBtn()
    {
        parent.OnClickBtn(model);
    }

	public void SetChoose(bool isChoose){
		chooseSpr.enabled = isChoose;
		if (isChoose) {
			chooseSpr.GetComponent<ShowMessage> ().InitScaleShow ();
		}
		// A bought item shows Take only while it is not chosen: SetChoose(true) hides both buttons
		// and SetChoose(false) shows Take. Unbought items keep their Buy button.
		if (model.Purchased) {
			ShowButton (false, !isChoose);
		}
	}

    public void BtnEnable()
    {
        buyButton.interactable = true;
		takeButton.interactable = true;
    }
    public void BtnDisable()
    {
        buyButton.interactable = false;
		takeButton.interactable = false;
    }

    public void Destroy()
    {
        model.OnModelChange -= HandleOnModelChange;
        // The GameObject is removed after a 0.1 second delay.
        Destroy(gameObject,0.1f);
    }

	private void ShowButton(bool isShowBuy, bool isShowTake){
		buyButton.gameObject.SetActive (isShowBuy);
		takeButton.gameObject.SetActive (isShowTake);
	}
}
