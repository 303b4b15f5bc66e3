/*
 * Serializes objects to JSON files with Unity's JsonUtility and reads them back from a file or a
 * TextAsset. Before parsing, ordered text replacements are applied to the raw JSON. Each loader
 * returns the caller's _data unchanged when there is nothing to read.
 */
using System.IO;
using UnityEngine;

/*
 *  Utility Class that can convert any game states to json.
 */

public class JsonBuilder : MonoBehaviour
{
    /// <summary>
    /// A null or empty filePath writes nothing.
    /// </summary>
    public static void SaveData<T>(T _data, string filePath)
    {
        if (!string.IsNullOrEmpty(filePath))
        {
            string json = JsonUtility.ToJson(_data);
            File.WriteAllText(filePath, json);
        }
    }

    /// <summary>
    /// Returns _data for an empty path or a missing file. Otherwise it returns a new object parsed
    /// from the file, not filled into _data.
    /// </summary>
    public static T LoadData<T>(T _data, string filePath, params StringReplacementRules[] rules)
    {
        if (!string.IsNullOrEmpty(filePath))
        {
            if (!File.Exists(filePath))
                return _data;

            string json = File.ReadAllText(filePath);
            json = ReplaceString(json, rules);
            T result = JsonUtility.FromJson<T>(json);
            return result;
        }
        return _data;
    }

    public static T LoadData<T>(T _data, TextAsset asset, params StringReplacementRules[] rules)
    {
        if (!asset)
            return _data;

        string json = asset.ToString();
        if (!string.IsNullOrEmpty(json))
        {
            json = ReplaceString(json, rules);
            T result = JsonUtility.FromJson<T>(json);
            return result;
        }
        return _data;
    }

    /// <summary>
    /// Rules run in array order, each on the previous result, so a later rule can rewrite text an
    /// earlier one produced. For example, a→b then b→c turns "a" into "c".
    /// </summary>
    public static string ReplaceString(string _string, StringReplacementRules[] rules)
    {
        string result = _string;
        foreach (StringReplacementRules rule in rules)
        {
            result = result.Replace(rule.From, rule.To);
        }
        return result;
    }
}

public class StringReplacementRules
{
    public string From;
    public string To;
    public StringReplacementRules(string from, string to)
    {
        this.From = from;
        To = to;
    }
}
