/*
 * Four-digit PIN entry pad. A global on_show_message event naming pinpad calls Init, which resets
 * every slot to an underscore and starts the cursor blink. Digit presses fill slots from left to
 * right, and a negative number deletes the last digit. The OK button sends the joined digits
 * through SendActiveLogic.
 */
using UnityEngine;
using UnityEngine.UI;
using ru.evrevex.logic;

public class PinPadController : AssignerBase, IAssigner {

    public Button       okBtn;
    public Text[]       pincodeItems;

    /// <summary>
    /// This is the index of the next slot to fill, ranging from 0 to maxNum.
    /// </summary>
    private int         currentNum;
    private int         maxNum = 4;

    private bool        blinking;
    private float       df;

    public override void _Start() {
        base._Start();
    }

    /// <summary>
    /// While blinking, the frame time accumulates in df, and every half second the cursor slot
    /// toggles.
    /// </summary>
    void Update() {
        if (blinking) {
            df += Time.deltaTime;
            if (df > 0.5f) {
                df = 0f;
                SetEmptyNum();
            }
        }
    }

    void SetEmptyNum() {
        for (int i = 0; i < pincodeItems.Length; i++) {
            if (i == currentNum) {
                // The current slot flips between underscore and space. A slot holding a digit
                // matches neither case and is left as it is.
                switch (pincodeItems[currentNum].text) {
                    case "_":
                        pincodeItems[currentNum].text = " ";
                        break;
                    case  " ":
                        pincodeItems[currentNum].text = "_";
                        break;
                }
            }
            else {
                // Other empty slots are reset to underscore, so a slot left blank by an earlier
                // blink does not stay blank after the cursor moves.
                if (pincodeItems[i].text == " " || pincodeItems[i].text == "_") {
                    pincodeItems[i].text = "_";
                }
            }
        }
    }

    void Init() {
        currentNum = 0;
        for (int i = 0; i < pincodeItems.Length; i++) {
            pincodeItems[i].text = "_";
        }
        df = 0f;
        okBtn.interactable = false;
        blinking = true;
    }

    public void OnBtnClick(string name) {
        Debug.Log(name);
        switch (name) {
            case "pinpad_ok":
                // Joins the first four slots. For example, digits 1, 2, 3 and 4 send the string
                // 1234.
                SendActiveLogic("end_button_clicked", new object[] { name, (pincodeItems[0].text + pincodeItems[1].text + pincodeItems[2].text + pincodeItems[3].text).ToString() });
                break;
            default:
                SendActiveLogic("end_button_clicked", new object[] { name });
                break;
        }

    }

    public void OnNumClick(int num) {
        blinking = false;
        // A num of -1 or lower acts as backspace, and digits beyond the fourth are ignored.
        if (num > -1) {
            if (currentNum < maxNum) {
                pincodeItems[currentNum].text = num.ToString();
                currentNum ++;
            }
        } else {
            if (currentNum > 0) {
                currentNum --;
                pincodeItems[currentNum].text = "_";
            }
        }
        // OK becomes pressable only when all four digits are filled, and the cursor stops blinking
        // then.
        if (currentNum > 3) {
            okBtn.interactable = true;
            blinking = false;
        }
        else {
            okBtn.interactable = false;
            blinking = true;
        }
    }

    protected override void HandleOnGlobalEvent(object sender, LogicEventArgs args) {
        switch (args.EventName) {
            case "on_show_message":
                if ((string)args.Args[0] == "pinpad") {
                    Init();
                }
                break;
        }
    }
}
