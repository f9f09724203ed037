/*
 * A friend entry built with the base flag set to true, carrying a view object that callers assign
 * and read back.
 */
using ru.evrevex.logic;
namespace ru.evrevex.durak
{
	public class BlockFriend : Friend
	{
		private BlockFriendView view;
		
		public BlockFriend (int id, string name, string avatarUrl)
			: base(id, name, avatarUrl, true)
		{
			
		}

		public BlockFriendView View
		{
			get
			{
				return view;
			}
			
			set
			{
				view = value;
			}
		}
		
	}
}
