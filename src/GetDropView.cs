/*
 * Drives the button of the ability whose drop card ids are shown in a table. Init subscribes to
 * the SpecialAbility model's active and purchase events, RefreshView replays the current state
 * through the same handlers, and Refresh fills the table.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;

public class GetDropView : MonoBehaviour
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
        // Purchase state runs second, so greenContur ends equal to IsPurchased.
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

        // The contour turns off when the limit check fails; the ticket price follows the active
        // state only until purchase.
        if (!model.CheckLimitCountRefresh())
        {
            greenContur.enabled = false;
        }

        if(!model.IsPurchased)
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
            // Acts only while the model is active; true disables the button.
            button.interactable = !isActive;
        }
    }

    public void Refresh(TableCardsInfoView table)
    {
        Debug.Log("Refresh VIEW " + GetType());
        // The model must be a GetDropAbility or the cast throws.
        table.Show(((GetDropAbility)model).dropCardsId);
        headerText.text = TextManager.GetString("GetDropHeaderText") + ":";
    }
}
