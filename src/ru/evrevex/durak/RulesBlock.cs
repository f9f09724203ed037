/*
 * Shows the rules canvas on entry and asks the view for the rules text once the canvas reports
 * that it is active. Escape hides the canvas and returns to "profile".
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class RulesBlock : DurakUnityLogicAdvanced
	{
		public override void OnEnter (params object[] args)
		{
			ParentAdvanced.DoGlobalEvent(this, "on_show_canvas", new object[] { "rules" });
		}

		public override void End (params object[] args)
		{
			switch ((string)args[0])
			{
				// The rules content is requested only after the canvas reports activation, not in
				// OnEnter.
				case "end_canvas_activated":
					Start();
					break;
				case "end_button_clicked":
					args=(object[])args[1];
					switch ((string)args[0])
					{
						case "escape":
							ParentAdvanced.DoGlobalEvent(this, "on_hide_canvas", new object[] { "rules" });
							Controller.SetActiveLogic("profile");
							break;
					}
					break;
			}
		}

		private void Start()
		{
			ParentAdvanced.DoGlobalEvent(this, "on_show_rules");
		}
	}
}
