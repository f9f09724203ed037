/*
 * A computer-controlled player that receives its turn as a string command in the first argument
 * and dispatches it to one private move method per command.
 */
namespace ru.evrevex.durak
{
	public class AIPlayer : Player
	{
		public AIPlayer (string name, int playerIndex, Deck hand)
			: base(name, playerIndex, hand)
		{
		}
		
		public override void Play (params object[] args)
		{
			// args[0] must be a string, or the cast throws InvalidCastException; an unknown
			// command is only logged as an error and changes nothing.
			string command = (string)args[0];
			
			switch(command)
			{
				case "FIRST_MOVE":
					this.FirstMove();
				break;
			
				case "BEAT":
					this.Beat();
				break;

				case "TAKE":
					this.Take();
				break;
			
				case "THROW":
					this.Throw();
				break;
			
				default:
				Debug.LogError("Command not found!");
				break;
			}
		}
		
		private void FirstMove()
		{
		}
		
		private void Beat()
		{
			
		}
		
		private void Take()
		{
		}
		
		private void Throw()
		{
		}
	}
}
