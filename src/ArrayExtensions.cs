using ru.evrevex.utils;

/// <summary>
/// ArrayUtils' Insert and Copy as extension methods on argument arrays.
/// </summary>
public static class ArrayExtensions
{
	public static object[] Insert(this object[] array, object item, int position)
	{
		return ArrayUtils.Insert(array, item, position);
	}

	/// <summary>
	/// The items from start to the end; a negative start counts from the end.
	/// </summary>
	public static object[] Copy(this object[] array, int start)
	{
		return ArrayUtils.Copy(array, start, null);
	}
}
