/*
 * Pairs a store item id with its receipt text and writes both as "[id+++desc]" for
 * ReceiptCollection's saved list.
 */
namespace ru.evrevex.durak
{
	public class Receipt
	{
		private string itemId;
		private string desc;
		
		public Receipt (string id, string desc)
		{
			this.itemId = id;
			this.desc = desc;
		}
		
		public string ItemId{get{ return itemId;}set{itemId = value;}}
		public string Desc{get{ return desc;}set{desc = value;}}
		
		public string GetStringData()
		{
			return string.Concat(new object[]{"[",
				itemId, "+++", desc, 
				"]"});
			
		}
	}
}
