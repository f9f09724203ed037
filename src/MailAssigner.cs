/*
 * Routes mail-screen events (init, loader, system text, refresh button and banner texture
 * download) to Do. Mail item clicks and button clicks are forwarded to the active logic with their
 * arguments.
 */
using ru.evrevex.logic;

public class MailAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_init_mail":
            Do("Init", args.Args);
            break;
        case "on_set_active_loader":
            Do("SetActiveLoader", args.Args);
            break;
        case "on_set_system_mail_text":
            Do("SetSystemMailText", args.Args);
            break;
        case "on_set_active_refresh_mail":
            Do("SetActiveRefreshBtn", args.Args);
            break;
        case "on_download_banner_texture":
            Do("DownloadBannerTexture", args.Args);
            break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName)
        {
            // Item clicks use the same end_on_item_click name as the friends assigners, so the
            // name alone does not tell which screen was clicked.
            case "EventOnItemMailClick":
                SendActiveLogic("end_on_item_click", args.Args);
                break;
            case "EventOnBtnClicked":
                SendActiveLogic("end_button_clicked", args.Args);
                break;
        }
    }
}
