/*
 * Renders one board entry in the shop: artwork looked up by name, a translated title, a price, and
 * a Buy or Take button depending on whether its ItemModel is purchased. The row listens to the
 * model's OnModelChange from SetData onward and stops in Destroy, so rows should be removed
 * through Destroy. Clicks go to the owning BoardsView with the model, and SetChoose highlights the
 * entry with both a sprite and a background.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class InAppBoardView : MonoBehaviour {

    public Sprite[] boardsSpr;
    public Image boardImage;
    public Text paid;
    public Text header;
    public ru.evrevex.durak.ItemModel model;
    public BoardsView parent;
	public Image chooseSpr;
	public Image chooseBg;
	public Button buyButton;
	public Button takeButton;
	public GameObject paidObj;
	public Text buyButtonText;
	public Text takeButtonText;

    public void SetData(string headerText,string paidText, ru.evrevex.durak.ItemModel im)
    {
        header.text = TextManager.GetString(headerText).ToUpper();
        paid.text = paidText;

        // Sprite names are compared with the untranslated header key; if none matches, boardImage
        // keeps its current sprite.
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
		// This needs model to be set already, since SetChoose checks model.Purchased.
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
        // Other change names fall through with no effect; on "purchased", a bought item loses its
        // price and shows Take.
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
		chooseBg.enabled = isChoose;
		if (isChoose) {
			chooseSpr.GetComponent<ShowMessage> ().InitScaleShow ();
		}
		// A bought item that is chosen shows no buttons; a bought item that is not chosen shows
		// Take only.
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
        // Removal is delayed by 0.1 seconds, after the model handler is detached.
        Destroy(gameObject,0.1f);
    }

	private void ShowButton(bool isShowBuy, bool isShowTake){
		buyButton.gameObject.SetActive (isShowBuy);
		takeButton.gameObject.SetActive (isShowTake);
	}
}
