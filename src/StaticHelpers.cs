/*
 * Gathers extension helpers and program-wide static state. The string helpers turn text into
 * Base64 of its raw UTF-16 bytes and back. The texture helpers save and load PNG files under
 * Application.persistentDataPath, adding ".png" when the name lacks it, and catch every exception
 * so callers get a fallback value instead. The public static fields hold values that any code can
 * read and write: game and chat sockets, player names, avatars, chat history, bet amounts and a
 * table of preset chat messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class StaticHelpers
{
	/// <summary>
	/// Keeps only the first 40 chars, then copies each char's two bytes raw, so "abc" gives 6 bytes
	/// and an 8-char Base64 string; a null string throws when its Length is read.
	/// </summary>
	public static string ToBase64(this string str)
	{
		string text = str;
		Debug.LogError(text);
		text = ((text.Length <= 40) ? text : text.Substring(0, 40));
		byte[] array = new byte[text.Length * 2];
		Buffer.BlockCopy(text.ToCharArray(), 0, array, 0, array.Length);
		return Convert.ToBase64String(array);
	}

	public static string FromBase64(this string str)
	{
		// Two bytes make one char, in the same platform byte order that ToBase64 used, so the
		// decoded byte count is expected to be even.
		byte[] array = Convert.FromBase64String(str);
		char[] array2 = new char[array.Length / 2];
		Buffer.BlockCopy(array, 0, array2, 0, array.Length);
		return new string(array2);
	}

	/// <summary>
	/// Returns the final element, and an empty array throws IndexOutOfRangeException.
	/// </summary>
	public static T Last<T>(this T[] array)
	{
		return array[array.Length - 1];
	}

	/// <summary>
	/// Writes the texture as PNG; a failure is only logged and not rethrown, so the caller cannot
	/// tell whether the file was written.
	/// </summary>
	public static void SaveTextureToFile(Texture2D texture, string filename)
	{
		try
		{
			File.WriteAllBytes(Application.persistentDataPath + "/" + ((!filename.EndsWith(".png")) ? (filename + ".png") : filename), texture.EncodeToPNG());
		}
		catch (Exception ex)
		{
			Debug.LogException(ex);
		}
	}

	public static Sprite LoadTextureFromFile(string filename, Sprite defaultAvatar)
	{
		Sprite result;
		try
		{
			byte[] data = File.ReadAllBytes(Application.persistentDataPath + "/" + ((!filename.EndsWith(".png")) ? (filename + ".png") : filename));
			// The stored avatar size only sets the initial texture, because LoadImage resizes it
			// to the image, so the sprite rect below uses the loaded width and height.
			int @int = PlayerPrefs.GetInt("avatar_width", 200);
			int int2 = PlayerPrefs.GetInt("avatar_height", 200);
			Texture2D texture2D = new Texture2D(@int, int2, TextureFormat.ARGB32, false);
			texture2D.LoadImage(data);
			// The pivot at (0.5, 0.5) is the sprite's centre.
			result = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
		}
		catch (DirectoryNotFoundException)
		{
			// Every failure, whether a missing folder, a missing file or any other exception,
			// falls back to the given default sprite.
			result = defaultAvatar;
			Debug.LogError("Directory " + Application.persistentDataPath + " Not Found");
		}
		catch (FileNotFoundException)
		{
			result = defaultAvatar;
			Debug.LogError("File " + filename + " Not Found in " + Application.persistentDataPath + "/");
		}
		catch (Exception ex)
		{
			result = defaultAvatar;
			Debug.LogException(ex);
		}
		return result;
	}

	/// <summary>
	/// Reads the file the same way as LoadTextureFromFile but returns the raw texture, or null on
	/// any failure, so callers must check for null.
	/// </summary>
	public static Texture2D TryLoadTextureFromFile(string filename)
	{
		Texture2D result;
		try
		{
			byte[] data = File.ReadAllBytes(Application.persistentDataPath + "/" + ((!filename.EndsWith(".png")) ? (filename + ".png") : filename));
			// The 200 by 200 size is replaced by the image's own size when LoadImage runs.
			Texture2D texture2D = new Texture2D(200, 200, TextureFormat.ARGB32, false);
			texture2D.LoadImage(data);
			result = texture2D;
		}
		catch (DirectoryNotFoundException)
		{
			result = null;
			Debug.LogError("Directory " + Application.persistentDataPath + " Not Found");
		}
		catch (FileNotFoundException)
		{
			result = null;
			Debug.LogError("File " + filename + " Not Found in " + Application.persistentDataPath + "/");
		}
		catch (Exception ex)
		{
			result = null;
			Debug.LogException(ex);
		}
		return result;
	}

	public static string NetworkProtocol;

	public static bool FDRolled = false;

	public static float BTDiscoveryTimeout = 120f;

	public static Dictionary<int, string> OutCommands = new Dictionary<int, string>();

	public static bool Got33fromOpp = false;

	public static string Last13Delivered = string.Empty;

	public static float TimeoutBetweenConnectAttemp = 2f;

	public static bool IsPrivateGame = false;

	public static string OpponentName;

	public static string MyName;

	public static string GameChatRoom;

	public static Sprite MyAvatar;

	public static Sprite[] OppAvatars;

	public static Sprite DefaultAvatar;

	public static Sprite DefaultAvatarAI;

	public static Sprite DisconnectAvatar;

	public static bool WasDCAtStart;

	public static ITransportNetwork gameSocket;

	public static ORTCPClient chatSocket;

	public static int chatMsgId;

	/// <summary>
	/// The capacity of 100 only presizes the list and does not cap the history.
	/// </summary>
	public static List<string> ChatHistory = new List<string>(100);

	public static bool ChatIsShow;

	public static bool IsBT;

	/// <summary>
	/// Nine ascending amounts, from 25 up to 10000.
	/// </summary>
	public static int[] MainGameBets = new int[]
	{
		25,
		50,
		100,
		250,
		500,
		1000,
		2500,
		5000,
		10000
	};

	public static int MAX_GAME_MSG = 15;

	/// <summary>
	/// Each entry has four colon-separated fields: its own index, a group name, a key and a
	/// trailing 0 or 1. Entries 0 to 10 end in 1 and the rest end in 0, and the leading index
	/// matches the entry's position in the array.
	/// </summary>
	public static string[] CHAT_MSG_STATIC = new string[]
	{
		"0:STANDART 1:start1:1",
		"1:STANDART 1:draw1:1",
		"2:STANDART 1:player_lose1:1",
		"3:STANDART 1:player_take1:1",
		"4:STANDART 1:player_take2:1",
		"5:STANDART 1:player_take3:1",
		"6:STANDART 2:player_take4:1",
		"7:STANDART 2:player_pass1:1",
		"8:STANDART 2:player_pass4:1",
		"9:STANDART 2:player_pass5:1",
		"10:STANDART 2:opponent_pass1:1",
		"11:MOTIVATION:motivation1:0",
		"12:MOTIVATION:motivation2:0",
		"13:MOTIVATION:motivation3:0",
		"14:MOTIVATION:motivation4:0",
		"15:MOTIVATION:motivation5:0",
		"16:MOTIVATION:motivation6:0",
		"17:ENCOURAGE:encourage1:0",
		"18:ENCOURAGE:encourage2:0",
		"19:ENCOURAGE:encourage3:0",
		"20:ENCOURAGE:encourage4:0",
		"21:ENCOURAGE:encourage5:0",
		"22:VAINGLORY:vainglory1:0",
		"23:VAINGLORY:vainglory2:0",
		"24:VAINGLORY:vainglory3:0",
		"25:VAINGLORY:vainglory4:0",
		"26:VAINGLORY:vainglory5:0",
		"27:VAINGLORY:vainglory6:0",
		"28:AGGRESSION:aggression1:0",
		"29:AGGRESSION:aggression2:0",
		"30:AGGRESSION:aggression3:0",
		"31:AGGRESSION:aggression4:0",
		"32:AGGRESSION:aggression5:0",
		"33:AGGRESSION:aggression6:0",
		"34:FEELING GOOD:feelinggood1:0",
		"35:FEELING GOOD:feelinggood2:0",
		"36:FEELING GOOD:feelinggood3:0",
		"37:FEELING GOOD:feelinggood4:0",
		"38:FEELING GOOD:feelinggood5:0",
		"39:FEELING GOOD:feelinggood6:0",
		"40:MOVIE QUOTES 1:movieqoutes1_1:0",
		"41:MOVIE QUOTES 1:movieqoutes1_2:0",
		"42:MOVIE QUOTES 1:movieqoutes1_3:0",
		"43:MOVIE QUOTES 1:movieqoutes1_4:0",
		"44:MOVIE QUOTES 1:movieqoutes1_5:0",
		"45:MOVIE QUOTES 2:movieqoutes2_1:0",
		"46:MOVIE QUOTES 2:movieqoutes2_2:0",
		"47:MOVIE QUOTES 2:movieqoutes2_3:0",
		"48:MOVIE QUOTES 2:movieqoutes2_4:0",
		"49:MOVIE QUOTES 2:movieqoutes2_5:0"
	};
}
