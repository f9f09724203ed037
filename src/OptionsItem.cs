/*
 * One settings row, made of a name label, a state label and a knob that jumps between two marker
 * transforms.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsItem : MonoBehaviour {

    public Text            name;
    public Text            state;

    public Image           knobe;

    public Transform[]     positions;

    public void SetName(string nameText) {
        name.text = nameText;
    }

    public void Refresh(string stateText, bool val) {
        state.text = stateText;
        if (val) {
            // positions needs at least two entries: index 1 is the spot for true and index 0 the
            // spot for false. World positions are copied.
            knobe.transform.position = positions[1].position;
        } else {
            knobe.transform.position = positions[0].position;
        }
    }
}
