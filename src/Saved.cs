/*
 * Saves and restores MonoBehaviour state through reflection. Instance fields marked with the Saved
 * attribute are read as name and string pairs and tagged with the script's full type name. On
 * restore, each script is matched to the first entry with that type name, and each string is
 * parsed back by the field's type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using UnityEngine;

/// <summary>
/// Marker attribute; fields carrying it are picked up by GetSavedField.
/// </summary>
public class SavedAttribute : Attribute
{
}

public class SaveGameReflection : MonoBehaviour
{
    public static ScriptSavedData GetData(MonoBehaviour script)
    {
        // A null or destroyed script gives an entry typed as GameObject with a null variable list.
        if (!script)
        {
            return new ScriptSavedData(typeof(GameObject), null);
        }

        var objectType = script.GetType();
        var variables = new List<ScriptSavedVariables>();
        foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            var value = GetSavedField(field, script);
            // Unmarked fields, and marked fields whose value is null, leave no entry.
            if (value != null)
            {
                variables.Add(new ScriptSavedVariables(field.Name, value));
            }
        }
        return new ScriptSavedData(objectType, variables);
    }

    public static List<ScriptSavedData> GetDataList(List<MonoBehaviour> scripts)
    {
        var result = new List<ScriptSavedData>();
        for (int i = 0; i < scripts.Count; i++)
        {
            result.Add(GetData(scripts[i]));
        }
        return result;
    }

    public static void SetData(MonoBehaviour script, ScriptSavedData saveData)
    {
        var variables = saveData.ScriptVariables;
        foreach (var variable in variables)
        {
            var field = script.GetType().GetField(variable.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            field.SetValue(script, ParseFieldValue(field, variable.Value));
        }
    }

    public static void SetDataList(List<MonoBehaviour> scripts, List<ScriptSavedData> saveDataList)
    {
        for (int i = 0; i < scripts.Count; i++)
        {
            foreach (var item in saveDataList)
            {
                // Matching uses the full type name. A script with no matching entry is left
                // unchanged, and scripts of the same type all receive the first matching entry.
                if (scripts[i].GetType().ToString() == item.ScriptType)
                {
                    SetData(scripts[i], item);
                    break;
                }
            }
        }
    }

    public static object GetSavedField(FieldInfo field, MonoBehaviour script)
    {
        var attributes = field.GetCustomAttributes(true);
        foreach (var item in attributes)
        {
            // Matching is by the attribute's simple type name.
            if (item.GetType().Name == "SavedAttribute")
            {
                return field.GetValue(script);
            }
        }
        return null;
    }

    /// <summary>
    /// Supports int, float, Direction, CellId and string. For any other type, or an int or float
    /// that fails to parse, it returns null.
    /// </summary>
    public static object ParseFieldValue(FieldInfo field, string value)
    {
        if (field.FieldType == typeof(int))
        {
            var result = 0;
            if (int.TryParse(value, out result))
            {
                return result;
            }
        }

        if (field.FieldType == typeof(float))
        {
            var result = 0f;
            if (float.TryParse(value, out result))
            {
                return result;
            }
        }

        if (field.FieldType == typeof(Direction))
        {
            switch (value)
            {
                case "Down":
                    return Direction.Down;
                case "Left":
                    return Direction.Left;
                case "Right":
                    return Direction.Right;
                case "Up":
                    return Direction.Up;
                default:
                    // Any unrecognised text becomes Direction.Current.
                    return Direction.Current;
            }
        }

        if (field.FieldType == typeof(CellId))
        {
            return Enum.Parse(typeof(CellId), value);
        }

        if (field.FieldType == typeof(string))
        {
            return value;
        }

        return null;
    }
}

[Serializable]
public struct ScriptSavedData
{
    public string ScriptType;
    public List<ScriptSavedVariables> ScriptVariables;

    public ScriptSavedData(Type type, List<ScriptSavedVariables> variables)
    {
        ScriptType = type.ToString();
        ScriptVariables = variables;
    }
}

[Serializable]
public struct ScriptSavedVariables
{
    public string Name;
    public string Value;

    public ScriptSavedVariables(string name, object val)
    {
        Name = name;
        // Values are stored through ToString, and a null value becomes an empty string.
        Value = val != null ? val.ToString() : string.Empty;
    }
}
