/*
 * Keeps a list of receipts mirrored to the PlayerPrefs key "save_receipts". The constructor loads
 * it, and every Add and Remove rewrites the whole saved string. Records have the form
 * "[id+++desc]" and are joined by "<-->".
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;

namespace ru.evrevex.durak
{
	public class ReceiptCollection
	{
		public List<Receipt> receipts = new List<Receipt>();
		
		public ReceiptCollection ()
		{
			LoadReceipts();
		}
		public Receipt this[int index]
		{
			get{ return receipts[index]; }
			protected set{ receipts[index] = value; }
		}
		
		public void Add(Receipt receipt)
		{
			receipts.Add(receipt);
			SaveReceipts();
		}
		public void Remove(Receipt receipt)
		{
			receipts.Remove(receipt);
			SaveReceipts();
		}
		public int Count
		{
			get{return receipts.Count;}
		}
		
		public void LoadReceipts()
		{
			string tmp = PlayerPrefs.GetString("save_receipts", "-1");

			// "-1" means the key was never saved. An empty string is what SaveReceipts writes once
			// the last receipt has been removed.
			if(tmp == "-1" || tmp.Length == 0)
				return;

			Debug.Log(tmp.Length);
			string[] receipt_strings = tmp.Split(new string[]{"<-->"}, StringSplitOptions.None);
			for(int i=0; i < receipt_strings.Length; i++)
			{
				// Removes the outer brackets and splits on "+++", so an id or description must not
				// contain "+++" or "<-->".
				string[] _k = receipt_strings[i].Substring(1, receipt_strings[i].Length-2).Split(new string[]{"+++"}, StringSplitOptions.None);
				receipts.Add(new Receipt(_k[0], _k[1]));
			}
		}
		
		public void SaveReceipts()
		{
			string[] receipt_strings = new string[receipts.Count];
			for(int i=0; i < receipt_strings.Length; i++)
			{
				receipt_strings[i] = receipts[i].GetStringData();
			}
			Debug.Log(receipt_strings.Length);
			PlayerPrefs.SetString("save_receipts", string.Join("<-->", receipt_strings));
			PlayerPrefs.Save();
		}
	}
}
