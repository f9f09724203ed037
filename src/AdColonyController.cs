using UnityEngine;
using ru.evrevex.logic;
using ru.evrevex.durak;
using UnityEngine.UI;

/// <summary>
/// Rewarded video (V4VC) and interstitial ads through AdColony. It reacts to global logic events
/// and grants currency on rewarded results.
/// </summary>
public class AdColonyController : AssignerBase, IAssigner
{

    public Button[] adcolonyButtonsFREE;
    public Button[] adcolonyButtonsDB;

    string app_id = string.Empty;     
    string zone_id_free = string.Empty;
    string zone_id_db = string.Empty;
    string zone_interstitial = string.Empty;

    private int currency;
    private string adcolony_type = string.Empty;

    public override void _Start()
    {
        // Set the app version, your public key, and your zones.  This function must be the first 
        // thing you call before calling any other AdColony functions.    
        // NOTE that these three main publisher invariants must be hardcoded strings and cannot be dynamically defined.
        app_id = "YOUR_ADCOLONY_APP_ID";    
        zone_id_free = "YOUR_ADCOLONY_ZONE_ID_FREE";
        zone_id_db = "YOUR_ADCOLONY_ZONE_ID_DB";
        zone_interstitial = "YOUR_ADCOLONY_ZONE_ID_INTERSTITIAL";
        Initialize();
    }

    /// <summary>
    /// "on_get_adcolony_state" carries "db" or "free" as its first argument and refreshes the
    /// matching buttons.
    /// </summary>
    protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "on_get_adcolony_state":
                IsV4VCAvailableButtons((string)args.Args[0]);
            break;
            case "_on_show_adcolony_interstitial":
                ShowInterstitial();
                break;
        }
    }

    public void Initialize()
    {
        // Set your unique custom_id for this player for server-side currency verification.  
        AdColony.SetCustomID(AFJsonRpc.UUID);
        
        // Optional: Set your function to be called when AdColony finishes playing a video ad for use when your game should resume.
        AdColony.OnVideoFinished = OnVideoFinished;

        // Optional: Register a function to be called when the status of a V4VC transaction is known.  This function is only called once per transction and you must register this delegate BEFORE configure is called.
        AdColony.OnV4VCResult = OnV4VCResult;
        
        // Finally, call AdColony.Configure with a JSON formatted options string, your app version, public key and custom zones to initialize all of the AdColony context, to register for v4vc callbacks, and to make the entire ad system ready for use.
        AdColony.Configure("version:1.0,store:google",
                           app_id,
                           zone_id_free,
                           zone_id_db,
                           zone_interstitial);
    }


    public void PlayV4VCAd(string zoneID,bool prePopup,bool postPopup)
    {
        if(AdColony.IsV4VCAvailable(zoneID))
        {
            Debug.Log("Play AdColony V4VC Ad");

            if( prePopup ) // Pre-popup Offer
            {                                     
                AdColony.OfferV4VC(postPopup, zoneID); // Second parameter is a key for V4VCResultDelegate to recognize a specific callback.
            }
            else // No pre-popup alert
            {                        
                AdColony.ShowV4VC(postPopup, zoneID); // Second parameter is a key for V4VCResultDelegate to recognize a specific callback.
            } 
        }
        else
        {
            Debug.Log("V4VC Ad Not Available");
        }
    }

    void OnVideoFinished(bool ad_was_shown)
    {
        Debug.Log("On Video Finished");
        // Sent whether or not an ad was actually shown, so the game resumes either way.
        SendActiveLogic(new object[] { "end_interstitial_showed", null });
    }

    void OnV4VCResult(bool success,
        string name,
        int amount)
    {
        if (success)
        {
            Debug.Log("V4VC SUCCESS: name = " + name + ", amount = " + amount);
            // The analytics action is chosen from adcolony_type, which was stored when the button
            // was clicked.
            currency += amount;
            switch(adcolony_type)
            {
                case "db":
                    MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("Income").SetEventAction("Show Ads 50").SetEventLabel("Adcolony").SetEventValue(amount));
                break;
                case "free":
                    MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("Income").SetEventAction("Show Ads 25").SetEventLabel("Adcolony").SetEventValue(amount));
                break;
            }

        }
        else
        {
            Debug.LogWarning("V4VC FAILED!");
        }
        // Cleared after every result, success or failure. A later result without a new click then
        // logs no analytics event.
        adcolony_type = string.Empty;
    }

    /// <summary>
    /// Types other than "db" and "free" are ignored. The type is stored before the ad starts so the
    /// result callback can read it.
    /// </summary>
    public void ClickShowAdcolonyButton(string adcolonyType)
    {
        switch (adcolonyType)
        {
            case "db":
                adcolony_type = "db";
                PlayV4VCAd(zone_id_db, false, false);
            break;
            case "free":
                adcolony_type = "free";
                PlayV4VCAd(zone_id_free, false, false);
            break;
        }
        
    }
    //---------------------------Кнопки активны тогда когда видео есть на сервере\-------------------------------
    void IsV4VCAvailableButtons(string adcolonyType)
    {
        switch (adcolonyType)
        {
            case "db":
                if (AdColony.IsV4VCAvailable(zone_id_db))
                {
                    SetActiveButtons(adcolonyButtonsDB, true);
                }
                else
                {
                    SetActiveButtons(adcolonyButtonsDB, false);
                }
            break;
            case "free":
                if (AdColony.IsV4VCAvailable(zone_id_free))
                {
                    SetActiveButtons(adcolonyButtonsFREE, true);
                }
                else
                {
                    SetActiveButtons(adcolonyButtonsFREE, false);
                }
            break;
        }
    }

    void SetActiveButtons(Button[] buttons, bool activity)
    {
        foreach (Button butt in buttons)
        {
            // Buttons are made non-interactable rather than hidden. The array must not be null.
            butt.interactable = activity;
        }
        
    }

    void ShowInterstitial()
    {
        // When no AdColony video is ready, a house ad is shown through "on_show_banner" instead.
        if (AdColony.IsVideoAvailable(zone_interstitial))
        {
            MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("Ads").SetEventAction("Show Interstitial").SetEventLabel("Adcolony"));
            AdColony.ShowVideoAd(zone_interstitial);
        }
        else
        {
            MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("House ads").SetEventAction("Show House ads").SetEventLabel("House ads"));
            SendEvent(new LogicEventArgs("on_show_banner"));
        } 
        
    }
    

}
