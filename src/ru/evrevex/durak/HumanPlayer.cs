/*
 * A player whose Play only logs that the command was not found, whatever args[0] holds; args[0]
 * must still be a string.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class HumanPlayer : Player
	{
		public HumanPlayer(string name, int playerIndex, Deck hand) : base(name, playerIndex, hand)
		{
		}

		public override void Play(params object[] args)
		{
			string text = (string)args[0];
			switch (text)
			{
			default:
				Debug.Log("Command not found!");
				break;
			}
		}
	}
}
