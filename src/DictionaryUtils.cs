/*
 * Dictionary extensions: a detached list of the keys, and a one-message debug dump of every key
 * and value.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DictionaryUtils
{
    /// <summary>
    /// Builds a new list in the dictionary's enumeration order, so later changes to the dictionary
    /// do not affect it.
    /// </summary>
    public static List<T> KeyListFromDictionary<T, U>(this Dictionary<T, U> targetDictionary)
    {
        var keys = new List<T>();
        foreach (var key in targetDictionary.Keys)
        {
            keys.Add(key);
        }
        return keys;
    }

    /// <summary>
    /// Gathers every entry into one string so the console shows a single log entry.
    /// </summary>
    public static void DebugDictionary<T, U>(this Dictionary<T, U> targetDictionary, string dictionaryName = "")
    {
        string message = "Dictionary debug. Click to show results.\n";
        if (!string.IsNullOrWhiteSpace(dictionaryName))
        {
            message += "Name: " + dictionaryName + "\n";
        }
        message += "Count: " + targetDictionary.Count.ToString() + "\n";
        foreach (var key in targetDictionary.Keys)
        {
            message += "Key: " + key + " - Value: " + targetDictionary[key] + "\n";
        }
        Debug.Log(message);
    }
}
