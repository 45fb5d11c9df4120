/*
 * Extension helpers for plain arrays: membership and index lookup, bounds checks, growing by one
 * element, and a single-entry debug log dump.
 */
using UnityEngine;

public static class ArrayUtils
{
    /// <summary>
    /// Compares with static object.Equals, so null elements and null targets match each other
    /// without throwing.
    /// </summary>
    public static bool Contains<T>(this T[] array, T target)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (Equals(array[i], target))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true as soon as any one target is present, not only when all of them are. An empty
    /// targets array gives false.
    /// </summary>
    public static bool ContainsSameItems<T>(this T[] array, T[] targets)
    {
        for (int i = 0; i < targets.Length; i++)
        {
            if (Contains(array, targets[i]))
            {
                return true;
            }
        }
        return false;
    }

    public static void DebugArray<T>(this T[] targetArray, string arrayName = "")
    {
        string message = "Array debug. Click to show results.\n";
        if (!string.IsNullOrWhiteSpace(arrayName))
        {
            message += "Name: " + arrayName + "\n";
        }
        message += "Length: " + targetArray.Length.ToString() + "\n";
        for (int i = 0; i < targetArray.Length; i++)
        {
            message += "Element " + i.ToString() + ": " + targetArray[i] + "\n";
        }
        Debug.Log(message);
    }

    /// <summary>
    /// The caller's variable is replaced by a new array one longer, with the old contents copied
    /// across. Every call is a full copy, so adding n items one by one costs O(n²).
    /// </summary>
    public static void AddElement<T>(ref T[] targetArray, T newElement)
    {
        var previousArray = targetArray;
        targetArray = new T[previousArray.Length + 1];
        for (int i = 0; i < previousArray.Length; i++)
        {
            targetArray[i] = previousArray[i];
        }
        targetArray[targetArray.Length - 1] = newElement;
    }

    /// <summary>
    /// True only for 0 ≤ index &lt; Length. For example, index 3 on a length-3 array gives false.
    /// </summary>
    public static bool HasIndex<T>(this T[] array, int index)
    {
        if(index > -1 && array.Length > index)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the first matching position, or -1 when the target is absent.
    /// </summary>
    public static int GetIndexOf<T>(this T[] array, T target)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (Equals(array[i], target))
            {
                return i;
            }
        }
        return -1;
    }
}
