/*
 * Holds a player's name, seat index and hand Deck, and setters can replace each of them. Play does
 * nothing here; subclasses override it to act on the command arguments they receive.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class Player : IPlayer {

		private Deck hand;
		private string name;
		private int playerIndex;

		public Player (string name, int playerIndex, Deck hand) {
			this.name = name;
			this.playerIndex = playerIndex;
			this.hand = hand;
		}

		public virtual void Play(params object[] args)
		{
		}

		public Deck Hand {
			get { return this.hand; }
			set { this.hand = value; }
		}

		public string Name {
			get { return this.name; }
			set { this.name = value; }
		}

		public int PlayerIndex {
			get { return this.playerIndex; }
			set { this.playerIndex = value; }
		}
	}
	
}
