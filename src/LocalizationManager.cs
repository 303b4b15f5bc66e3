/*
 * Scene-persistent singleton that restores saved display settings and language, loads two
 * localization tables into a primary and a fallback dictionary, and answers text lookups. Awake
 * applies the saved resolution and fills both dictionaries, first from the main table and then
 * from the news table. It swaps the two dictionaries when the saved language is the second one.
 * The static GetString reads through Instance, and Update writes resolution, full-screen state and
 * language back to PlayerPrefs every frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LocalizationManager : MonoBehaviour
{
    /// <summary>
    /// Set by every Awake, so the most recently awakened manager serves GetString.
    /// </summary>
    public static LocalizationManager Instance;

    [SerializeField] private LocalizationObject _localizationObject;
    [SerializeField] private LocalizationObject _localizationObjectNews;
    /// <summary>
    /// Both dictionaries are filled by InitLocalization and InitLocalizationNews, so keys from the
    /// two tables share one namespace.
    /// </summary>
    private Dictionary<string, string> _mainLanguageDictionary;
    private Dictionary<string, string> _secondLanguageDictionary;

    [SerializeField] public string _mainLanguage = "RU";
    [SerializeField] public string _secondLanguage = "EN";

    public string MainLanguage;
    public int CurrentResolution;
    public bool CurrentFullScreen;
    public int EvasionViewModifier = 0;

    protected void Awake()
    {
        Instance = this;

        List<Resolution> resolutions = new List<Resolution>();
        int index = 0;
        foreach (Resolution resol in Screen.resolutions)
        {
            resolutions.Add(resol);
            // Default pick: the index of a 1600×900 mode if the display lists one, with the last
            // such entry winning. It is applied only when a saved index exists, but Update still
            // stores it.
            if (resol.width == 1600 && resol.height == 900) CurrentResolution = index;
            index++;
        }

        if (PlayerPrefs.HasKey("CurrentResolutionIndex"))
        {
            CurrentResolution = PlayerPrefs.GetInt("CurrentResolutionIndex");

            if (PlayerPrefs.HasKey("CurrentFullScreen"))
                if (PlayerPrefs.GetInt("CurrentFullScreen") == 1) CurrentFullScreen = true;

            // A saved index that no longer fits the list is not applied, e.g. index 12 when the
            // display reports 10 modes.
            if (resolutions.Count > CurrentResolution) 
                Screen.SetResolution(resolutions[CurrentResolution].width, resolutions[CurrentResolution].height, CurrentFullScreen);
        }
        if (PlayerPrefs.HasKey("CurrLang")) MainLanguage = PlayerPrefs.GetString("CurrLang");
        InitDictonary();
        // The main table loads before the news table, so a key present in both makes the second
        // Add throw.
        InitLocalization(_mainLanguage, _secondLanguage);
        InitLocalizationNews(_mainLanguage, _secondLanguage);
        // A saved second language is served first, with the first language as its fallback.
        if (MainLanguage == _secondLanguage)
            (_mainLanguageDictionary, _secondLanguageDictionary) = (_secondLanguageDictionary, _mainLanguageDictionary);
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Returns an empty string when no manager has awoken yet.
    /// </summary>
    public static string GetString(string key) => Instance == null ? string.Empty : Instance.GetValue(key);

    private string GetValue(string key)
    {
        try
        {
            // The indexer throws for a missing key, so the second dictionary is reached only when
            // the main entry exists but holds null. A missing key ends in the catch and returns
            // the placeholder.
            var mainValue = _mainLanguageDictionary[key];
            if (mainValue != null) return mainValue;
            var secondValue = _secondLanguageDictionary[key];
            return secondValue ?? string.Empty;
        }
        catch (System.Exception)
        {
            Debug.LogError($"Localization Key not found key: {key}");
            return "keyNotFound";
        }
    }

    /// <summary>
    /// Returns the main-dictionary keys that contain the given substring; an empty substring
    /// matches every key.
    /// </summary>
    public List<string> GetLocalizationCountByKey(string entries)
    {
        var list = new List<string>();
        foreach (var word in _mainLanguageDictionary)
        {
            if (word.Key.Contains(entries)) list.Add(word.Key);
        }

        return list;
    }

    private bool LanguageExists(string cultureTag) => _localizationObject.LocalizationList.Exists(e => string.Equals(e.Key, cultureTag));

    /// <summary>
    /// Returns the first table entry whose Key equals the tag, or null when none does.
    /// </summary>
    private Languages GetLanguage(string cultureTag) => _localizationObject.LocalizationList.Find(e => string.Equals(e.Key, cultureTag));

    private bool LanguageExistsNews(string cultureTag) => _localizationObjectNews.LocalizationList.Exists(e => string.Equals(e.Key, cultureTag));

    private Languages GetLanguageNews(string cultureTag) => _localizationObjectNews.LocalizationList.Find(e => string.Equals(e.Key, cultureTag));


    public void InitLocalization(string mainLangTag, string secondLangTag)
    {
        // With an empty table nothing is loaded and the language fields stay unchanged.
        if (_localizationObject.LocalizationList.Count < 1)
        {
            Debug.Log("Localisation object empty");
            return;
        }

        _mainLanguage = mainLangTag;
        _secondLanguage = secondLangTag;
        // The second language is required; the main one falls back to it when absent, and both
        // dictionaries then hold the same texts.
        if (!LanguageExists(_secondLanguage))
        {
            Debug.Log($"Localisation table doesn't contain data for {_secondLanguage} locale");
            return;
        }

        var secondLang = GetLanguage(_secondLanguage);
        Languages mainLang;
        if (!LanguageExists(_mainLanguage))
        {
            Debug.Log($"Localisation table doesn't contain data for {_mainLanguage} locale");
            mainLang = secondLang;
        }
        else mainLang = GetLanguage(_mainLanguage);

        // Only creates missing dictionaries and never clears them, so loading keys that are
        // already present makes Add throw.
        InitDictonary();

        // Entries are paired by index, and the count comes from the first table entry, so every
        // language needs at least that many values in the same order.
        for (var i = 0; i < _localizationObject.LocalizationList[0].Values.Length; i++)
        {
            // Turns the two-character sequence backslash-n stored in the table into a real line
            // break.
            _mainLanguageDictionary.Add(mainLang.Values[i].Key, mainLang.Values[i].Value.Replace(@"\n", "\n"));
            _secondLanguageDictionary.Add(secondLang.Values[i].Key, secondLang.Values[i].Value.Replace(@"\n", "\n"));
        }
    }

    /// <summary>
    /// Same procedure as InitLocalization, but it reads the news table and adds into the same
    /// dictionaries.
    /// </summary>
    public void InitLocalizationNews(string mainLangTag, string secondLangTag)
    {
        if (_localizationObjectNews.LocalizationList.Count < 1)
        {
            Debug.Log("Localisation object empty");
            return;
        }

        _mainLanguage = mainLangTag;
        _secondLanguage = secondLangTag;
        if (!LanguageExistsNews(_secondLanguage))
        {
            Debug.Log($"Localisation table doesn't contain data for {_secondLanguage} locale");
            return;
        }

        var secondLang = GetLanguageNews(_secondLanguage);
        Languages mainLang;
        if (!LanguageExistsNews(_mainLanguage))
        {
            Debug.Log($"Localisation table doesn't contain data for {_mainLanguage} locale");
            mainLang = secondLang;
        }
        else mainLang = GetLanguageNews(_mainLanguage);

        InitDictonary();

        for (var i = 0; i < _localizationObjectNews.LocalizationList[0].Values.Length; i++)
        {
            _mainLanguageDictionary.Add(mainLang.Values[i].Key, mainLang.Values[i].Value.Replace(@"\n", "\n"));
            _secondLanguageDictionary.Add(secondLang.Values[i].Key, secondLang.Values[i].Value.Replace(@"\n", "\n"));
        }
    }

    private void InitDictonary()
    {
        if (_mainLanguageDictionary == null) _mainLanguageDictionary = new Dictionary<string, string>();
        if (_secondLanguageDictionary == null) _secondLanguageDictionary = new Dictionary<string, string>();
    }

    public void Update()
    {
        // Saves every frame, so the stored values always match the current fields.
        PlayerPrefs.SetInt("CurrentResolutionIndex", CurrentResolution);
        PlayerPrefs.SetInt("CurrentFullScreen", Screen.fullScreen ? 1 : 0);
        PlayerPrefs.SetString("CurrLang", MainLanguage);
    }
}
