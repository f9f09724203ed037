/*
 * Wraps a single knob: dropping it raises OnKnobDragEnd with the point index, and SetPoint moves
 * the knob to a given index.
 */
using ru.evrevex.logic;

using UnityEngine;
using UnityEngine.UI;

using ru.evrevex.durak;

public class BetSliderController : MonoBehaviour, ISliderController 
{
    public KnobDragController knob;

    public event DChanged OnKnobDragEnd;

    private void Start()
    {
        // The no-op subscription keeps OnKnobDragEnd non-null, so the Invoke in KnobDragEnd does
        // not fail when nothing else has subscribed.
        OnKnobDragEnd += delegate(object[] args) { return ; };
        knob.controller = this;
    }

    private void Update()
    {

    }

    public void KnobDragStart()
    {

    }

    public void KnobDrag()
    {
    
    }

    public void KnobDragEnd(KnobDragController knob, int index)
    {
        OnKnobDragEnd.Invoke(new object[]{ index });
    }

    public void SetPoint(int index)
    {
        knob.SetPoint(index);
    }
}
