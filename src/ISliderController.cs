/// <summary>
/// A slider whose knobs (KnobDragController) report their drags to it.
/// </summary>
public interface ISliderController
{
	void KnobDragStart();
	void KnobDrag();
	void KnobDragEnd(KnobDragController knob, int index);
}
