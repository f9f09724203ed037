/*
 * Holds the shop's ItemModels keyed by ItemId, which is the Android id. Add rejects duplicate ids.
 * SaveData writes every item to the PlayerPrefs key "save_shop_items" as bracketed comma-separated
 * records joined by '&'. LoadData splits that string back apart and builds items with ItemModel's
 * string constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace ru.evrevex.durak
{
	public class ItemCollection
	{
		public List<ItemModel> items = new List<ItemModel>();
		public ItemCollection ()
		{
		}
		
		public ItemModel this[int index]
		{
			get{ return items[index]; }
			protected set{ items[index] = value; }
		}
		
		public void Add(ItemModel item)
		{
			// This is a linear scan: a duplicate id logs an error and is dropped, and the first
			// item with that id is kept.
			foreach(ItemModel im in items)
			{
				if(im.ItemId == item.ItemId)
				{
					Debug.LogError(" Item ID must be unique!");
					return;
				}
			}
			items.Add(item);
		}
		
		public int Count
		{
			get{return items.Count;}
		}
		
		public System.Collections.IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
		
		public void SaveData()
		{
			// For example, two items become
			// "[a,b,c,Pack,consumable,local,False,100,0.99,coins]&[...]".
			string[] save_data = new string[items.Count];
			for(int i=0; i < save_data.Length; i++)
			{
				save_data[i] = items[i].GetStringData();
			}
			Debug.Log(string.Join("&", save_data));
			PlayerPrefs.SetString("save_shop_items", string.Join("&", save_data));
			PlayerPrefs.Save();
		}
		
		public void LoadData()
		{
			string loaded_string = PlayerPrefs.GetString("save_shop_items", "-1");
			string[] loaded_item_list = loaded_string.Split(new char[]{'&'});
			for(int i=0; i < loaded_item_list.Length; i++)
			{
				Debug.Log(" >> " + loaded_item_list[i]);
				// Removes the first and last characters (the brackets) and splits on commas into
				// ten fields in constructor order. Field values must therefore contain no ',' or
				// '&'.
				string[] loaded_item_data = loaded_item_list[i].Substring(1, loaded_item_list[i].Length-2).Split(new char[]{','});
				// Loaded items are appended to any existing items without going through Add's
				// duplicate check.
				items.Add(new ItemModel(
					loaded_item_data[0], 
					loaded_item_data[1], 
					loaded_item_data[2], 
					loaded_item_data[3], 
					loaded_item_data[4], 
					loaded_item_data[5], 
					loaded_item_data[6], 
					loaded_item_data[7],
					loaded_item_data[8],
					loaded_item_data[9]
					));
			}
		}
		
		public void SetItemPurchase(string itemId, bool isDone)
		{
			Debug.Log("SET ITEM PURCHASE " + items.Count);
			// Only the first match is changed, and an unknown id changes nothing. Setting
			// Purchased raises OnModelChange.
			foreach(ItemModel item in items)
			{
				if(item.ItemId == itemId)
				{
					Debug.Log(" 111 ");
					item.Purchased = isDone;
					return;
				}
			}
		}
		
		public ItemModel GetItemById(string id)
		{
			foreach(ItemModel im in items)
			{
				if(im.ItemId == id)
				{
					return im;
				}
			}
			// Returns null when no item has that id.
			return null;
		}
	}
}
