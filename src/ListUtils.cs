/*
 * Extension helpers for List<T>: subset check, appending and removing another list item by item,
 * bounds checks, and a debug log dump.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains a group of functions extending the functionality of the class Lits(T>
/// </summary>
public static class ListUtils
{
    /// <summary>
    /// Checks only that every item of p1 appears in p2, so it tests for a subset, not equality.
    /// Counts of duplicates are ignored, and an empty p1 gives true. For example, [1] against [1,
    /// 2] is true.
    /// </summary>
    public static bool ContainSameItems<T>(this List<T> p1, List<T> p2)
    {
        for (int i = 0; i < p1.Count; i++)
        {
            if (!p2.Contains(p1[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Appends items one at a time in listToAdd's order.
    /// </summary>
    public static void AddList<T>(this List<T> container, List<T> listToAdd)
    {
        for (int i = 0; i < listToAdd.Count; i++)
        {
            container.Add(listToAdd[i]);
        }
    }

    /// <summary>
    /// List.Remove drops only the first occurrence, so each entry in listToRemove removes at most
    /// one matching item. Missing items are logged and skipped instead of throwing.
    /// </summary>
    public static void RemoveList<T>(this List<T> container, List<T> listToRemove)
    {
        for (int i = 0; i < listToRemove.Count; i++)
        {
            if (!container.Contains(listToRemove[i]))
            {
                Debug.Log("Cannot remove " + listToRemove[i] + " from this list.");
                continue;
            }
            container.Remove(listToRemove[i]);
        }
    }

    /// <summary>
    /// Gathers the whole list into one string so the console shows a single log entry.
    /// </summary>
    public static void DebugList<T>(this List<T> targetList, string listName = "")
    {
        string message = "List debug. Click to show results.\n";
        if (!string.IsNullOrWhiteSpace(listName))
        {
            message += "Name: " + listName + "\n";
        }
        message += "Count: " + targetList.Count.ToString() + "\n";
        for (int i = 0; i < targetList.Count; i++)
        {
            message += "Element " + i.ToString() + ": " + targetList[i] + "\n";
        }
        Debug.Log(message);
    }

    /// <summary>
    /// True only for 0 ≤ index &lt; Count.
    /// </summary>
    public static bool HasIndex<T>(this List<T> list, int index)
    {
        if (index > -1 && list.Count > index)
        {
            return true;
        }
        return false;
    }
}
