/*
 * Builds and keeps the preset chat messages keyed by id, either from the static defaults or from a
 * saved comma-separated string, and writes their selection state to PlayerPrefs. Each record has
 * the form id:tag:text:flag, so tags and texts must contain neither ':' nor ','.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ru.evrevex.durak
{
	public class ChatMsgController
	{
		public Dictionary<int, IChatMsg> messages = new Dictionary<int, IChatMsg>();
		
		public ChatMsgController ()
		{
			foreach(string msg in StaticHelpers.CHAT_MSG_STATIC)
			{
				this.Add(int.Parse(msg.Split(new char[]{':'})[0]), msg.Split(new char[]{':'})[1], msg.Split(new char[]{':'})[2], int.Parse(msg.Split(new char[]{':'})[3]));
			}
		}
		
		public ChatMsgController (string CHAT_MSG_PP)
		{
			string[] messag = CHAT_MSG_PP.Split(new char[]{','});
			
			for(int i = 0; i < messag.Length; i++)
			{
				// Empty records, such as the one a trailing comma leaves, are skipped.
				if(messag[i].Length > 0)
				{
					string[] msg = messag[i].Split(new char[]{':'});
					this.Add(int.Parse(msg[0]), msg[1], msg[2], int.Parse(msg[3]));
				}
			}
		}
		
		public IChatMsg this[int index]
		{
			get{return this.messages[index];}
			protected set{this.messages[index] = value;}
		}
		
		/// <summary>
		/// A nonzero flag means selected; a duplicate id makes Dictionary.Add throw
		/// ArgumentException.
		/// </summary>
		private void Add(int id, string tag, string msg, int isSelected)
		{
			ChatMsg cm = new ChatMsg(id, tag, msg, isSelected == 0 ? false : true);
			cm.controller = this;
			this.messages.Add(id, cm);
		}
		
		public int GetCountSelectedMsg()
		{
			int cnt = 0;
			
			// Keys are looked up as 0 to Count-1, so ids must run consecutively from 0.
			for(int i = 0; i < this.messages.Count; i++)
			{
				if(this.messages[i].IsSelected)
				{
					cnt++;
				}
			}
			
			return cnt;
		}
		
		public void Save()
		{
			Debug.LogError("SAVE CHAT MSG MODELS");
			
			string saveString = string.Empty;
			
			for(int i = 0; i < messages.Count;i++)
			{
				string line = messages[i].Id+":"+messages[i].Tag+":"+messages[i].Msg+":"+(messages[i].IsSelected ? 1 : 0);
				saveString += line+",";
			}
			
			// Substring drops the final comma, so "0:a:hi:1,1:b:yo:0," is stored without its
			// trailing comma, the format the string constructor parses back.
			UnityEngine.PlayerPrefs.SetString("save_message_models", saveString.Substring(0, saveString.Length-1));
				
			UnityEngine.PlayerPrefs.Save();
		}
		
		public IEnumerator GetEnumerator()
		{
			return this.messages.GetEnumerator ();
		}
	}
}
