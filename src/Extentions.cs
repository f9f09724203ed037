/// <summary>
/// Turns a null string into an empty one, and passes every other string through unchanged.
/// </summary>
public static class Extentions
{
	public static string safe(this string str)
	{
		if (str == null)
		{
			return string.Empty;
		}
		return str;
	}
}
