/*
 * Runs a two-knob range selector over the points row. Each knob's drag limit is set from the
 * other's index, so the left knob stays at least one point left of the right knob, and the chosen
 * indices persist in PlayerPrefs. After Init or any drag, the fill line is stretched between the
 * knobs and only the rings between them are lit. GetKnobsIndex reports the range as "left_right".
 */
using ru.evrevex.logic;

using UnityEngine;
using UnityEngine.UI;

using ru.evrevex.durak;

public class BetDualSliderController : MonoBehaviour, ISliderController 
{
    public KnobDragController leftKnob, rightKnob;
    /// <summary>
    /// fillRings[i] belongs to points[i]; both arrays are walked with the same index.
    /// </summary>
    public Image[] fillRings;
    public Transform[] points;

    /// <summary>
    /// The defaults 0 and 8 are also the PlayerPrefs fallbacks used by Init.
    /// </summary>
    private int leftEdgeIndex = 0, rightEdgeIndex = 8;

    public Image imgFillLine;

    public event DChanged OnKnobDragEnd;

    private void Start()
    {
        // A no-op handler means the event always has at least one subscriber.
        OnKnobDragEnd += delegate(object[] args) { return ; };

        leftKnob.controller = this;
        rightKnob.controller = this;

        // These limits match the default range; Init replaces them with limits from the saved
        // indices.
        leftKnob.SetRightEdge(7);
        rightKnob.SetLeftEdge(1);
    }

    private void Update()
    {

    }
    public void Init()
    {
        leftEdgeIndex = PlayerPrefs.GetInt("leftEdgeIndex", 0);
        rightEdgeIndex = PlayerPrefs.GetInt("rightEdgeIndex", 8);

        leftKnob.SetRightEdge(rightEdgeIndex - 1);
        rightKnob.SetLeftEdge(leftEdgeIndex + 1);

        leftKnob.SetPoint(leftEdgeIndex);
        rightKnob.SetPoint(rightEdgeIndex);

        SetFillLineRectSize();

        SetFillDots();
    }

    public void KnobDragStart()
    {
    }

    public void KnobDrag()
    {
        SetFillLineRectSize();
        SetFillDots();
    }

	public void KnobDragEnd(KnobDragController knob, int index)
	{
        if (knob == leftKnob)
        {
            // Dropping the left knob at 3 stops the right knob from going below 4, and the new
            // index is saved at once.
            rightKnob.SetLeftEdge(index + 1);
            leftEdgeIndex = index;
            PlayerPrefs.SetInt("leftEdgeIndex", leftEdgeIndex);
        }
        else if (knob == rightKnob)
        {
            leftKnob.SetRightEdge(index - 1);
            rightEdgeIndex = index;
            PlayerPrefs.SetInt("rightEdgeIndex", rightEdgeIndex);
        }

        PlayerPrefs.Save();

        SetFillLineRectSize();
        SetFillDots();
	}

    public void SetPoint(int index)
    {
    }

    private void SetFillLineRectSize()
    {
        // For example, left x = -100 and right x = 50 give a width of 150 centred at -25.
        float width = (rightKnob.transform.localPosition.x - leftKnob.transform.localPosition.x);
        imgFillLine.rectTransform.sizeDelta = new Vector2(width,
                                                          imgFillLine.rectTransform.sizeDelta.y);
        imgFillLine.transform.localPosition = new Vector2(leftKnob.transform.localPosition.x + width/2,
                                                          imgFillLine.transform.localPosition.y);
    }

    private void SetFillDots()
    {
        for (int i = 0; i < points.Length; i++)
        {
            // The comparisons are strict, so a ring directly under a knob counts as inside the
            // range.
            if (points[i].transform.localPosition.x < leftKnob.transform.localPosition.x)
                fillRings[i].enabled = false;
            else if (points[i].transform.localPosition.x > rightKnob.transform.localPosition.x)
                fillRings[i].enabled = false;
            else
                fillRings[i].enabled = true;
        }
    }

    public string GetKnobsIndex()
    {
        return leftEdgeIndex + "_" + rightEdgeIndex;
    }
}
