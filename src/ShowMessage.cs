/*
 * Animates an object's scale for popups. InitScaleShow grows it in three steps, overshooting and
 * then settling on the scale it had at Awake, and InitScaleHide or InitScaleHideDelay shrinks it
 * to zero. Update drives Scale while scaling is set. When an animation finishes, OnScalingEnd is
 * raised with this component and the mode name, which listeners read from args[1].
 */
using UnityEngine;
using ru.evrevex.durak;

public class ShowMessage : MonoBehaviour 
{
	private bool scaling;// switch on/off
    private float smoothScaling = 0.1f;
	private float f_scale;
	private Vector3 startScale;
	private Vector3 endScale;
	private string mode = string.Empty;// show, hide

	private Vector3[] scales = new Vector3[]{new Vector3(1.1f, 1.1f, 1.1f), new Vector3(0.95f, 0.95f, 0.95f), new Vector3(1f, 1f, 1f)};
	public float[] speeds = new float[]{0.15f, 0.085f, 0.05f};
	public float scale1 = 0.1f;
	public float scale2 = 0.05f;
	private int step;
	private Vector3 saveScale;

	public event DChanged OnScalingEnd;

	void Awake()
	{
		saveScale = transform.localScale;
		// With a saved scale of 1 and the default margins, the three show targets are 1.1, 0.95
		// and 1.
		scales = new Vector3[]{new Vector3(saveScale.x + scale1, saveScale.y + scale1, saveScale.z + scale1), new Vector3(saveScale.x - scale2, saveScale.y - scale2, saveScale.z - scale2), saveScale};
	}

	// Use this for initialization
	void Start () 
	{
		// A no-op handler, so OnScalingEnd has a subscriber whenever Scale raises it.
		OnScalingEnd += (args) => 
		{
			return;	
		};
	}
	
	void Update ()
	{
	    if(scaling)
		{
            Scale();
		}
	}

	public void InitScaleShow()
	{
		mode = "show";
		f_scale = 0;
		// Each show step uses its own duration and target; step is not reset here, so the sequence
		// continues from the step last reached.
		smoothScaling = speeds[step];
		startScale = transform.localScale;
		endScale = scales[step];
		scaling = true;
	}
	
	public void InitScaleHide()
	{
		mode = "hide";
		f_scale = 0;
		smoothScaling = 0.12f;
		startScale = transform.localScale;
		endScale = new Vector3(0, 0, 0);
		scaling = true;
	}
	
	public void InitScaleHideDelay()
	{
		mode = "hidedelay";
		f_scale = 0;
		smoothScaling = 0.12f;
		startScale = transform.localScale;
		endScale = new Vector3(0, 0, 0);
		scaling = true;
	}

	public void FastShow()
	{
		transform.localScale = saveScale;
	}

	public void FastHide()
	{
		transform.localScale = new Vector3 (0, 0, 0);
	}

	private void Scale()// scaling to endScale
	{
		// f_scale rises from 0 to 1 over smoothScaling seconds; with 0.15 and frames of 0.03 s it
		// reaches 1 after five frames.
		f_scale += Time.deltaTime / smoothScaling;
		if(f_scale < 1)
		{
			transform.localScale = Vector3.Lerp(startScale, endScale, f_scale);
		}
		else
		{
			transform.localScale = Vector3.Lerp(startScale, endScale, 1);

			switch(mode)
			{
			case  "show":
                    // Steps 0 and 1 chain into the next step; only the end of step 2 stops scaling
                    // and raises the event.
                    if (step >= 2)
                    {
                        step = 0;
					    scaling = false;
					    OnScalingEnd(this, mode);
                    }
                    else
                    {
                        step += 1;
                        InitScaleShow();
                    }
					break;
			case  "hide":
					scaling = false;
					OnScalingEnd(this, mode);
					break;
			case  "hidedelay":
					scaling = false;
					OnScalingEnd(this, mode);
					break;
			}
		}
	}
}
