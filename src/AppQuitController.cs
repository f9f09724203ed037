/*
 * Maps the hardware Escape key to a logic event chosen by the saved "maingamemode" value.
 * Single-player sends its escape event. Multiplayer sends its escape event and then a leave,
 * white-flag or resume event, depending on which quit button is interactable and whether the pause
 * panel is shown. The remaining listed modes send "end_button_clicked" with "escape".
 */
using ru.evrevex.logic;

using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.durak;

public class AppQuitController : AssignerBase, IAssigner 
{
    public Button[] quitButtons;

    public override void _Start()
    {
        base._Start();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log(" APP QUIT CONTROLLER -> PRESS " + PlayerPrefs.GetInt("maingamemode", (int)GameType.None));

            // A stored mode matching none of the cases sends nothing.
            switch (PlayerPrefs.GetInt("maingamemode", 0))
            {
                case (int)GameType.Single:
                    SendActiveLogic("mod_single_apparat_escape_button_clicked");
                    break;
                case (int)GameType.Multi:
                    SendActiveLogic("mod_multiplayer_apparat_escape_button_clicked");

                    // quitButtons[0] is checked first; when it is interactable, the leave event is
                    // sent and the white-flag branch is skipped.
                    if (quitButtons[0].interactable)
                    {   
                        Debug.Log("leave +");
						SendActiveLogic("mod_btnGameLeave");
                        return;
                    }
                    if (quitButtons[1].interactable)
                    {
                        Debug.Log("wf +");
                        // A stored "gamepause_show" of 0 sends the white flag; any other value
                        // sends resume.
                        if(PlayerPrefs.GetInt("gamepause_show", 0) == 0)
                            SendActiveLogic("mod_btnWhiteFlag");
                        else
                            SendActiveLogic("mod_btnGameResume");
                        return;
                    }
                    break;

                case (int)GameType.None:
                case (int)GameType.Local:
                case (int)GameType.Checkers:
                case (int)GameType.Chapaev:
                    SendActiveLogic("end_button_clicked", new object[] { "escape" });
                    break;
            }
        }
    }
}
