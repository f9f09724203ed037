/*
 * Shows a promotional banner for another game and opens that game's store page when the banner is
 * tapped. _Start fills bannerInfo and hides the canvas. A _on_show_banner event makes Show pick a
 * random key other than gameName, set the matching sprite and header, and enable the canvas.
 * Clicking the banner or the close button ends in Hide.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BannersController : AssignerBase, IAssigner
{
    public Canvas canvas;
    public Text gameHeaderText;
    public Text downloadText;
    public string gameName = string.Empty;

    public Image banSpr;
    public Sprite[] banners;

    private string currentBannerKey = string.Empty;
    /// <summary>
    /// Each value holds three entries: index 0 is the sprite name, index 1 is the localized header,
    /// and index 2 is the query appended to the store address.
    /// </summary>
    private Dictionary<string, string[]> bannerInfo;
    private List<string> gameKey = new List<string>() { "durak", "burkozel", "checkers", "sevens", "narde", "backgammon", "domino" };

    private bool timerOn;
    private float df;


    public override void _Start()
    {
        base._Start();

        bannerInfo = new Dictionary<string, string[]>();
        bannerInfo.Add("durak", new string[] { "durak", TextManager.GetString("DURAK THE CARD GAME"), "id=ru.evrevex.durak" });
        bannerInfo.Add("burkozel", new string[] { "burkozel", TextManager.GetString("BURKOZEL THE CARD GAME"), "id=ru.evrevex.burkozel" });
        bannerInfo.Add("checkers", new string[] { "checkers", TextManager.GetString("CHECKERS ONLINE"), "id=ru.evrevex.draughts" });
        bannerInfo.Add("sevens", new string[] { "sevens", TextManager.GetString("SEVENS THE CARD GAME"), "id=ru.evrevex.sevens" });
        bannerInfo.Add("narde", new string[] { "narde", TextManager.GetString("RUSSIAN NARDE ONLINE"), "id=ru.evrevex.nardi" });
        bannerInfo.Add("backgammon", new string[] { "backgammon", TextManager.GetString("BACKGAMMON ONLINE"), "id=ru.evrevex.backgammon" });
        bannerInfo.Add("domino", new string[] { "domino", TextManager.GetString("DOMINO ONLINE"), "id=ru.evrevex.domino" });

        Hide();
    }

    #region Unity_BuildInFunctions

    void Update()
    {
    }
    #endregion

    #region Event_Processing

    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "_on_show_banner":
                Show();
                break;
        }
    }

    #endregion

    #region Callback_Methods

    private void Show()
    {
        bool isKeyDefined = false;

        // Draws again until the key differs from gameName. If gameName is one of the seven keys,
        // each draw succeeds with probability 6/7; if it matches none of them, the first draw is
        // kept.
        while(!isKeyDefined)
        {
            int r = UnityEngine.Random.Range(0, gameKey.Count);
            isKeyDefined = true;

            currentBannerKey = gameKey[r];

            if (currentBannerKey == gameName)
                isKeyDefined = false;
        }

        string keyID = bannerInfo[currentBannerKey][0];

        // Looks for the sprite whose name equals the entry's sprite name. If no sprite matches,
        // banSpr keeps its previous sprite.
        for(int i = 0; i < banners.Length; i++)
        {
            if(banners[i].name == keyID)
            {
                banSpr.sprite = banners[i];
                break;
            }
        }

        gameHeaderText.text = bannerInfo[currentBannerKey][1];
        canvas.enabled = true;
    }

    private void Hide()
    {
        // _Start also calls Hide, so this message is sent once at startup and again on every
        // banner or close click.
        SendActiveLogic("end_interstitial_not_loaded", null);
        canvas.enabled = false;
    }

    
    #endregion

    #region GUI_Events

    public void OnBannerClick()
    {
        // Needs Show to have set currentBannerKey first. The store app link is tried first; if it
        // throws a UnityException, the store web page with the same query is opened instead.
        try
        {
            Application.OpenURL("market://details?" + bannerInfo[currentBannerKey][2]);
        }
        catch (UnityException)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?" + bannerInfo[currentBannerKey][2]);
        }

        if(MainSettings.GA)
            MainSettings.GA.LogScreen("House ads " + currentBannerKey);

        Hide();
    }

    public void OnCloseClick()
    {
        Hide();
    }

    #endregion
}
