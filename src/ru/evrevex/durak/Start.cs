/*
 * Starts a single-player game. Entry resets the turn indices and round flags, shows the previous
 * loser, sets the card speed preference back to "default" and switches straight to "draw". If the
 * view reports "end_refresh_deck" while this block is active, OnUpdate waits more than one second
 * and then switches to "draw". TablePair holds one attack card and the defense card played on it.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class Start : DurakUnityLogicAdvanced
	{
		private bool waiting;
		private float df;

		public override void OnEnter (params object[] args)
		{
			Controller.CurrentPlayerIndex = 0;
			Controller.HumanPlayerIndex = 0;
			Controller.GameStepNumber = 0;
			ParentAdvanced.DoGlobalEvent(this, "on_show_durak", new object[]{Controller.DurakPlayerIndex});

			Controller.ReflectPlayerTake = false;
			Controller.IsFirstDrop       = true;
			Controller.IsFirstDraw       = true;
			Controller.mainTrumpCard = null;
			
			PlayerPrefs.SetString("speed_card_move", "default");
			PlayerPrefs.Save();
			Controller.SetActiveLogic("draw");
		}

		public override void End (params object[] args)
		{
			switch ((string)args[0])
			{
				case "end_refresh_deck":
					waiting = true;
					break;
			}
		}

		public override void OnUpdate (params object[] args)
		{
			if (waiting)
			{
				// args[0] is the frame's time step. df is not reset in OnEnter, only after the
				// wait fires.
				df += (float)args[0];
				if (df > 1.0f)
				{
					waiting = false;
					df = 0.0f;
					Controller.SetActiveLogic("draw");
				}
			}
		}
	}

	public class TablePair
	{
		public Card attackCard;
		public Card defenseCard;

		/// <summary>
		/// A new pair starts undefended, with defenseCard set to null until a defense is played.
		/// </summary>
		public TablePair(Card aCard)
		{
			attackCard = aCard;
			defenseCard = null;
		}
	}
}
