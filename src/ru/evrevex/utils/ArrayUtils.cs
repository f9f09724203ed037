/*
 * Static helpers that build new arrays from old ones: slicing, filtering, inserting, removing,
 * sorting and set-like merging, plus a few reflection helpers that read an object's public
 * properties and methods. Most helpers return a fresh array and leave the input untouched, and the
 * ref overloads, except Sort's, assign that fresh array back to the caller's variable. Sort's ref
 * overload and Shuffle reorder the given array itself. Insert and Add go through Devide, and Sort,
 * First and Last go through Copy, so a change to either of those two helpers reaches the others.
 */
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

namespace ru.evrevex.utils
{
        /// <summary>
        /// Only the XRange methods are instance members, so an instance is needed just for them;
        /// every other member is static.
        /// </summary>
        public class ArrayUtils {
                public ArrayUtils() {

                }
                /* ARRAYS */
                public static void Rest<T>(ref T[] array, int count) {
                        // Replaces the caller's array with a new one that lacks its first count
                        // elements.
                        array = Rest< T >(array, count);
                }

                /// <summary>
                /// Used by the non-ref Sort to exchange two array slots through references to them.
                /// </summary>
                public static void Swap<T>(ref T lhs, ref T rhs) {
                        var temp = lhs;
                        lhs = rhs;
                        rhs = temp;
                }

                /// <summary>
                /// Drops the first count elements: {a,b,c,d} with count 1 gives {b,c,d}. Count is
                /// capped at the length, so asking for more than there are gives an empty array; a
                /// negative count makes the new array longer than the source and Array.Copy throws.
                /// </summary>
                public static T[] Rest<T>(T[] array, Int32 count) {
                        count = Math.Min(array.Length, count);

                        var result = new T[array.Length - count];

                        Array.Copy(array, count, result, 0, result.Length);

                        return result;
                }

                public static void Rest<T>(ref T[] array) {
                        Rest<T>(ref array, 1);
                }

                /// <summary>
                /// Removing one element from an empty array gives an empty array, since the count
                /// is capped at zero.
                /// </summary>
                public static T[] Rest<T>(T[] array) {
                        return Rest<T>(array, 1);
                }

                /// <summary>
                /// Keeps all but the last count elements, copying from the start: {a,b,c,d} with 3
                /// gives {a}, and with 10 the capped count gives an empty array.
                /// </summary>
                public static T[] Initial<T>(T[] array, Int32 count) {
                        count = Math.Min(array.Length, count);

                        var result = new T[array.Length - count];

                        Array.Copy(array, 0, result, 0, result.Length);

                        return result;
                }

                public static void Initial<T>(ref T[] array, Int32 count) {
                        array = Initial<T>(array, count);
                }

                public static T[] Initial<T>(T[] array) {
                        return Initial<T>(array, 1);
                }

                public static void Initial<T>(ref T[] array) {
                        array = Initial<T>(array, 1);
                }

                /// <summary>
                /// Converts each element with its own ToString, keeping length and order; a null
                /// element throws NullReferenceException.
                /// </summary>
                public static String[] ToStringArray(Array array) {
                        var result = new string[array.Length];

                        for (var i = 0; i < result.Length; ++i) {
                                result[i] = array.GetValue(i).ToString();
                        }

                        return result;
                }

                /// <summary>
                /// Writes the ToString(Array) form through Console.WriteLine.
                /// </summary>
                public static void Out(Array array) {
                        Console.WriteLine(ToString(array));
                }

                /// <summary>
                /// Puts a tab after each element string and appends the length in parentheses:
                /// {1,2} gives "1\t2\t(2)" and an empty array gives "(0)".
                /// </summary>
                public static string ToString(Array array) {
                        var result = string.Empty;

						foreach (String item in ToStringArray(array))
                        {
                                result += item + "\t";
                        }

                        result += "(" + array.Length + ")";

                        return result;
                }

                /// <summary>
                /// Builds a same-length array from the delegate's result for each element. The call
                /// goes through DynamicInvoke, so the result comes back as object and is cast to T,
                /// and an exception thrown inside the delegate arrives wrapped in
                /// TargetInvocationException.
                /// </summary>
                public static T[] Map<T>(T[] array, DArrayItemOut<T> mapDelegate) {
                        T[] result = new T[array.Length];

                        for (var i = 0; i < result.Length; ++i) {
                                result[i] = (T)mapDelegate.DynamicInvoke(array[i]);
                        }

                        return result;
                }

                public static void Map<T>(ref T[] array, DArrayItemOut<T> mapDelegate) {
                        array = Map<T>(array, mapDelegate);
                }

                /// <summary>
                /// Calls the delegate on each element in index order; nothing is collected.
                /// </summary>
                public static void Each<T>(T[] array, DArrayItem<T> eachDelegate) {
                        for (var i = 0; i < array.Length; ++i) {
                                eachDelegate(array[i]);
                        }
                }

                /// <summary>
                /// Folds from the left with a null starting accumulator: the delegate gets the
                /// running result, the element and its index, and its return value is passed to the
                /// next call. An empty array returns null, and summing {1,2,3} needs the delegate
                /// to treat the first null as zero.
                /// </summary>
                public static Object Reduce<T>(T[] array, DReduceItem<T> reduceDelegate) {
                        Object result = null;

                        for (var i = 0; i < array.Length; ++i) {
                                result = reduceDelegate(result, array[i], i);
                        }

                        return result;
                }

                /// <summary>
                /// Returns the first element the delegate accepts, or default(T) when none does, so
                /// a match equal to default(T), such as 0 or null, looks the same as no match.
                /// </summary>
                public static T Find<T>(T[] array, DFindItem<T> findDelegate) {
                        for (var i = 0; i < array.Length; ++i) {
                                if (findDelegate(array[i])) {
                                        return array[i];
                                }
                        }

                        return default(T);
                }

                /// <summary>
                /// Collects accepted elements into a new array in their original order.
                /// </summary>
                public static T[] Filter<T>(T[] array, DFindItem<T> findDelegate) {
                        var items = new List<T>();

                        for (var i = 0; i < array.Length; ++i) {
                                if (findDelegate(array[i])) {
                                        items.Add((array[i]));
                                }
                        }

                        return items.ToArray();
                }

                public static void Filter<T>(ref T[] array, DFindItem<T> findDelegate) {
                        array = Filter<T>(array, findDelegate);
                }

                /// <summary>
                /// Removes every element equal to item under EqualityComparer&lt;T&gt;.Default, not
                /// just the first: {1,2,1,3} without 1 gives {2,3}.
                /// </summary>
                public static T[] Without<T>(T[] array, T item) {
                        return Filter<T>(array, (i) => { return EqualityComparer<T>.Default.Equals(i, item) ? false : true;  });
                }

                public static void Without<T>(ref T[] array, T item) {
                        array = Without<T>(array, item);
                }

                /// <summary>
                /// Removes elements equal to any entry of items; each element is checked against
                /// all of items, so the cost grows with both lengths.
                /// </summary>
                public static T[] Without<T>(T[] array, T[] items) {
                        return Filter<T>(array, (i) => {
                                foreach (T item in items) {
                                        if (EqualityComparer<T>.Default.Equals(i, item)) {
                                                return false;
                                        }
                                }

                                return true;
                        });
                }

                public static void Without<T>(ref T[] array, T[] items) {
                        array = Without<T>(array, items);
                }

                /// <summary>
                /// The inverse of Filter: keeps the elements the delegate rejects, in order.
                /// </summary>
                public static T[] Reject<T>(T[] array, DFindItem<T> findDelegate) {
                        var items = new List<T>();

                        for (var i = 0; i < array.Length; ++i) {
                                if (findDelegate(array[i]) == false) {
                                        items.Add((array[i]));
                                }
                        }

                        return items.ToArray();
                }

                public static void Reject<T>(ref T[] array, DFindItem<T> findDelegate) {
                        array = Reject<T>(array, findDelegate);
                }

                /// <summary>
                /// Stops at the first rejected element; an empty array returns true.
                /// </summary>
                public static bool All<T>(T[] array, DFindItem<T> findDelegate) {
                        for (var i = 0; i < array.Length; ++i) {
                                if (findDelegate(array[i]) == false) {
                                        return false;
                                }
                        }

                        return true;
                }

                /// <summary>
                /// Stops at the first accepted element; an empty array returns false.
                /// </summary>
                public static bool Any<T>(T[] array, DFindItem<T> findDelegate) {
                        for (var i = 0; i < array.Length; ++i) {
                                if (findDelegate(array[i])) {
                                        return true;
                                }
                        }

                        return false;
                }

                /// <summary>
                /// Linear search with EqualityComparer&lt;T&gt;.Default, so null values compare
                /// without throwing and Equals overrides are used.
                /// </summary>
                public static bool Include<T>(T[] array, T value) {
                        for (var i = 0; i < array.Length; ++i) {
                                if (EqualityComparer<T>.Default.Equals(array[i], value)) {
                                        return true;
                                }
                        }

                        return false;
                }

                /// <summary>
                /// Reads the named public property from each element by reflection, looked up on
                /// each element's own runtime type; value-type results come back boxed. A null
                /// element, or a type without that property, throws NullReferenceException.
                /// </summary>
                public static object[] Pluck<T>(T[] array, string propertyName) {
                        var result = new object[array.Length];

                        for (var i = 0; i < array.Length; ++i) {
                                result[i] = array[i].GetType().GetProperty(propertyName).GetValue(array[i], null);
                        }

                        return result;
                }

                /// <summary>
                /// Starts from the first element and replaces it whenever the delegate returns a
                /// negative value for (current, next), the order Sort puts last. Ties keep the
                /// earlier element. An empty array gives default(T).
                /// </summary>
                public static T Max<T>(T[] array, DCompareItem<T> compareDelegate) {
                        if (array.Length == 0) { return default(T); }
                        var result = array[0];

                        for (var i = 1; i < array.Length; ++i) {
                                // With (a,b)=>a-b over {3,7,5}: 3 against 7 gives -4, so 7 is
                                // taken; 7 against 5 gives 2, so 7 stays.
                                if (compareDelegate(result, array[i]) < 0) {
                                        result = array[i];
                                }
                        }

                        return result;
                }

                /// <summary>
                /// Starts from the first element and replaces it whenever the delegate returns a
                /// positive value for (current, next), the order Sort puts first. Ties keep the
                /// earlier element. An empty array gives default(T).
                /// </summary>
                public static T Min<T>(T[] array, DCompareItem<T> compareDelegate) {
                        if (array.Length == 0) { return default(T); }
                        var result = array[0];

                        for (var i = 1; i < array.Length; ++i) {
                                // With (a,b)=>a-b over {3,1,2}: 3 against 1 gives 2, so 1 is
                                // taken; 1 against 2 gives -1, so 1 stays.
                                if (compareDelegate(result, array[i]) > 0) {
                                        result = array[i];
                                }
                        }

                        return result;
                }

                // Bubble sort implementation
                public static T[] Sort<T>(T[] array, DCompareItem<T> compareDelegate) {
                        var swap = true;
                        // Works on a copy, so the caller's array keeps its order. Passes repeat
                        // until one makes no swap, and swapping only on a positive result keeps
                        // equal elements in their original order.
                        var result = Copy(array, 0, array.Length);

                        while (swap) {
                                swap = false;

                                // The Length - 1 bound keeps i + 1 in range; an empty or
                                // one-element array skips the loop body, so the while ends after
                                // one pass.
                                for (var i = 0; i < result.Length - 1; ++i) {
                                        if (compareDelegate(result[i], result[i + 1]) > 0) {
                                                Swap(ref result[i], ref result[i + 1]);
                                                swap = true;
                                        }                        
                                }
                        }

                        return result;
                }

                /// <summary>
                /// Unlike the other Sort overload, this reorders the caller's array itself and
                /// never replaces the reference, so every holder of that array sees the new order.
                /// </summary>
                public static void Sort<T>(ref T[] array, DCompareItem<T> compareDelegate) {
                        var swap = true;

                        while (swap) {
                                swap = false;

                                for (var i = 0; i < array.Length - 1; ++i) {
                                        if (compareDelegate(array[i], array[i + 1]) > 0) {
                                                T tmp = array[i];
                                                array[i] = array[i + 1];
                                                array[i + 1] = tmp;

                                                swap = true;
                                        }
                                }
                        }
                }

                /// <summary>
                /// Swaps each position with an index drawn from the whole array, reordering the
                /// given array in place and returning that same instance, not a copy; a new
                /// System.Random is created on every call.
                /// </summary>
                public static T[] Shuffle<T>(T[] array) {
                        var rng = new System.Random();

                        for (var i = 0; i < array.Length; ++i) {
                                int j = rng.Next(0, array.Length);
                                T tmp = array[i];
                                array[i] = array[j];
                                array[j] = tmp;
                        }

                        return array;
                }

                /// <summary>
                /// Returns -1 when item is absent, as System.Array.IndexOf does.
                /// </summary>
                public static int IndexOf<T>(T[] array, T item) {
                        return System.Array.IndexOf(array, item);
                }

                public static int LastIndexOf<T>(T[] array, T item) {
                        return System.Array.LastIndexOf(array, item);
                }


                /// <summary>
                /// Gives default(T) instead of throwing on an empty array.
                /// </summary>
                public static T First<T>(T[] array) {
                        if (array.Length > 0) {
                                return array[0];
                        }
                        return default(T);
                }

                /// <summary>
                /// Count is capped at the length, so asking for 10 of 3 copies all 3 into a new
                /// array.
                /// </summary>
                public static T[] First<T>(T[] array, Int32 count) {
                        count = Math.Min(array.Length, count);

                        return Copy(array, 0, count);
                }

                /// <summary>
                /// Copies the trailing count elements: 5 elements with count 2 copy indexes 3 and
                /// 4.
                /// </summary>
                public static T[] Last<T>(T[] array, Int32 count) {
                        count = Math.Min(array.Length, count);

                        return Copy(array, array.Length - count, array.Length);
                }

                /// <summary>
                /// Splits at index into a head of index elements and a tail of the rest: 5 elements
                /// at index 2 give {0,1} and {2,3,4}. Out-of-range indexes don't throw: at or past
                /// the end the whole array goes to arrayA, at or below zero it goes to arrayB, and
                /// in both cases that is the input instance itself, not a copy.
                /// </summary>
                public static void Devide<T>(T[] array, out T[] arrayA, out T[] arrayB, int index) {
                        if (index >= array.Length) {
                                arrayA = array;
                                arrayB = new T[0];
                                return;
                        }

                        if (index <= 0) {
                                arrayB = array;
                                arrayA = new T[0];
                                return;
                        }

                        arrayA = new T[index];
                        arrayB = new T[array.Length - index];

                        Array.Copy(array, 0, arrayA, 0, arrayA.Length);
                        Array.Copy(array, index, arrayB, 0, arrayB.Length);
                }

                /// <summary>
                /// Places item between the two halves from Devide: {a,b} with x at 1 gives {a,x,b}.
                /// Position must lie from 0 to the array length inclusive; Devide clamps wider
                /// values, yet writing result[position] throws IndexOutOfRangeException for them.
                /// </summary>
                public static T[] Insert<T>(T[] array, T item, int position) {
                        var result = new T[array.Length + 1];

                        T[] arrayA, arrayB;
                        Devide<T>(array, out arrayA, out arrayB, position);

                        result[position] = item;
                        Array.Copy(arrayA, 0, result, 0, arrayA.Length);
                        Array.Copy(arrayB, 0, result, position + 1, arrayB.Length);

                        return result;
                }

                /// <summary>
                /// Same steps as the value overload, with the new array assigned to the caller's
                /// variable.
                /// </summary>
                public static void Insert<T>(ref T[] array, T item, int position) {
                        var result = new T[array.Length + 1];

                        T[] arrayA, arrayB;
                        Devide<T>(array, out arrayA, out arrayB, position);

                        result[position] = item;
                        Array.Copy(arrayA, 0, result, 0, arrayA.Length);
                        Array.Copy(arrayB, 0, result, position + 1, arrayB.Length);

                        array = result;
                }

                /// <summary>
                /// Copies the head, then all of items at position, then the tail moved up by
                /// items.Length: {a,b} with {x,y} at 1 gives {a,x,y,b}. Position must lie from 0 to
                /// the array length, or the copies overrun result and throw.
                /// </summary>
                public static T[] Insert<T>(T[] array, T[] items, int position) {
                        var result = new T[array.Length + items.Length];

                        T[] arrayA, arrayB;
                        Devide<T>(array, out arrayA, out arrayB, position);

                        Array.Copy(arrayA, 0, result, 0, arrayA.Length);
                        Array.Copy(items, 0, result, position, items.Length);
                        Array.Copy(arrayB, 0, result, position + items.Length, arrayB.Length);

                        return result;
                }

                public static void Insert<T>(ref T[] array, T[] items, int position) {
                        var result = new T[array.Length + items.Length];

                        T[] arrayA, arrayB;
                        Devide<T>(array, out arrayA, out arrayB, position);

                        Array.Copy(arrayA, 0, result, 0, arrayA.Length);
                        Array.Copy(items, 0, result, position, items.Length);
                        Array.Copy(arrayB, 0, result, position + items.Length, arrayB.Length);

                        array = result;
                }

                public static void Add<T>(ref T[] array, T item) {
                        array = Add<T>(array, item);
                }

                /// <summary>
                /// Appends by inserting at position array.Length, where Devide puts the whole array
                /// in the head: {a,b} plus c gives {a,b,c}.
                /// </summary>
                public static T[] Add<T>(T[] array, T item) {
                        return Insert<T>(array, item, array.Length);
                }

                /// <summary>
                /// Returns element 0 and replaces the caller's array with the rest moved down by
                /// one: {a,b,c} returns a and leaves {b,c}. The array must not be empty, since
                /// creating an array of length -1 throws.
                /// </summary>
                public static T Pop<T>(ref T[] array) {
                        var result = new T[array.Length - 1];
                        Array.Copy(array, 1, result, 0, result.Length);

                        var item = array[0];
                        array = result;

                        return item;
                }

                /// <summary>
                /// Returns the last element, read at index result.Length, and replaces the caller's
                /// array with everything before it: {a,b,c} returns c and leaves {a,b}. An empty
                /// array throws here too.
                /// </summary>
                public static T Shift<T>(ref T[] array) {
                        var result = new T[array.Length - 1];
                        Array.Copy(array, 0, result, 0, result.Length);

                        var item = array[result.Length];
                        array = result;

                        return item;
                }

                /// <summary>
                /// Cuts count elements starting at startIndex and joins what surrounds them:
                /// {a,b,c,d,e} with 1 and 2 gives {a,d,e}. A startIndex beyond the length returns
                /// the input instance unchanged rather than a copy.
                /// </summary>
                public static T[] RemoveFrom<T>(T[] array, Int32 startIndex, Int32 count) {
                        if (startIndex > array.Length) {
                                return array;
                        }

                        // A count that runs past the end is trimmed to reach exactly the end: 5
                        // elements with start 3 and count 10 trim count to 2, leaving the first 3.
                        if (startIndex + count > array.Length) {
                                count = array.Length - startIndex;
                        }

                        var result = new T[array.Length - count];

                        Array.Copy(array, 0, result, 0, startIndex);
                        Array.Copy(array, startIndex + count, result, startIndex, array.Length - (startIndex + count));

                        return result;
                }

                public static void RemoveFrom<T>(ref T[] array, Int32 startIndex, Int32 count) {
                        array = RemoveFrom<T>(array, startIndex, count);
                }

                /// <summary>
                /// Slices from start up to but not including end: a null bound means the array's
                /// edge and a negative bound counts back from the end. For 5 elements, start 1 and
                /// end -1 become 1 and 4 and copy indexes 1 to 3. A start after end gives an empty
                /// array; bounds still outside the array after this adjustment make Array.Copy
                /// throw.
                /// </summary>
                public static T[] Copy<T>(T[] array, Int32? start, Int32? end) {
                        if (start.HasValue) {
                                if (start.HasValue && start.Value < 0) {
                                        start = array.Length + start.Value;
                                }
                        } else {
                                start = 0;
                        }

                        if (end.HasValue) {
                                if (end.HasValue && end.Value < 0) {
                                        end = array.Length + end.Value;
                                }
                        } else {
                                end = array.Length;
                        }

                        if (start.HasValue && end.HasValue && start.Value > end.Value) {
                                return new T[0];
                        }

                        var result = new T[end.Value - start.Value];

                        Array.Copy(array, start.Value, result, 0, result.Length);

                        return result;
                }

                public static void Copy<T>(ref T[] array, Int32? start, Int32? end) {
                        array = Copy<T>(array, start, end);
                }

                public static void Copy<T>(ref T[] array, string pythonArrayString) {
                        array = Copy<T>(array, pythonArrayString);
                }


                /// <summary>
                /// Parses an index or slice string. With a colon, as in "1:" or ":-2", each
                /// non-empty side becomes a bound for the range Copy and an empty side stays null.
                /// Without one the text is a single index, negative counting from the end, giving a
                /// one-element array or an empty one when outside: on 5 elements "-1" gives index 4
                /// and "7" gives empty. Text that isn't an integer makes Int32.Parse throw.
                /// </summary>
                public static T[] Copy<T>(T[] array, string pythonArrayString) {
                        Int32? start, end;
                        start = null;
                        end = null;

                        if (pythonArrayString.IndexOf(":") > -1) { // Range
                                var tmp = pythonArrayString.Split(':');

                                if (tmp[0] != string.Empty) {
                                        start = Int32.Parse(tmp[0]);
                                }

                                if (tmp[1] != string.Empty) {
                                        end = Int32.Parse(tmp[1]);
                                }

                                return Copy<T>(array, start, end);
                        }

                        int index = Int32.Parse(pythonArrayString);

                        if (index < 0) {
                                index = array.Length + index;
                        }

                        if (index < 0) {
                                return new T[0];
                        }

                        if (index >= array.Length) {
                                return new T[0];
                        }

                        return new[] { array[index] };
                }

                /// <summary>
                /// Collects start, start + step and so on while below end: (0, 10, 3) gives
                /// {0,3,6,9}, and a start at or above end gives an empty array. Step must be
                /// positive when start is below end, or the loop doesn't end.
                /// </summary>
                public static int[] Range(Int32 start, Int32 end, Int32 step) {
                        var result = new int[0];

                        for (var i = start; i < end; i += step) {
                                Add(ref result, i);
                        }

                        return result;
                }

                public static int[] Range(Int32 start, Int32 end) {
                        return Range(start, end, 1);
                }

                public static int[] Range(Int32 end) {
                        return Range(0, end, 1);
                }

                /// <summary>
                /// Lazy form of Range with the same bounds and step: values are produced one at a
                /// time as the enumerator advances, and nothing runs before the first MoveNext.
                /// </summary>
                public IEnumerator<int> XRange(Int32 start, Int32 end, Int32 step) {
                        for (var i = start; i < end; i += step) {
                                yield return i;
                        }
                }

                public IEnumerator<int> XRange(Int32 start, Int32 end) {
                        return XRange(start, end, 1);
                }

                public IEnumerator<int> XRange(Int32 end) {
                        return XRange(0, end, 1);
                }

                /// <summary>
                /// Lists the names of the public properties of obj's runtime type, inherited ones
                /// included; fields are not listed, and a null obj throws.
                /// </summary>
                public static string[] Keys<T>(T obj) {
                        var result = new List<string>();

                        foreach (var prop in obj.GetType().GetProperties()) {
                                result.Add(prop.Name);
                        }

                        return result.ToArray();
                }

                /// <summary>
                /// Reads each public property the way Keys lists them, but a getter that throws is
                /// skipped, as are indexed properties that need arguments, so the result can be
                /// shorter than Keys and positions then stop matching.
                /// </summary>
                public static object[] Values<T>(T obj) {
                        var result = new List<object>();

                        foreach (var prop in obj.GetType().GetProperties()) {
                                try {
                                        result.Add(prop.GetValue(obj, null));
                                }
                                catch {
                                }
                        }

                        return result.ToArray();
                }

                /// <summary>
                /// Returns the names of public instance methods on the runtime type, inherited ones
                /// such as ToString included, along with property accessors like get_Name;
                /// overloads repeat the same name.
                /// </summary>
                public static string[] Functions<T>(T obj) {
                        var result = new List<string>();

                        foreach (var prop in obj.GetType().GetMethods()) {
                                if (prop.IsPublic && !prop.IsStatic) {
                                        result.Add(prop.Name);
                                }
                        }

                        return result.ToArray();
                }

                /// <summary>
                /// Checks public property names only, with exact case; a field or method with that
                /// name gives false.
                /// </summary>
                public static bool Has<T>(T obj, string name) {
                        foreach (var prop in obj.GetType().GetProperties()) {
                                if (prop.Name == name) {
                                        return true;
                                }
                        }

                        return false;
                }

                /// <summary>
                /// Treats each argument as a T[] and merges them in order, keeping the first
                /// occurrence of each value as judged by List.IndexOf, so repeats inside one array
                /// go too: {1,2} and {2,3} give {1,2,3}. An argument that isn't a T[] throws
                /// InvalidCastException, and a null one throws NullReferenceException.
                /// </summary>
                public static T[] Union<T>(params object[] arrays) {
                        var result = new List<T>();

                        foreach (T[] array in arrays) {
                                foreach(T item in array ) {
                                        if (result.IndexOf(item) == -1) {
                                                result.Add(item);
                                        }
                                }
                        }

                        return result.ToArray();
                }

                public static T[] Intersection<T>(params object[] arrays) {
						return null;
                }

                /// <summary>
                /// Calls indexer with 0 through count - 1 in order; a count of zero or less makes
                /// no call.
                /// </summary>
                public static void Times(int count, DIterator indexer) {
                        for (var i = 0; i < count; ++i) {
                                indexer(i);
                        }

                }

				/// <summary>
				/// A new GUID in "N" format: 32 lowercase hex digits with no hyphens.
				/// </summary>
				public static String UniqueId()
				{
					return System.Guid.NewGuid().ToString( "N" );
				}

				/// <summary>
				/// The prefix is joined directly to the 32 hex digits, with no separator.
				/// </summary>
				public static String UniqueId( String prefix )
				{
					return prefix + System.Guid.NewGuid().ToString( "N" );
				}
        }  // class
} // namespace
