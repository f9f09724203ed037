// Stand-in for the Google Analytics v4 plugin (GoogleAnalyticsV4 and its hit builders): nothing is sent; every hit is logged.
using UnityEngine;

/// <summary>
/// Unlike the plugin's component, this one has no Inspector fields for tracking codes or app
/// details.
/// </summary>
public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Debug.Log("GA screen: " + title);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("GA event: " + builder);
    }

    public void LogItem(ItemHitBuilder builder)
    {
        Debug.Log("GA item: " + builder);
    }

    public void LogException(string exceptionDescription, bool isFatal)
    {
        Debug.Log("GA exception (fatal " + isFatal + "): " + exceptionDescription);
    }
}

/// <summary>
/// The plugin's hit builders share a base class with custom dimensions, metrics and campaign
/// fields; these builders have none of that.
/// </summary>
public class EventHitBuilder
{
    private string category;
    private string action;
    private string label;
    private long value;

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        category = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        action = eventAction;
        return this;
    }

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        label = eventLabel;
        return this;
    }

    public EventHitBuilder SetEventValue(long eventValue)
    {
        value = eventValue;
        return this;
    }

    public override string ToString()
    {
        return category + " / " + action + " / " + label + " / " + value;
    }
}

public class ItemHitBuilder
{
    private string transactionId;
    private string name;
    private string sku;
    private string category;
    private long quantity;
    private double price;

    public ItemHitBuilder SetTransactionID(string transactionID)
    {
        transactionId = transactionID;
        return this;
    }

    public ItemHitBuilder SetName(string itemName)
    {
        name = itemName;
        return this;
    }

    public ItemHitBuilder SetSKU(string itemSku)
    {
        sku = itemSku;
        return this;
    }

    public ItemHitBuilder SetCategory(string itemCategory)
    {
        category = itemCategory;
        return this;
    }

    public ItemHitBuilder SetQuantity(long itemQuantity)
    {
        quantity = itemQuantity;
        return this;
    }

    public ItemHitBuilder SetPrice(double itemPrice)
    {
        price = itemPrice;
        return this;
    }

    public override string ToString()
    {
        return transactionId + " / " + name + " / " + sku + " / " + category + " / " + quantity + " x " + price;
    }
}
