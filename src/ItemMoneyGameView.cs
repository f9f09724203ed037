/*
 * Renders one row of the money-game list and keeps it in step with its model. MoneyGamesView
 * creates the row, sets parent and calls Init, which fills the texts and icons, stores the model,
 * registers the row as the model's view and subscribes to the model's change events. Those
 * handlers later update the room name, seat icons, button state and row visibility, and a click is
 * handed back to parent together with the model. Init casts the model to MoneyGameModel, so the
 * IMoneyGame passed in must be that class.
 */
using UnityEngine;
using ru.evrevex.logic;
using UnityEngine.UI;

public class ItemMoneyGameView : MonoBehaviour
{
    /// <summary>
    /// SetCountPlayers puts sprite 0 on every visible seat, and HandleOnCountPlayerChange puts
    /// sprite 1 on seats below the reported count.
    /// </summary>
    public Sprite[] playersOnOffSprites;
    public Image[] playersOnOffImages;

    public Sprite[] throwInModeSprites;
    public Image   throwInModeImg;

    public Text paidText;

    public Text countCards;

    public Text headerName;

    public Text gameTypeText;

    public IMoneyGame model;
    public MoneyGamesView parent;

    public Button button;

    public Image privateImage;

    public void Init(string headerText, int paid, int cPlayers, 
        int cCards,bool isAllThrowIn, string pass, string gameType, IMoneyGame im )
    {
        headerName.text = headerText;
        var paidTrans = string.Empty;

        // Only these four stakes get short labels, so 2500 becomes "2.5K" while 3000 falls to the
        // default and prints as "3000".
        switch (paid)
        {
            case 1000:
                {
                    paidTrans = "1K";
                    break;
                }
            case 2500:
                {
                    paidTrans = "2.5K";
                    break;
                }
            case 5000:
                {
                    paidTrans = "5K";
                    break;
                }
            case 10000:
                {
                    paidTrans = "10K";
                    break;
                }
            default:
                {
                    paidTrans = paid.ToString();
                    break;
                }
        }
        paidText.text = paidTrans;
        countCards.text = cCards.ToString();
        SetCountPlayers(cPlayers);
        SetThrowInMode(isAllThrowIn);
        SetGameType(gameType);
        SetPrivateRoom(pass);
        model = im;

        // The button starts from the model's activeGame flag and afterwards follows
        // HandleOnActiveChange.
        button.interactable = ((MoneyGameModel)im).activeGame;

        ((MoneyGameModel)model).view = this;
        ((MoneyGameModel)model).OnActiveChange += HandleOnActiveChange;
        ((MoneyGameModel)model).OnShowChange += HandleOnShowChange;
        ((MoneyGameModel)model).OnCountPlayerChange += HandleOnCountPlayerChange;
        ((MoneyGameModel)model).OnNameRoomChange += HandleOnNameRoomChange;
    }

    private void HandleOnNameRoomChange(object[] args)
    {
        headerName.text = (string)args[0];
    }

    /// <summary>
    /// Sets how many seat icons the row shows: with count 3 and five images, images 0 to 2 are
    /// enabled with sprite 0 and images 3 and 4 are hidden.
    /// </summary>
    private void SetCountPlayers(int count)
    {
        for (var i = 0; i < playersOnOffImages.Length; i++)
        {
            if (i >= count)
            {
                playersOnOffImages[i].enabled=false;
            }
            else
            {
                playersOnOffImages[i].sprite = playersOnOffSprites[0];
                playersOnOffImages[i].enabled = true;
            }
        }
    }

    private void SetThrowInMode(bool isAllThrow)
    {
        if (isAllThrow)
        {
            throwInModeImg.sprite = throwInModeSprites[0];
        }
        else
        {
            throwInModeImg.sprite = throwInModeSprites[1];
        }
    }

    private void SetPrivateRoom( string pass)
    {
        
        // Any non-empty password shows the private icon, and an empty one hides it.
        if (pass.Length > 0)
        {
            privateImage.gameObject.SetActive(true);
        }
        else
        {
            privateImage.gameObject.SetActive(false);
        }
    }

    private void SetGameType(string gt)
    {
        // Only "01" and "02" set a localized label; any other code leaves gameTypeText as it was.
        switch(gt)
        {
            case "01":
                {
                    gameTypeText.text = TextManager.GetString("THROW-IN");
                    break;
                }
            case "02":
                {
                    gameTypeText.text = TextManager.GetString("TRANSFERABLE");
                    break;
                }
        }
    }

    /// <summary>
    /// Only swaps sprites and never enables images, so seats hidden by SetCountPlayers stay hidden.
    /// With a count of 2, images 0 and 1 get sprite 1 and the rest go back to sprite 0.
    /// </summary>
    private void HandleOnCountPlayerChange(object[] args)
    {
        var countIner = (int)args[0];

        for (var i = 0; i < playersOnOffImages.Length; i++)
        {
            if (i >= countIner)
            {
                playersOnOffImages[i].sprite = playersOnOffSprites[0];
            }
            else
            {
                playersOnOffImages[i].sprite = playersOnOffSprites[1];
            }
        }
    }

    private void HandleOnActiveChange(object[] args)
    {
        button.interactable = (bool)args[0];
    }

    private void HandleOnShowChange(object[] args)
    {
        gameObject.SetActive((bool)args[0]);
    }

    public void OnClickBtn()
    {
        parent.OnItemClickBtn(model);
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
        // The row is removed after a 0.1 second delay. MoneyGamesView calls this through the
        // model's view when the game leaves the collection.
        Destroy(gameObject,0.1f);
    }
}
