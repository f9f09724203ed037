/*
 * Turns mail-notification and first-lobby-start events into Do calls. A lobby button click goes to
 * the active logic with its arguments and is then broadcast as end_lobby_btn_clicked without them.
 */
using ru.evrevex.logic;

public class LobbyAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_set_mail_notifications":
            Do("ShowMailNotifications", args.Args);
            break;
        case "on_first_start_lobby":
            Do("ShowLobby", args.Args);
            break;
        }
    }

    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnBtnClicked":
            SendActiveLogic("end_button_clicked", args.Args);
            SendEvent(new ru.evrevex.logic.LogicEventArgs("end_lobby_btn_clicked"));
            break;
        }
    }
}
