/*
 * Leaderboard frame that localizes its texts on start, shows or hides the loader, and recolours
 * the header for the active period. Each button click is passed on as "end_button_clicked" with
 * the button name, followed by the "end_lb_btn_clicked" event.
 */
using ru.evrevex.logic;
using UnityEngine;
using UnityEngine.UI;

public class MainLeaderboardView : AssignerBase
{
    public Text onlineSTatText;
    public ShowMessage loaderSuits;
    public Image headerBg;
    public Image frameBg;
    public Text headerText;
    public Sprite[] textures_1;
    public Sprite[] textures_2;
    /// <summary>
    /// The order daily, weekly, monthly, overall is shared with SetColorLeaderboard, textures_1,
    /// textures_2 and OnMedalsClick. The strings also serve as localization keys and as the button
    /// names that AppLeaderboardInit.End matches.
    /// </summary>
    string[] headers = new string[]{"LEADER OF THE DAY",
                                    "LEADER OF THE WEEK",
                                    "LEADER OF THE MONTH",
                                    "OVERALL"};

    public Text[] textToLocalization;

    protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args)
    {
        switch (args.EventName)
        {
            case "on_set_active_loader":
                SetActiveLoader(args.Args);
                break;
            case "on_set_color_leaderboard":
                SetColorLeaderboard(args.Args);
                break;
        }
    }

    protected override void HandleOnResult(object sender, LogicEventArgs args)
    {
        
    }

    public override void _Start()
    {
        onlineSTatText.text = TextManager.GetString("profile_leaderboard");
        loaderSuits.FastHide();
        SetTextLocalization();
    }

    public void OnBtnClick(string nameBtn)
    {
        SendActiveLogic("end_button_clicked", new object[] { nameBtn });
        SendEvent(new LogicEventArgs("end_lb_btn_clicked"));
    }

    /// <summary>
    /// args[0] must be a bool: true starts the loader's show animation, false starts its hide
    /// animation.
    /// </summary>
    void SetActiveLoader(params object[] args)
    {
        if((bool)args[0])
            loaderSuits.InitScaleShow();
        else
            loaderSuits.InitScaleHide();
    }

    public void SetColorLeaderboard(params object[] args)
    {
        // Maps a request command to a header index, so "get_weekly" gives 1, which selects "LEADER
        // OF THE WEEK", textures_1[1] and textures_2[1]. An unknown command leaves the index at -1
        // and changes nothing.
        int index = -1;
        switch ((string)args[0])
        {
            case "get_around":
                    index = 3;
                break;
            case "get_daily":
                    index = 0;
                break;
            case "get_weekly":
                    index = 1;
                break;
            case "get_monthly":
                    index = 2;
                break;
        }
        if (index > -1)
        {
            headerText.text = TextManager.GetString(headers[index]);
            headerBg.sprite = textures_1[index];
            frameBg.sprite = textures_2[index];
        }
    }

    public void OnMedalsClick(int index)
    {
        // Sends the header string at index, so index 0 acts like a "LEADER OF THE DAY" button.
        SendActiveLogic("end_button_clicked", new object[] { headers[index] });
    }

    void SetTextLocalization()
    {
        foreach (var txt in textToLocalization)
        {
            if (txt != null)
            {
                // Each Text's GameObject name is its localization key; null slots are skipped.
                var n = txt.name;
                txt.text = TextManager.GetString(n);
            }
        }
    }
}
