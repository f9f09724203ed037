/*
 * Labels five settings rows and updates each row's state text and knob when the game logic reports
 * a change. Every Change method unwraps its data from args[0] and reads the new bool at index 1 of
 * the inner array. It then calls OptionsItem.Refresh with a localized caption, and true moves the
 * knob to its second position.
 */
using UnityEngine;
using ru.evrevex.logic;

public class OptionsController : GameComponentBase, IGameComponent {

    public OptionsItem       soundOptions;
    public OptionsItem       actionButtonOptions;

    public OptionsItem       drawOptions;

    public OptionsItem       turnOptions;

    public OptionsItem       filterOptions;

    void Start() {
        // Row names are localized once, in Start. Keys such as PASS/TAKE are looked up exactly as
        // written.
        soundOptions.SetName(TextManager.GetString("SOUND"));
        actionButtonOptions.SetName(TextManager.GetString("PASS/TAKE"));
        drawOptions.SetName(TextManager.GetString("DRAW"));
        turnOptions.SetName(TextManager.GetString("MOVE"));
        filterOptions.SetName(TextManager.GetString("SAVE FILTERS"));
    }

    public void ChangeSoundEnable(params object[] args) {
        args = args[0] as object[];
        Debug.Log((bool)args[1]);
        // Only index 1 of the inner array is read, and it must be a bool or the cast throws.
        if ((bool)args[1]) {
            soundOptions.Refresh(TextManager.GetString("ON"), true);
        } else {
            soundOptions.Refresh(TextManager.GetString("OFF"), false);
        }
    }

    public void ChangeActionButtonPlace(params object[] args) {
        args = args[0] as object[];
        Debug.Log((bool)args[1]);
        // For the action button, true means the right side.
        if ((bool)args[1]) {
            actionButtonOptions.Refresh(TextManager.GetString("TO RIGHT"), true);
        } else {
            actionButtonOptions.Refresh(TextManager.GetString("TO LEFT"), false);
        }
    }

    public void ChangeDraw(params object[] args) {
        args = args[0] as object[];
        Debug.Log((bool)args[1]);
        if ((bool)args[1]) {
            drawOptions.Refresh(TextManager.GetString("ON"), true);
        } else {
            drawOptions.Refresh(TextManager.GetString("OFF"), false);
        }
    }

    public void ChangeTurn(params object[] args) {
        args = args[0] as object[];
        Debug.Log((bool)args[1]);
        // Here true is captioned TO THE LEFT yet still moves the knob to positions[1], and false
        // is captioned TO THE RIGHT.
        if ((bool)args[1]) {
            turnOptions.Refresh(TextManager.GetString("TO THE LEFT"), true);
        } else {
            turnOptions.Refresh(TextManager.GetString("TO THE RIGHT"), false);
        }
    }

    public void ChangeSaveFilters(params object[] args) {
        args = args[0] as object[];
        Debug.Log((bool)args[1]);
        // This follows the same pattern as sound and draw: true shows ON.
        if ((bool)args[1]) {
            filterOptions.Refresh(TextManager.GetString("ON"), true);
        }
        else {
            filterOptions.Refresh(TextManager.GetString("OFF"), false);
        }
    }
}
