/*
 * Holds the shared state of one special ability: id, title, cost, purchase, refresh and active
 * flags, and a refresh count checked against a limit. Setting IsPurchased or IsActive raises the
 * matching event. Refresh and Clear do nothing here and are left for subclasses to override.
 */
using UnityEngine;

namespace ru.evrevex.durak
{
	public class SpecialAbility : ISpecialAbility
	{	
		int id;
		string title;
		float cost;
		bool isPurchased;
		bool isRefreshed;
		private int countRefresh;
		private int MAX_COUNT_REFRESH;
		private bool isActive;

		public SpecialAbility (int _id,string _title,float _cost,int _count)
		{
			this.id = _id;
			this.title = _title;
			this.cost = _cost;
			this.isPurchased = false;
			this.IsRefreshed = false;
			this.countRefresh = 0;
			this.MAX_COUNT_REFRESH = _count;
			this.isActive = false;


			// Empty handlers keep both events non-null, so the setters can raise them without a
			// check.
			this.OnSpecialAbilityPurchaseStateChanged += delegate(object[] args) {
			
			};
			this.OnSpecialAbilityActiveStateChanged += delegate(object[] args) {

			};
		}

		public event DChanged OnSpecialAbilityPurchaseStateChanged;
		public event DChanged OnSpecialAbilityActiveStateChanged;

		public int Id {
			get {
				return id;
			}
		}

		public string Title {
			get {
				return title;
			}
		}

		public float Cost {
			get {
				return cost;
			}
		}

		public bool IsPurchased {
			get {
				return isPurchased;
			}
			set {
				isPurchased = value;
				OnSpecialAbilityPurchaseStateChanged (new object[]{ value });
			}
		}

		public bool IsRefreshed {
			get {
				return isRefreshed;
			}
			set {
				isRefreshed = value;
			}
		}
		public int CountRefresh {
			get {
				return countRefresh;
			}
			set {
				countRefresh = value;
			}
		}
		public bool IsActive {
			get {
				return isActive;
			}
			set {
				isActive = value;
				OnSpecialAbilityActiveStateChanged (new object[]{ value });
			}
		}

		public virtual void Refresh(string response){
		}

		public virtual void Clear(){

		}


		/// <summary>
		/// A limit of -1 means no limit. Otherwise refreshing is allowed while the count is below
		/// the limit: with a limit of 2, counts 0 and 1 pass and 2 fails.
		/// </summary>
		public bool CheckLimitCountRefresh(){
			if (MAX_COUNT_REFRESH == -1) {
				return true;
			} else {
				if (countRefresh < MAX_COUNT_REFRESH) {
					return true;			
				}else{
					return false;
				} 
			}
		}


	}
}
