/*
 * Describes one shop item: per-platform store ids, name, consumable or non-consumable type, local
 * or global shop, purchased flag, reward, cost and purchase type. ItemId returns the Android id,
 * which is the key the collections search by. Setting Purchased notifies OnModelChange
 * subscribers. GetStringData writes ten fields that the string constructor parses back, which is
 * how ItemCollection saves and loads the shop.
 */
namespace ru.evrevex.durak
{
	public class ItemModel
	{
		public enum ItemTypes {consumable, nonconsumable}
		public enum ShopTypes {local, global}
		public enum PurchaseTypes {coins, booster, board, background, message, tickets, other}
		
		public MainGameController.DChanged OnModelChange;
		
		private string itemId_Android;
		private string itemId_iOS;
		private string itemId_OSX;
		private string itemId_WP8;
		private string itemName;
		private ItemTypes itemType;
		private ShopTypes shopType;
		private bool purchased;
		private int reward;
		private float cost;
		private PurchaseTypes purchaseType;
		
		/// <summary>
		/// Passes the iOS id twice, so the OSX id equals the iOS id.
		/// </summary>
		public ItemModel(string id_andr, string id_ios, string id_wp8, string name, ItemTypes item_type, ShopTypes shop_type, bool purchased, int reward, float cost, PurchaseTypes purchase_type): this(id_andr, id_ios, id_ios, id_wp8, name, item_type, shop_type, purchased, reward, cost, purchase_type)
		{
		}
		public ItemModel(string id_andr, string id_ios, string id_osx, string id_wp8, string name, ItemTypes item_type, ShopTypes shop_type, bool purchased, int reward, float cost, PurchaseTypes purchase_type)
		{
			this.itemId_Android = id_andr;
			this.itemId_iOS = id_ios;
			this.itemId_OSX = id_osx;
			this.itemId_WP8 = id_wp8;
			this.itemName = name;
			this.itemType = item_type;
			this.shopType = shop_type;
			this.purchased = purchased;
			this.reward = reward;
			this.cost = cost;
			this.purchaseType = purchase_type;
			OnModelChange += delegate(object[] args) {  };
		}
		/// <summary>
		/// Parses the text written by GetStringData.
		/// </summary>
		public ItemModel(string id_andr, string id_ios, string id_wp8, string name, string item_type, string shop_type, string purchased, string reward, string cost, string purchase_type)
		{
			this.itemId_Android = id_andr;
			this.itemId_iOS = id_ios;
			this.itemId_WP8 = id_wp8;
			this.itemName = name;
			// Text that matches no case in these switches leaves the field at its enum's first
			// member: consumable, local or coins.
			switch(item_type) 
			{
			case "consumable":
				this.itemType = ItemTypes.consumable;
				break;
			case "nonconsumable":
				this.itemType = ItemTypes.nonconsumable;
				break;
			}
			switch(shop_type) 
			{
			case "local":
				this.shopType = ShopTypes.local;
				break;
			case "global":
				this.shopType = ShopTypes.global;
				break;
			}
			// bool.Parse accepts "True" or "False" in any case; invalid text in any of these three
			// Parse calls throws a FormatException.
			this.purchased = bool.Parse(purchased);
			this.reward = int.Parse(reward);
			this.cost = float.Parse(cost);
			switch(purchase_type) 
			{
			case "coins":
				this.purchaseType = PurchaseTypes.coins;
				break;
			case "booster":
				this.purchaseType = PurchaseTypes.booster;
				break;
			case "board":
				this.purchaseType = PurchaseTypes.board;
				break;
			case "background":
				this.purchaseType = PurchaseTypes.background;
				break;
			case "message":
				this.purchaseType = PurchaseTypes.message;
				break;
			case "tickets":
				this.purchaseType = PurchaseTypes.tickets;
				break;
			case "other":
				this.purchaseType = PurchaseTypes.other;
				break;
			}
			// An empty handler is attached so the Purchased setter can invoke OnModelChange
			// without a null check.
			OnModelChange += delegate(object[] args) {  };
		}
		
		/// <summary>
		/// Returns the Android id on every platform.
		/// </summary>
		public string ItemId { get{return ItemId_Android;} }
		public string ItemId_Android{get{return itemId_Android;}}
		public string ItemId_iOS{get{return itemId_iOS;}}
		public string ItemId_OSX{get{return itemId_OSX;}}
		public string ItemId_WP8{get{return itemId_WP8;}}
		public string ItemName{ get{ return itemName; } set{itemName = value;} }
		public ItemTypes ItemType{ get{ return itemType; } set{itemType = value;} }
		public ShopTypes ShopType{ get{ return shopType; } set{shopType = value;} }
		public bool Purchased{ get{ return purchased; } set
			{
				purchased = value;
				// The event is raised on every assignment, even when the value does not change.
				OnModelChange("purchased");
			} 
		}
		public int Reward{ get{ return reward; } set{reward = value;} }
		public float Cost{ get{ return cost; } set{cost = value;} }
		public ItemModel.PurchaseTypes PurchaseType{ get{ return purchaseType; } set{purchaseType = value;} }
		
		public override string ToString ()
		{
			return string.Format ("[Item: ItemID ={0}, ItemName ={1}, ItemType ={2}, ShopType ={3}, Purchased ={4}, Reward ={5}, Cost ={6}, PurchaseType ={7}]", ItemId, itemName, itemType, shopType, purchased, reward, cost, purchaseType);
		}
		
		
		/// <summary>
		/// Enum fields are written with their names, which are the strings the parsing
		/// constructor's switches match. The fields are written in the order that constructor takes
		/// them.
		/// </summary>
		public string GetStringData()
		{
			return "[" + itemId_Android + "," + itemId_iOS + "," + itemId_WP8 + "," + 
			itemName + "," + itemType + "," + shopType + "," + purchased + "," + reward + "," + cost + "," + purchaseType + "]";
		}
	}
}
