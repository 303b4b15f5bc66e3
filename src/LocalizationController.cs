using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serves the texts of LocalizedText labels in the current language. Each language's table is a
/// LocalizationData file in Resources/Localization; a key missing from it is shown as it is.
/// </summary>
public static class LocalizationController
{
    /// <summary>
    /// Called with a language tag ("EN", "RU"); after Init the language is switched first, then
    /// every subscribed LocalizedText refreshes.
    /// </summary>
    public static Action<string> ChangeLocalization;

    private static readonly Dictionary<string, Dictionary<string, string>> _tables = new Dictionary<string, Dictionary<string, string>>();
    private static bool _initialized;

    public static void Init()
    {
        if (_initialized)
        {
            return;
        }
        _initialized = true;
        ChangeLocalization = SetLanguage + ChangeLocalization;
    }

    private static void SetLanguage(string lang)
    {
        if (LocalizationManager.Instance != null)
        {
            LocalizationManager.Instance.MainLanguage = lang;
        }
    }

    private static string CurrentLanguage
    {
        get
        {
            if (LocalizationManager.Instance == null)
            {
                return "EN";
            }
            return string.IsNullOrEmpty(LocalizationManager.Instance.MainLanguage)
                ? LocalizationManager.Instance._mainLanguage
                : LocalizationManager.Instance.MainLanguage;
        }
    }

    private static Dictionary<string, string> GetTable(string lang)
    {
        Dictionary<string, string> table;
        if (_tables.TryGetValue(lang, out table))
        {
            return table;
        }
        table = new Dictionary<string, string>();
        var asset = Resources.Load<TextAsset>("Localization/" + lang);
        if (asset != null)
        {
            var data = JsonUtility.FromJson<LocalizationData>(asset.text);
            if (data != null && data.items != null)
            {
                foreach (var item in data.items)
                {
                    table[item.key] = item.value;
                }
            }
        }
        _tables[lang] = table;
        return table;
    }

    public static string GetLocalizedText(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return key;
        }
        string value;
        return GetTable(CurrentLanguage).TryGetValue(key, out value) ? value : key;
    }

    /// <summary>
    /// Adds a LocalizedText to the object, so the label follows later language changes.
    /// </summary>
    public static void CreateLocalizedText(GameObject go, Text text, string key)
    {
        var localized = go.AddComponent<LocalizedText>();
        localized.Text = text;
        localized.Key = key;
        if (text)
        {
            text.text = GetLocalizedText(key);
        }
    }
}
