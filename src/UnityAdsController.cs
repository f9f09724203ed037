/*
 * Initializes Unity Ads at start-up and shows an interstitial when the global event
 * "_on_show_unity_interstitial" arrives. If no ad is ready, it hands the request on by sending
 * "on_show_adcolony_interstitial", so another ad handler can try. Every show is logged to
 * analytics first. The show result only goes back to the game logic when the ad was skipped.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using ru.evrevex.logic;

public class UnityAdsController : AssignerBase, IAssigner
{ 
    bool enableTestMode = false; // Set this to false for the production release
    
    string zoneId = "defaultZone";

    string iosGameId = "YOUR_IOS_GAME_ID";
    string androidGameId = "YOUR_ANDROID_GAME_ID";
    
    public override void _Start()
    {
        string gameId = null;

        // The Android id is used on every platform.
        gameId = androidGameId;

        // Checks run in order: a missing id, an unsupported platform, then already initialized.
        // Only when all pass is Initialize called.
        if (string.IsNullOrEmpty(gameId))
        {
            Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
        }
        else if (!Advertisement.isSupported)
        {
            Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
        }
        else if (Advertisement.isInitialized)
        {
            Debug.Log("Unity Ads is already initialized.");
        }
        else
        {
            Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, enableTestMode ? "enabled" : "disabled"));
            Advertisement.Initialize(gameId, enableTestMode);
        }
    }

    //Слушалка событий
    protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "_on_show_unity_interstitial":
                ShowInterstitial();
                break;
        }
    }

    void ShowInterstitial()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        // When no ad is ready, no analytics event is logged and the request goes on to the
        // fallback handler.
        if (Advertisement.IsReady())
        {
			MainSettings.GA.LogEvent(new EventHitBuilder().SetEventCategory("Ads").SetEventAction("Show Interstitial").SetEventLabel("Unity"));
			Advertisement.Show(zoneId, options);
        }
        else
        {
            SendEvent(new LogicEventArgs("on_show_adcolony_interstitial"));
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed.");
                break;
            case ShowResult.Skipped:   
                Debug.Log("Video was skipped.");
                // Only a skipped ad notifies the game logic; finished and failed results are just
                // logged.
                SendActiveLogic("end_interstitial_showed", null);
                break;
            case ShowResult.Failed:
                Debug.Log("Video failed to show.");
                break;
        }
    }
}
