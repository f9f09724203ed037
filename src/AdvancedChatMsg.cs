/*
 * Holds one chat message as the sender's index and its text, plus a view that callers attach later
 * through the settable View property.
 */
using ru.evrevex.durak;

public class AdvancedChatMsg : IMessage
{
	private int senderIndex;
	private string text;
	private AdvancedChatItemView view;
	
	
	public AdvancedChatMsg (int i, string t)
	{
		this.senderIndex = i;
		this.text = t;
	}
	
	public int SenderIndex
	{
		get
		{
			return senderIndex;
		}
	}

	public string Text
	{
		get
		{
			return text;
		}
	}
	
	public AdvancedChatItemView View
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
