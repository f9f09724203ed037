/// <summary>
/// Links the game's button panel to the event system in both directions. Global show, hide, enable,
/// disable and action-button-placement events become Do calls that carry their arguments. Click
/// results go back to the active logic under command names. Only the action-button click passes its
/// arguments on; every other click is forwarded by name alone.
/// </summary>
public class ButtonsAssigner : AssignerBase, IAssigner
{
    protected override void HandleOnGlobalEvent(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "on_buttons_show":
            Do("ShowButtons", args.Args);
            break;
        case "on_buttons_hide":
            Do("HideButtons", args.Args);
            break;
        case "on_buttons_enable":
            Do("EnableButtons", args.Args);
            break;
        case "on_buttons_disable":
            Do("DisableButtons", args.Args);
            break;
        case "on_action_button_place_changed":
            Do("SetActionButtonPlace", args.Args);
            break;
        }
    }
    /// <summary>
    /// Maps each click result to exactly one command. mod_ names cover pause, leave, white flag,
    /// resume, restart and its confirmation, chat, main menu, info panel and abilities. btn_ names
    /// cover action, continue, game-over close, the transfer buttons and hiding the friends list.
    /// </summary>
    protected override void HandleOnResult(object sender, ru.evrevex.logic.LogicEventArgs args)
    {
        switch (args.EventName) {
        case "EventOnActionButtonClick":
            // This is the only case that forwards args.Args; every other click below loses
            // whatever arguments the view attached.
            SendActiveLogic("btn_ActionButton", args.Args);
            break;
        case "EventOnGamePauseButtonClick":
            SendActiveLogic("mod_btnGamePause");
            break;
        case "EventOnGameLeaveButtonClick":
            SendActiveLogic("mod_btnGameLeave");
            break;
        case "EventOnWhiteFlagButtonClick":
            SendActiveLogic("mod_btnWhiteFlag");
            break;
        case "EventOnGameResumeButtonClick":
            SendActiveLogic("mod_btnGameResume");
            break;
        case "EventOnGameRestartButtonClick":
            SendActiveLogic("mod_btnGameRestart");
            break;
        // The restart confirmation's Yes and No arrive as separate results, and each has its own
        // command.
        case "EventOnRestartYesButtonClick":
            SendActiveLogic("mod_btnYesRestart");
            break;
        case "EventOnRestartNoButtonClick":
            SendActiveLogic("mod_btnNoRestart");
            break;
        case "EventOnGameContinueButtonClick":
            SendActiveLogic("btn_GameContinue");
            break;
        case "EventOnCloseGameOverButtonClick":
            SendActiveLogic("btn_CloseGameOver");
            break;
        case "EventOnGameChatButtonClick":
            SendActiveLogic("mod_btnGameChat");
            break;
        case "EventOnMainMenuButtonClick":
            SendActiveLogic("mod_btnMainMenu");
            break;
        case "EventOnTransferCloseButtonClick":
            SendActiveLogic("btn_TransferClose");
            break;
        case "EventOnTransferThrowButtonClick":
            SendActiveLogic("btn_TransferThrow");
            break;
        case "EventOnTransferBeatButtonClick":
            SendActiveLogic("btn_TransferBeat");
            break;
        case "EventOnTransferTicketButtonClick":
            SendActiveLogic("btn_TransferTicket");
            break;
        case "EventOnFriendsListHide":
            SendActiveLogic("btn_FriendsListHide");
            break;
        case "EventOnGameInfoPanelClick":
            SendActiveLogic("mod_btnGameInfoPanel");
            break;
        case "EventOnSpecialAbilitiesClick":
            SendActiveLogic("mod_btnSpecialAbilitiesPanel");
            break;
        }
    }
}
