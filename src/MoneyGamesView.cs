/*
 * Drives the money-game lobby screen: balance and ticket counters, the open and private tab
 * buttons, the filter panel, the loader and the list of game rows. Init takes a
 * MoneyGameCollection and follows its add and remove events, creating an ItemMoneyGameView for
 * each added game and destroying the row stored on a removed model. User actions leave through
 * OnResult as LogicEventArgs named "EventOnItemClick" or "EventOnBtnClicked". The public setters
 * each receive their payload wrapped as an object array in args[0].
 */
using UnityEngine;
using ru.evrevex.logic;
using UnityEngine.UI;

public class MoneyGamesView : GameComponentBase, IGameComponent
{
    public Text balanceText;
    public Text ticketsText;
    public Text TitleText;

    public GameObject content;
    private Vector3 startPosition;

    public Button getFreeCoinsBtn;
    public Text GetFreeCoinsBtnText;

    public ShowMessage loaderSuits;

    public MoneyGameFilterView filter;

    /// <summary>
    /// buttons[0] is the open-games tab and buttons[1] is the private tab. buttonSprites[1] marks
    /// the selected tab and buttonSprites[0] marks the other.
    /// </summary>
    public Button[] buttons;
    public Sprite[] buttonSprites;

    private MoneyGameCollection collection;


    public override event DLogicEvent OnResult;

    // Use this for initialization
    void Start()
    {
        TitleText.text = TextManager.GetString("OPEN GAMES");
        buttons[0].image.sprite = buttonSprites[1];
        buttons[1].image.sprite = buttonSprites[0];
        GetFreeCoinsBtnText.text = TextManager.GetString("getFreeCoinsText");
        loaderSuits.FastHide();
        SetTextOnButtons();
    }

    public void Init(params object[] args)
    {

        // The payload arrives nested, and its first element must be the MoneyGameCollection.
        args = args[0] as object[];
        TitleText.text = TextManager.GetString("OPEN GAMES");
        buttons[0].image.sprite = buttonSprites[1];
        buttons[1].image.sprite = buttonSprites[0];
        collection = (MoneyGameCollection)args[0];
        // Rows are created only from OnAdded, and Init does not draw games already in the
        // collection.
        collection.OnAdded += HandleOnAdded;
        collection.OnRemoved += HandleOnRemoved;
    }

    private void HandleOnRemoved(object[] args)
    {
        // ItemMoneyGameView.Init stored the row as the model's view, which is how removal finds
        // the row to destroy.
        Debug.Log(((MoneyGameModel)args[0]).view);
        ((MoneyGameModel)args[0]).view.Destroy();
    }

    private void HandleOnAdded(object[] args)
    {
        CreateItem((IMoneyGame)args[0]);
    }

    public override void Show(params object[] args)
    {

    }

    public override void Hide(params object[] args)
    {

    }

    public void OnChangeBalance(params object[] args)
    {
        args = args[0] as object[];
        // Concatenating with an empty string turns the int into decimal text, so 1500 shows as
        // "1500".
        balanceText.text = string.Empty + (int)args[0];
    }

    public void OnChangeTickets(params object[] args)
    {
        args = args[0] as object[];
        ticketsText.text = string.Empty + (int)args[0];
    }

    public void CreateItem(IMoneyGame im)
    {
        // The prefab is loaded from Resources by name on each call. SetParent with false keeps the
        // prefab's local layout under content.
        GameObject go = (GameObject)Instantiate(Resources.Load("ItemMoneyGame"));
        go.transform.SetParent(content.transform, false);
        // parent is set before Init so that the row's click can be routed back to OnItemClickBtn.
        go.GetComponent<ItemMoneyGameView>().parent = this;
        go.GetComponent<ItemMoneyGameView>().Init(im.Name, im.Cost,
            im.CountPlayers, im.CountCards, im.IsAllThrowIn, im.Pass, im.GameType, im);
    }

    public void OnItemClickBtn(IMoneyGame im)
    {
        Debug.Log(" on click btn " + im.Name);
        OnResult.Invoke(this, new LogicEventArgs("EventOnItemClick", im));
    }

    public void OnBtnClick(string nameBtn)
    {

        // An unknown name changes neither the title nor the tabs, but the event below is still
        // raised with that name.
        switch (nameBtn)
        {
            case "open_game":
                {
                    TitleText.text = TextManager.GetString("OPEN GAMES");
                    buttons[0].image.sprite = buttonSprites[1];
                    buttons[1].image.sprite = buttonSprites[0];
                    break;
                }
            case "private_game":
                {
                    TitleText.text = TextManager.GetString("PRIVATE GAMES");
                    buttons[0].image.sprite = buttonSprites[0];
                    buttons[1].image.sprite = buttonSprites[1];
                    break;
                }
        }

        OnResult.Invoke(this, new LogicEventArgs("EventOnBtnClicked", nameBtn));
    }

    public void SetFreeCoinsBtnState(params object[] args)
    {
        args = (object[])args[0];
        getFreeCoinsBtn.interactable = (bool)args[0];
    }

    public void RefreshFilter(params object[] args)
    {
        args = (object[])args[0];
        filter.Refresh((string)args[0]);
    }
    public void SetActiveLoader(params object[] args)
    {
        args = (object[])args[0];
        // true plays the loader's show animation and false plays its hide animation.
        if ((bool)args[0])
        {
            loaderSuits.InitScaleShow();
        }
        else
        {
            loaderSuits.InitScaleHide();
        }
    }

    private void SetTextOnButtons()
    {
        foreach (var btn in buttons)
        {
            if (btn != null)
            {
                var k = btn.name;
                // Each button's GameObject name is also its localization key, and null entries in
                // the array are skipped.
                btn.GetComponentInChildren<Text>().text = TextManager.GetString(k);
            }
        }
    }
}
