using UnityEngine;
using System;


namespace MD5Custom
{
	//event arguments introduced for MD5 changes
	public class MD5ChangingEventArgs : EventArgs
	{
		/// <summary>
		/// Both constructors assign this field a copy of the data passed in.
		/// </summary>
		public readonly byte[] NewData;
		/// <summary>
		/// MD5s the changing event arguments.
		/// </summary>
		/// <param name="data">Data.</param>
		public MD5ChangingEventArgs(byte[] data)
		{
			byte[] newData=new byte[data.Length];
			for (int i=0; i<data.Length; i++)
				newData[i]=data[i];
			NewData=newData;
		}
		/// <summary>
		/// MD5s the changing event arguments.
		/// </summary>
		/// <param name="data">Data.</param>
		public MD5ChangingEventArgs(string data)
		{
			// Each char is cast to a byte, so only the low 8 bits of each UTF-16 character are
			// kept.
			byte[] newData=new byte[data.Length];
			for (int i=0; i<data.Length; i++)
				newData[i]=(byte)data[i];
			NewData=newData;
		}
	}

	//event arguments introduced for MD5 changed events
	public class MD5ChangedEventArgs : EventArgs
	{
		/// <summary>
		/// FingerPrint and NewData are both set by both constructors.
		/// </summary>
		public readonly byte[] NewData;
		public readonly string FingerPrint;

	/// <summary>
	/// MD5s the changed event arguments.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="HashedValue">Hashed value.</param>
	public MD5ChangedEventArgs(byte[] data, string HashedValue)
		{
			byte[] newData=new byte[data.Length];
			for (int i=0; i<data.Length; i++)
				newData[i]=data[i];
			NewData=newData;

			FingerPrint = HashedValue;
		}
		/// <summary>
		/// MD5s the changed event arguments.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="HashedValue">Hashed value.</param>
		public MD5ChangedEventArgs(string data, string HashedValue)
		{
			byte[] newData=new byte[data.Length];
			for (int i=0; i<data.Length; i++)
				newData[i]=(byte)data[i];
			NewData=newData;

			FingerPrint = HashedValue;
		}
	}
}
