/*
 * Shows one ticket pack row and forwards its Buy click with the stored ItemModel to the parent
 * TicketsView; Destroy removes the object after 0.1 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;
using ru.evrevex.durak;

public class InAppTicketsView : MonoBehaviour {

    public Image coinsImage;
    public Text paid;
    public Text profit;
    public Text profit2;
    public Text header;
    public ru.evrevex.durak.ItemModel model;
    public TicketsView parent;
    public Button button;
    public Text buyText;

    public void SetData(string headerText, string profitText, string paidText, ru.evrevex.durak.ItemModel im)
    {
        header.text = TextManager.GetString(headerText).ToUpper();
        // profitText must contain a space. "5 tickets" gives profit "5" and profit2 "5", then a
        // line break and the translation of "tickets". With no space, index [1] is out of range.
        profit.text = profitText.Split(' ')[0];
        profit2.text = profitText.Split(' ')[0]+"\n"+TextManager.GetString(profitText.Split(' ')[1]);               //число и надпись tickets
        paid.text = paidText;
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
