/*
 * Manages three paid special abilities, keyed 0 to 2, and their exchange with the server. A click
 * becomes a buy or refresh request placed on the parent's socketRequestQueue, and Requesting is
 * set to true. Server replies arrive through QueuePut as '|'-separated strings and are queued as
 * commands. OnUpdate handles one command per call, updating tickets and ability state and clearing
 * Requesting. A successful buy leads straight into a refresh request, and a successful refresh
 * raises the "on_sa_view_refresh" global event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace ru.evrevex.durak
{
	public class SpecialAbilitiesController
	{
		public Dictionary<int, ISpecialAbility> abilities = new Dictionary<int, ISpecialAbility> ();
		public MainGameController parent;
		private bool requesting;
		private Queue<IResponseCmd> queue;

		public SpecialAbilitiesController (MainGameController _parent,int countPlayers)
		{
			this.parent = _parent;
			this.queue = new Queue<IResponseCmd> ();


			// Empty handler so the Requesting setter can raise the event without a null check.
			OnRequestStateChanged += delegate(object[] args) {	
				
			};

			this.parent.deck.OnRemoved += HandleOnRemoved;    

			this.abilities.Add (0, new GetDropAbility(0,"GetDrop",1));
			this.abilities.Add (1, new GetOpponentCardsAbility(1,"GetOpponentCards",1,countPlayers));
			this.abilities.Add (2, new GetTopCardAbility(2,"GetTopCard",2));

		}

		public event DChanged OnRequestStateChanged;

		/// <summary>
		/// Write-only property. Every assignment raises OnRequestStateChanged, even when the value
		/// does not change.
		/// </summary>
		public bool Requesting {
			set {
				requesting = value;
				OnRequestStateChanged (new object[]{value});
			}
		}

		void HandleOnRemoved (object[] args)
		{
			// Once the deck is empty, a refresh count of 1000 makes ability 2 fail
			// CheckLimitCountRefresh unless its limit is -1 or above 1000, so IsRefreshToFalse
			// then deactivates it.
			if(this.parent.deck.Count <= 0){
				((SpecialAbility)this.abilities [2]).CountRefresh = 1000;
			}
		}
		public void OnUpdate (params object[] args)
		{
			// Handles at most one response per call, so several replies are spread over several
			// calls.
			if (queue != null && queue.Count > 0) {
				Debug.Log ("SA queue not empty");
				IResponseCmd response = queue.Dequeue ();	
				QueueOperation (response);
			}
		}
		public void Clear(){
			foreach(KeyValuePair<int,ISpecialAbility> kvp in this.abilities){
				((SpecialAbility)kvp.Value).Clear ();
			}
		}
		/// <summary>
		/// Inactive abilities ignore clicks. A purchased ability is shown or refreshed; an
		/// unpurchased one is bought only if the parent has at least Cost tickets, and otherwise
		/// nothing happens. Unknown ids only log a message.
		/// </summary>
		public void OnSpecAbilitiesClick(int id){		
			if (this.abilities.ContainsKey (id)) {
				ISpecialAbility sa = this.abilities [id];
				if (((SpecialAbility)sa).IsActive) {
					if (sa.IsPurchased) {
						SpecAbilityShow (sa);
					} else {
						if (this.parent.Tickets >= sa.Cost) {
							SpecAbilityPurchase (sa);	

						}
					}
				}
			} else {
				Debug.Log ("SA NOT FOUND");
			}
		}

		void SpecAbilityPurchase(ISpecialAbility sa){
			// The title selects the id string sent to the server. An unlisted title sends nothing
			// and leaves Requesting unchanged.
			switch (sa.Title) {
			case "GetDrop":
				this.Requesting = true;
				this.parent.socketRequestQueue.Enqueue (new SpecialAbilitiesBuyRequestCmd ("0"));
				break;
			case "GetOpponentCards":
				this.Requesting = true;
				this.parent.socketRequestQueue.Enqueue (new SpecialAbilitiesBuyRequestCmd ("1"));
				break;
			case "GetTopCard":
				this.Requesting = true;
				this.parent.socketRequestQueue.Enqueue (new SpecialAbilitiesBuyRequestCmd ("2"));
				break;
			default:

				break;
			}
		}

		void SpecAbilityShow(ISpecialAbility sa){
			// An already refreshed ability is shown straight away. Otherwise a refresh is
			// requested, and RefreshResult calls back here after marking the ability refreshed.
			if (sa.IsRefreshed) {
				this.parent.DoGlobalEvent (this, "on_sa_view_refresh", new object[]{ sa.Title });
			} else {
				switch (sa.Title) {
				case "GetDrop":					
					this.Requesting = true;
					this.parent.socketRequestQueue.Enqueue (new SpecialAbilitiesRefreshRequestCmd ("0"));
					break;
				case "GetOpponentCards":
					this.Requesting = true;
					this.parent.socketRequestQueue.Enqueue (new SpecialAbilitiesRefreshRequestCmd ("1"));
					break;
				case "GetTopCard":
					this.Requesting = true;
					this.parent.socketRequestQueue.Enqueue (new SpecialAbilitiesRefreshRequestCmd ("2"));
					break;
				}
			}
		}
			
		public void SetActiveAbility(bool isActive){
			foreach(KeyValuePair<int,ISpecialAbility> kvp in this.abilities){
				((SpecialAbility)kvp.Value).IsActive = isActive;
			}
		}

		public void IsPurchasedToFalse(){
			foreach(KeyValuePair<int,ISpecialAbility> kvp in this.abilities){
				kvp.Value.IsPurchased = false;
			}
		}
		/// <summary>
		/// Abilities still under their refresh limit get IsRefreshed cleared and are activated;
		/// those at the limit are deactivated.
		/// </summary>
		public void IsRefreshToFalse(){
			foreach(KeyValuePair<int,ISpecialAbility> kvp in this.abilities){
				if(((SpecialAbility)kvp.Value).CheckLimitCountRefresh()){
					kvp.Value.IsRefreshed = false;
					((SpecialAbility)kvp.Value).IsActive = true;
				}else{
					((SpecialAbility)kvp.Value).IsActive = false;
				}
			}
		}


		#region Front

		public void QueuePut(string response)
		{
			// The command code is the text before the first '|'. "22" queues a refresh result and
			// "21" a buy result; any other code is dropped.
			string cmd = response.Split ('|') [0];
			switch (cmd) {
			case "22":	//on_special_ability_refresh
				queue.Enqueue (new SpecialAbilitiesRefresh (response));
				break;
			case "21":	//	on_special_ability_buy					
				queue.Enqueue (new SpecialAbilitiesBuy (response));
				break;

			}
		}



		void QueueOperation(IResponseCmd cmd)
		{
			switch (cmd.Cmd) {
			case  22:	//refresh
				RefreshResult(cmd);
				Requesting = false;
				break;
			case 21: //buy
				BuyResult(cmd);
				Requesting = false;
				break;
			}
		}

		void BuyResult(IResponseCmd cmd){
			int index = -1;
			// Field 3 of the body is the new ticket count and is applied whatever the result.
			// Field 2 is the ability key.
			this.parent.Tickets = Int32.Parse(cmd.Body.Split ('|') [3]);
			switch (cmd.Result) {
			// Result 0 only logs the key and, with an empty deck, shuts ability 2 off; no purchase
			// is recorded.
			case 0:
				index = Int32.Parse(cmd.Body.Split ('|') [2]);
				if (abilities.ContainsKey (index)) {
					Debug.Log ("SA Purchase - : " + abilities [index].Title);
					if(this.parent.deck.Count <= 0){
						((SpecialAbility)this.abilities [2]).CountRefresh = 1000;
						((SpecialAbility)this.abilities [2]).IsActive = false;
					}
					
				}

				break;
			// Result 1 marks the ability purchased and goes on to SpecAbilityShow, which sends a
			// refresh request.
			case 1:
				index = Int32.Parse(cmd.Body.Split ('|') [2]);
				if (abilities.ContainsKey (index)) {
					Debug.Log ("SA Purchase + : " + abilities [index].Title);
					abilities [index].IsPurchased = true;
					SpecAbilityShow (abilities [index]);
				}

				break;
			}
		}

		void RefreshResult(IResponseCmd cmd){
			int index = -1;
			switch (cmd.Result) {
			case 0:
				index = Int32.Parse(cmd.Body.Split ('|') [2]);
				if (abilities.ContainsKey (index)) {
					Debug.Log ("SA Refresh - : " + abilities [index].Title);
				}
				break;
			case 1:
				index = Int32.Parse(cmd.Body.Split ('|') [2]);
				if (abilities.ContainsKey (index)) {
					Debug.Log ("SA Refresh + : " + abilities [index].Title);
					// The flag is set before SpecAbilityShow, so that call raises the view event
					// instead of requesting another refresh. Refresh lets the ability read its own
					// data from the body.
					abilities [index].IsRefreshed = true;
					((SpecialAbility)abilities [index]).Refresh (cmd.Body);
					SpecAbilityShow (abilities [index]);
				}
				break;
			}
		}
		#endregion
	}
}
