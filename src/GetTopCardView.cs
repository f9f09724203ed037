/*
 * Same event-driven button pattern for the top-card ability, plus drawing the revealed card:
 * Refresh parses the model's cardId, picks a suit sprite and a text color, and writes the value
 * into every value text. SetActiveContent shows or hides the card area.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;

public class GetTopCardView : MonoBehaviour
{
    public Text headerText;
    public Image abilityImage;
    public GameObject ticketPriceObj;
    public Image greenContur;
    public GameObject content;
    public Sprite[] suits;
    public Image[] suitImage;
    public Text[] valueText;

    /// <summary>
    /// Order matters: the second cardId segment indexes this array, and only the first four entries
    /// have a case in Refresh.
    /// </summary>
    string[] cs = { "clubs", "diamonds", "hearts", "spades", "black", "red" };
    string[] values = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "В", "Д", "К", "T", "ДЖ" };
    public Button button;

    SpecialAbility model;

    void Start()
    {
        // The localization key is passed in and TextManager resolves it to the header.
        headerText.text = TextManager.GetString("TOP CARD##OF THE DECK:");
    }

    public void Init(SpecialAbility sa)
    {
        model = sa;
        model.OnSpecialAbilityPurchaseStateChanged += HandleOnSpecialAbilityPurchaseStateChanged;
        model.OnSpecialAbilityActiveStateChanged += HandleOnSpecialAbilityActiveStateChanged;
    }

    public void RefreshView()
    {
        // Active state first, then purchase, so the purchase handler has the last word on contour
        // and ticket price.
        HandleOnSpecialAbilityActiveStateChanged(model.IsActive);
        HandleOnSpecialAbilityPurchaseStateChanged(model.IsPurchased);
    }

    void HandleOnSpecialAbilityActiveStateChanged(params object[] args)
    {
        button.interactable = (bool)args[0];
        Color c = abilityImage.color;

        if ((bool)args[0])
        {
            c.a = 1f;
        }
        else
        {
            c.a = 0.5f;
        }

        abilityImage.color = c;

        if (!model.CheckLimitCountRefresh())
        {
            greenContur.enabled = false;
        }

        if (!model.IsPurchased)
            ticketPriceObj.SetActive((bool)args[0]);
    }

    void HandleOnSpecialAbilityPurchaseStateChanged(params object[] args)
    {
        greenContur.enabled = (bool)args[0];
        if ((bool)args[0])
            ticketPriceObj.SetActive(false);
    }

    public void SetInteractableButton(bool isActive)
    {
        if (model.IsActive)
        {
            button.interactable = !isActive;
        }
    }

    public void Refresh()
    {
        Debug.Log("Refresh VIEW "+GetType()+" "+((GetTopCardAbility)model).cardId);
        // cardId is split on '_': segment 1 indexes cs and segment 2 indexes values, e.g. "x_2_8"
        // gives "hearts" and "10"; segment 0 is not read.
        string rest = cs[int.Parse(((GetTopCardAbility)model).cardId.Split('_')[1])];
        string val = values[int.Parse(((GetTopCardAbility)model).cardId.Split('_')[2])];

        // Default color, kept for "black" and "red", which also leave the suit images unchanged.
        Color spriteColor = new Color32(42, 32, 20, 255);

        switch (rest)
        {
            case "clubs":
                SetSuitSprite(suits[0]);
                // Clubs and spades share one color, diamonds and hearts another.
                spriteColor = new Color32(42, 32, 20, 255);
                break;
            case "diamonds":
                SetSuitSprite(suits[1]);
                spriteColor = new Color32(128, 51, 33, 255);
                break;
            case "hearts":
                SetSuitSprite(suits[2]);
                spriteColor = new Color32(128, 51, 33, 255);
                break;
            case "spades":
                SetSuitSprite(suits[3]);
                spriteColor = new Color32(42, 32, 20, 255);
                break;
        }

        for (int i = 0; i < valueText.Length; i++)
        {
            valueText[i].text = val;
            valueText[i].color = spriteColor;
        }
    }

    void SetSuitSprite(Sprite spr)
    {
        // Every suit image gets the same sprite.
        for (int i = 0; i < suitImage.Length; i++)
        {
            suitImage[i].sprite = spr;
        }
    }

    public void SetActiveContent(bool isActive)
    {
        content.SetActive(isActive);
    }
}
