/*
 * Shows one coin pack row with a translated title, reward, price and a pack image picked by name,
 * and sends its Buy click with the stored ItemModel to the parent CoinsView. Unlike the board
 * rows, it does not listen to model changes, so Destroy only removes the object after 0.1 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class InAppCoinsView : MonoBehaviour {

    public Sprite[] coinsSpr;
    public Image coinsImage;
    public Text paid;
    public Text profit;
    public Text header;
    public ru.evrevex.durak.ItemModel model;
    public CoinsView parent;
    public Button button;
    public Text buyText;

    public void SetData(string headerText, string profitText, string paidText, ru.evrevex.durak.ItemModel im)
    {
        header.text = TextManager.GetString(headerText).ToUpper();
        profit.text = profitText;
        paid.text = paidText;

        // The untranslated header key must equal a sprite name for the image to change.
        for (int i = 0; i < coinsSpr.Length; i++)
        {
            if (coinsSpr[i].name == headerText)
            {
                coinsImage.sprite = coinsSpr[i];
                break;
            }
        }
        buyText.text = TextManager.GetString("BUY");
        model = im;
    }

    public void OnClickBtn()
    {
        Debug.Log(" on click btn");
        parent.OnClickBtn(model);
    }
    public void BtnEnable()
    {
        button.interactable = true;
    }
    public void BtnDisable()
    {
        button.interactable = false;
    }

    public void Destroy()
    {
        Destroy(gameObject,0.1f);
    }
}
