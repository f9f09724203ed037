/*
 * Same pattern for the opponent-cards ability: Init hooks the model's events, RefreshView replays
 * active then purchased state, and Refresh shows one opponent's card ids, chosen by index, in the
 * table.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;

public class GetOpponentCardsView : MonoBehaviour
{
    public Image abilityImage;
    public GameObject ticketPriceObj;
    public Image greenContur;
    public Text headerText;
    public Button button;

    SpecialAbility model;

    public void Init(SpecialAbility sa)
    {
        model = sa;
        model.OnSpecialAbilityPurchaseStateChanged += HandleOnSpecialAbilityPurchaseStateChanged;
        model.OnSpecialAbilityActiveStateChanged += HandleOnSpecialAbilityActiveStateChanged;
    }

    public void RefreshView()
    {
        // Running the purchase handler last lets it override the contour and ticket price set by
        // the active handler.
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

        // The contour goes off when CheckLimitCountRefresh returns false, whatever active value
        // was passed.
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
            // Applies only while the model is active; true makes the button non-interactable.
            button.interactable = !isActive;
        }
    }

    public void Refresh(TableCardsInfoView table, int index)
    {
        Debug.Log("Refresh VIEW " + GetType());
        // index must be within opponentsCardsId, and the model must be a GetOpponentCardsAbility
        // for the cast.
        table.Show(((GetOpponentCardsAbility)model).opponentsCardsId[index]);
        headerText.text = TextManager.GetString("GetOpponentCardsHeaderText") + ":";
    }
}
