/*
 * Shows a quick purchase popup for one coin pack and reports the player's button choice through
 * OnResult. Show fills in the pack name, reward and price from its arguments and re-enables the
 * buy and back buttons. OnClickBtn disables those buttons and raises "EventOnBtnClicked" with the
 * button's name, so a second click cannot fire until the next Show.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;

public class FastBuyView : GameComponentBase, IGameComponent
{
    public Sprite[] coinsSpr;
    public Image coinsImage;
    public Text paid;
    public Text profit;
    public Text headerText;
    public Text coinPackText;
    public Text rewardForVideoAds;
    public Button buyBtn;
    public Button getFreeCoinsBtn;
    public Text getFreeCoinsText;
    public Button backBtn;
    public ShowMessage fb_item;
    Vector3 startPosition;

    public override event DLogicEvent OnResult;

    void Start()
    {
        fb_item.FastHide();
        headerText.text = TextManager.GetString("TOP UP YOUR ACCOUNT");
        getFreeCoinsText.text = TextManager.GetString("getFreeCoinsText");
        rewardForVideoAds.text = TextManager.GetString("+50 COINS");
    }

    public override void Show(params object[] args)
    {
        fb_item.InitScaleShow();
        BtnEnable();
        // Callers pass a single object[] as the only argument. It is unwrapped here to read the
        // pack key, the reward string and the price string, in that order.
        args = (object[])args[0];
        coinPackText.text = TextManager.GetString((string)args[0]).ToUpper();
        profit.text = (string)args[1] + " " + TextManager.GetString("COINS");
        paid.text = (string)args[2];

        for(int i = 0; i < coinsSpr.Length; i++)
        {
            // Sprites are matched against the untranslated pack key; if nothing matches, the
            // previous sprite stays.
            if(coinsSpr[i].name == (string)args[0])
            {
                coinsImage.sprite = coinsSpr[i];
                break;
            }
        }
    }

    public override void Hide(params object[] args)
    {
        fb_item.InitScaleHide();
    }

    public void OnClickBtn(string nameBtn)
    {
        BtnDisable();
        OnResult(this, new LogicEventArgs("EventOnBtnClicked",nameBtn));
    }
    public void BtnEnable()
    {
        buyBtn.interactable = true;
        backBtn.interactable = true;
    }
    public void BtnDisable()
    {
        buyBtn.interactable = false;
        backBtn.interactable = false;
    }
    public void SetFreeCoinsBtnState(params object[] args)
    {
        // This uses the same wrapping as Show: args[0] holds an object[] whose first element is a
        // bool.
        args = (object[])args[0];
        getFreeCoinsBtn.interactable = (bool)args[0];
    }
}
