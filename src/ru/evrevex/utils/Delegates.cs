namespace ru.evrevex.utils
{
    public delegate T DArrayItemOut<T>(T item);
    public delegate void DArrayItem<T>(T item);
    public delegate object DReduceItem<T>(object result, T item, int index);
    public delegate bool DFindItem<T>(T item);
    public delegate int DCompareItem<T>(T lhs, T rhs);
    public delegate void DIterator(int index);

    /// <summary>
    /// The short name callers use for ArrayUtils' members.
    /// </summary>
    public class U : ArrayUtils
    {
    }
}
