/*
 * Builds log strings from arrays and logic events. The jagged-array overloads put ", " after each
 * element and end each row with a newline. The flat overloads put the separator after every
 * element and finish with "; ", so int[]{1, 2} gives "1, 2, ; ". The event formatters print the
 * name and argument count, then one line per argument produced by GetData.
 */
using System;

using Random = System.Random;


public class DemoDebug
{
	public DemoDebug ()
	{
	}
	
	static public string DebugArray (string[][] resultArray)
	{
		string log = string.Empty;
		for (int i = 0; i < resultArray.Length; i++) {
			for (int j = 0; j < resultArray[i].Length; j++) {
				log += resultArray [i] [j] + ", ";
			}
			log += "\n";
		}
		return log;
	}
	
	static public string DebugArray (int[][] resultArray)
	{
		string log = string.Empty;
		for (int i = 0; i < resultArray.Length; i++) {
			for (int j = 0; j < resultArray[i].Length; j++) {
				log += resultArray [i] [j].ToString () + ", ";
			}
			log += "\n";
		}
		return log;
	}
	
	static public string DebugArray (float[][] resultArray)
	{
		string log = string.Empty;
		for (int i = 0; i < resultArray.Length; i++) {
			for (int j = 0; j < resultArray[i].Length; j++) {
				log += resultArray [i] [j].ToString () + ", ";
			}
			log += "\n";
		}
		return log;
	}
	
	static public string DebugArray (string[] resultArray, string separator = ", ")
	{
		string log = string.Empty;
		for (int i = 0; i < resultArray.Length; i++) {
			log += resultArray [i] + separator;
		}
		return log + "; ";
	}
	
	static public string DebugArray (int[] resultArray)
	{
		string log = string.Empty;
		for (int i = 0; i < resultArray.Length; i++) {
			log += resultArray [i].ToString () + ", ";
		}
		return log + "; ";
	}
	
	static public string DebugArray (float[] resultArray)
	{
		string log = string.Empty;
		for (int i = 0; i < resultArray.Length; i++) {
			log += resultArray [i].ToString () + ", ";
		}
		return log + "; ";
	}
	
	static public string DebugArray (double[] resultArray)
	{
		string log = string.Empty;
		for (int i = 0; i < resultArray.Length; i++) {
			log += resultArray [i].ToString () + ", ";
		}
		return log + "; ";
	}

	static public string DebugArray (object[] resultArray)
	{
		string log = string.Empty;
		for (int i = 0; i < resultArray.Length; i++) {
			log += resultArray [i].ToString () + ", ";
		}
		return log + "; ";
	}

	/// <summary>
	/// Upper-cases the event name and indents each argument with a tab.
	/// </summary>
	static public string ToStringEventGUI(ru.evrevex.logic.LogicEventArgs args)
	{
		return args.EventName.ToUpper() + ": " + ToStringEventGUI(args.Args);
	}

	static public string ToStringEventGUI(object[] args)
	{
		string str = " args.Length: " + args.Length + "\n";
		
		foreach (object obj in args) {
			str += "\t" + GetData(obj) + "\n";
		}		
		
		return str;
	}

	static public string ToStringEvent(ru.evrevex.logic.LogicEventArgs args)
	{
		// Frames the event name with a marker and a tab so it stands out in the log.
		return "=================== OnGlobalEvent: \t" + args.EventName + " \t" + ToStringEvent(args.Args);
	}
	
	static public string ToStringEvent(object[] args)
	{
		string str = " args.Length: " + args.Length + " ===================\n";
		
		foreach (object obj in args)
		{
			str += GetData(obj) + "\n";
		}
		
		return str;
	}
	
	/// <summary>
	/// Only values whose exact type is int, bool, float, string or double are printed as text. Any
	/// other type shows its type name, so a long 5 reads "Int64", and null reads "Object is null".
	/// </summary>
	static string GetData(object obj)
	{
		if(obj == null) return "Object is null";
		
		if(obj.GetType() == typeof(int) ||
		   obj.GetType() == typeof(bool) ||
		   obj.GetType() == typeof(float) ||
		   obj.GetType() == typeof(string) ||
		   obj.GetType() == typeof(double))
		{
			return Convert.ToString(obj);
		}
		else
		{
			return obj.GetType().Name;
		}
	}
	

}
