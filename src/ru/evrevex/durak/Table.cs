/*
 * Keeps the attack and defense card pairs on the table in order. Add and Remove also write the
 * whole table to PlayerPrefs when "maingamemode" is 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ru.evrevex.durak {
	public class Table {
		public List<TablePair> tablePair = new List<TablePair>();

		#region Properties
		
		public TablePair this [int index] {
			get {
				return tablePair[index];
			}
			protected set {
				tablePair[index] = value;
			}
		}

		public int Count {
			get {
				return tablePair.Count;
			}
		}

		#endregion

		public void Add(TablePair tp){
			tablePair.Add(tp);

		
			if(PlayerPrefs.GetInt("maingamemode") == 1){
				SaveTable();	
			}
			
			
		}


		public void Remove(TablePair tp){
			tablePair.Remove(tp);
			if(PlayerPrefs.GetInt("maingamemode") == 1){
				SaveTable();	
			}
			
		}



		#region IEnumerable interface implementation

		/// <summary>
		/// Lets foreach loop over the pairs directly.
		/// </summary>
		public IEnumerator GetEnumerator() {
			return tablePair.GetEnumerator();
		}
		



		#endregion
		/// <summary>
		/// Each pair becomes "attack+defense", with "null" for a missing card, and pairs are joined
		/// by commas. Pairs (A, B) and (C, none) give "A+B,C+null", and an empty table saves an
		/// empty string.
		/// </summary>
		public void SaveTable(){
			string str = string.Empty;
			foreach(TablePair p in tablePair){
				if(p.attackCard != null){
					str += p.attackCard.CardId;
				}else{
					str += "null";
				}
				if(p.defenseCard != null){
					str += "+" + p.defenseCard.CardId;
				}else{
					str += "+null";
				}
				str += ",";
			}
			// Removes the trailing comma left after the last pair.
			if(str.Length > 0){
				str = str.Substring(0,str.Length-1);
			}
			
			Debug.LogError("COUNT = " + tablePair.Count + " " + "SAVED TABLE" + str);
			PlayerPrefs.SetString("saved_table", str);
			PlayerPrefs.Save();
		}
	}
}
