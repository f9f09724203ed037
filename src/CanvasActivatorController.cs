/*
 * Each instance owns one canvas identified by nameCanvas and reacts only to global show and hide
 * events carrying that name. Showing records the name as MainSettings.CURRENT_CANVAS, enables the
 * canvas and answers with an activation event specific to pinpad, registration or publics, or a
 * generic one for any other name.
 */
using ru.evrevex.logic;

using UnityEngine;

public class CanvasActivatorController : AssignerBase, IAssigner 
{
	public Canvas mainCanvas;
	public string nameCanvas;

	protected override void HandleOnGlobalEvent (object sender, LogicEventArgs args)
	{
		switch (args.EventName) {
		case "on_show_canvas":
			if ((string)args.Args [0] == nameCanvas) {
				Debug.Log ("on "+nameCanvas);
				MainSettings.CURRENT_CANVAS = nameCanvas;
				mainCanvas.enabled = true;

				switch (nameCanvas) {
				case "pinpad":
					SendActiveLogic ("end_pinpad_activated");
					break;
				case "registration":
					SendActiveLogic ("end_registration_activated");
					break;
				case "publics":
					SendActiveLogic("end_publics_activated");
					break;
				default:
					SendActiveLogic ("end_canvas_activated");
					break;
				}
			}
			break;
		case "on_hide_canvas":
			if ((string)args.Args [0] == nameCanvas) {
				Debug.Log ("off "+nameCanvas);
				// Hiding only disables the canvas; CURRENT_CANVAS keeps its last value.
				mainCanvas.enabled = false;
			}
			break;
		}
	}
}
