/*
 * Keeps up to three save slots, w1, w2 and w3, as JSON SaveBlocks in
 * persistentDataPath/SavedGames, each pointing at a profile copy and a star map written to
 * subfolders, and stores unlocked achievement names in a separate file. Awake builds and creates
 * the folders, then reads achievements and the slot files into static caches that drive the slot
 * items and the continue and load buttons. SaveGame writes all three files for one slot and
 * refreshes its cache; LoadLast picks the newest cached slot by date and time, resets PlayerPrefs
 * and opens the GeneralMap scene.
 */
using System;
using System.IO;
using System.Linq;
using SyroLio.Common.JsonModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Preview and file pointers for one slot; DataPath and MapFileName hold full paths, and Date and
/// Time use the fixed formats LoadLast parses back.
/// </summary>
[Serializable]
public class SaveBlock
{
    //sectornumber
    public int SectorNumber;

    //имя файла в папке StarMaps, что хранит данные о звездной карте
    public string MapFileName;

    //дата когда было сохранение игры
    public string Date;

    //время сохранения
    public string Time;

    //данные о выбранных возможностях сохранения (на 3 ячейки сохранения 1 дополнительный генератор звездной карты)
    public int Generator_0 = 2;

    //2 - default
    public int Generator_1 = 2;

    /// <summary>
    /// Like Generator_0 and Generator_1, copied from PlayerPrefs keys "0" to "3" on save and
    /// written back to them by LoadLast.
    /// </summary>
    public int Generator_2 = 2;

    public int Generator_3 = 2;

    //имя файла сохранения игры
    public string DataPath;

    //тип сохранения
    public SaveType Type;

    //данные для сохранения магазина (сохраняем тип магазина)
    public string MarketName;

    //данные для сохраннеия квеста в миссии сektor
    public string Quest = string.Empty;

    //данные для сохранения галактической карты
    public GalaxyMapJson GalaxyMap;
}

public class SaveController : MonoBehaviour
{
    public static SaveController Instance = null;

    public Canvas Canvas;

    //последнее загруженное сохранение
    public static SaveBlock _lastSaveLoaded;

    /// <summary>
    /// Slot caches shared as statics; null means the file was absent or could not be read, and
    /// SaveGame replaces the entry for the slot it writes.
    /// </summary>
    private static SaveBlock _w1SaveBlock;

    private static SaveBlock _w2SaveBlock;

    private static SaveBlock _w3SaveBlock;

    [SerializeField]
    private SaveItem _saveItem;

    [SerializeField]
    public GameObject _continueBtn;

    [SerializeField]
    private GameObject _loadBtn;

    //слоты загрузки иры
    [SerializeField]
    private SaveItem _lastSave;

    /// <summary>
    /// Shows slot w2, while _lastSave shows w1 and _beginingOfSector shows w3.
    /// </summary>
    [SerializeField]
    private SaveItem _lastShopVisit;

    [SerializeField]
    private SaveItem _beginingOfSector;

    //отвечает за открытые достижения
    public AchievemntsCollection collection;

    //------------------------------------------

    //папка для сохранения игры
    private String SAVED_GAME_PATH;

    //папка для сохранния звездной карты
    private String SAVED_GAME_MAP_PATH;

    //папка для сохранения профиля
    private String SAVED_GAME_PROFILE_PATH;

    //папка для сохранения достижений
    private String SAVED_GAME_ACHIEVEMENT_PATH;

    //------------------------------------------

    private void Awake()
    {
        // Each path ends in a slash, so file names are appended directly.
        SAVED_GAME_PATH = Application.persistentDataPath + "/SavedGames/";
        SAVED_GAME_MAP_PATH = Application.persistentDataPath + "/SavedGames/StarMaps/";
        SAVED_GAME_PROFILE_PATH = Application.persistentDataPath + "/SavedGames/Profile/";
        SAVED_GAME_ACHIEVEMENT_PATH = Application.persistentDataPath + "/SavedGames/Achievements/";

        CheckSaveFolder(SAVED_GAME_PATH);
        CheckSaveFolder(SAVED_GAME_MAP_PATH);
        CheckSaveFolder(SAVED_GAME_PROFILE_PATH);
        CheckSaveFolder(SAVED_GAME_ACHIEVEMENT_PATH);

        Canvas = GetComponent<Canvas>();
        Instance = this;

        // Hides the canvas; the direct LoadSaves below still runs when ControllerVisibility
        // returns early because the confirmation panel is open.
        ControllerVisibility(false);
        LoadAchievement();
        LoadSaves();

        // Continue and load are shown only when at least one slot loaded.
        if (_continueBtn != null && _loadBtn != null)
        {
            //если есть хотя бы одно сохранение, показываем кнопки продолжения и загрузки
            if (_w1SaveBlock != null || _w2SaveBlock != null || _w3SaveBlock != null)
            {
                _continueBtn.gameObject.SetActive(true);
                _loadBtn.gameObject.SetActive(true);
            }
            else
            {
                _continueBtn.gameObject.SetActive(false);
                _loadBtn.gameObject.SetActive(false);
            }
        }
    }

    // добавляет достижения
    public void OpenAchievement(string name)
    {
        // Created when no collection was loaded or assigned.
        if (collection == null)
        {
            collection = new AchievemntsCollection();
        }
        collection.Add(name);
        // The whole file is rewritten on every call, even when the name was already present.
        SaveAchievements();
    }

    // сохраняет достижения
    public void SaveAchievements()
    {
        string json = JsonUtility.ToJson(collection);
        File.WriteAllText(SAVED_GAME_ACHIEVEMENT_PATH + "Achievements.json", json);
    }

    // загружает достижения
    public void LoadAchievement()
    {
        // Without the file the collection stays as it was, possibly null until OpenAchievement
        // runs.
        if (File.Exists(SAVED_GAME_ACHIEVEMENT_PATH + "Achievements.json"))
        {
            var json = File.ReadAllText(SAVED_GAME_ACHIEVEMENT_PATH + "Achievements.json");
            collection = JsonUtility.FromJson<AchievemntsCollection>(json);
        }
    }

    // загружает превью сохранений
    private void LoadSaves()
    {
        // Reset first so a deleted or unreadable file leaves its slot empty.
        _w1SaveBlock = null;
        _w2SaveBlock = null;
        _w3SaveBlock = null;

        var info = new DirectoryInfo(SAVED_GAME_PATH);
        // GetFiles lists only this folder, so the same-named files in StarMaps and Profile are not
        // picked up.
        var fileInfo = info.GetFiles().ToArray();

        foreach (var file in fileInfo)
        {
            // Any name containing "w1", except .meta files, fills the slot; a read or JSON error
            // leaves it null, and when several files match, the last one listed wins.
            if (file.Name.Contains("w1") && !file.Name.Contains(".meta"))
            {
                try
                {
                    var json = File.ReadAllText(file.FullName);
                    _w1SaveBlock = JsonUtility.FromJson<SaveBlock>(json);
                }
                catch (Exception)
                {
                    _w1SaveBlock = null;
                }
            }

            if (file.Name.Contains("w2") && !file.Name.Contains(".meta"))
            {
                try
                {
                    var json = File.ReadAllText(file.FullName);
                    _w2SaveBlock = JsonUtility.FromJson<SaveBlock>(json);
                }
                catch (Exception)
                {
                    _w2SaveBlock = null;
                }
            }

            if (file.Name.Contains("w3") && !file.Name.Contains(".meta"))
            {
                try
                {
                    var json = File.ReadAllText(file.FullName);
                    _w3SaveBlock = JsonUtility.FromJson<SaveBlock>(json);
                }
                catch (Exception)
                {
                    _w3SaveBlock = null;
                }
            }
        }

        // A slot item is shown and filled only when its block loaded.
        if (_w1SaveBlock != null)
        {
            _lastSave.gameObject.SetActive(true);
            _lastSave.Init(_w1SaveBlock);
        }
        else
        {
            _lastSave.gameObject.SetActive(false);
        }

        if (_w2SaveBlock != null)
        {
            _lastShopVisit.gameObject.SetActive(true);
            _lastShopVisit.Init(_w2SaveBlock);
        }
        else
        {
            _lastShopVisit.gameObject.SetActive(false);
        }

        if (_w3SaveBlock != null)
        {
            _beginingOfSector.gameObject.SetActive(true);
            _beginingOfSector.Init(_w3SaveBlock);
        }
        else
        {
            _beginingOfSector.gameObject.SetActive(false);
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape hides the menu only in the scene at build index 0.
            if (SceneManager.GetActiveScene().buildIndex == 0) ControllerVisibility(false);
        }
    }

    //меняет видимость компонента
    public void ControllerVisibility(bool isVisible)
    {
        // While the confirmation panel is active the call does nothing, not even the slot refresh.
        if (AreYouSurePanel.Instance != null && AreYouSurePanel.Instance.gameObject.activeSelf)
        {
            return;
        }

        if (Canvas == null)
        {
            Canvas = GetComponent<Canvas>();
        }
        Canvas.enabled = isVisible;

        // Slot previews are re-read from disk on every visibility change.
        LoadSaves();
    }

    //Загружает последнюю игру (любой из слотов)
    public void LoadLast()
    {
        RewardsController.Instance.SurrenderedShips.Clear();

        // DeleteAll clears every key, so the resolution index and market are read first and
        // written back; the generator keys come back from the chosen save below.
        string savedMarket = PlayerPrefs.GetString("market");

        int index = 0;
        //index by resolution
        if (PlayerPrefs.HasKey("CurrentResolutionIndex")) index = PlayerPrefs.GetInt("CurrentResolutionIndex");
        PlayerPrefs.DeleteAll();
        //сохраняем индекс разрешения
        PlayerPrefs.SetInt("CurrentResolutionIndex", index);
        PlayerPrefs.SetString("market", savedMarket);

        SaveBlock save = null;

        // Default DateTime is DateTime.MinValue, so an empty slot loses every strict comparison.
        DateTime time1 = new DateTime();
        DateTime time2 = new DateTime();
        DateTime time3 = new DateTime();

        DateTime date1 = new DateTime();
        DateTime date2 = new DateTime();
        DateTime date3 = new DateTime();

        if (_w1SaveBlock != null)
        {
            // ParseExact throws FormatException if a stored string does not match the format
            // SaveGame writes.
            time1 = DateTime.ParseExact(_w1SaveBlock.Time, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            date1 = DateTime.ParseExact(_w1SaveBlock.Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }
        if (_w2SaveBlock != null)
        {
            time2 = DateTime.ParseExact(_w2SaveBlock.Time, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            date2 = DateTime.ParseExact(_w2SaveBlock.Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }
        if (_w3SaveBlock != null)
        {
            time3 = DateTime.ParseExact(_w3SaveBlock.Time, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            date3 = DateTime.ParseExact(_w3SaveBlock.Date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }

        // Dates are compared first and times only break ties on the date; a time carries its
        // slot's date, so a later hour of an older day never wins. On a full tie the fallback is
        // w3; w2 wins a tie with w1.
        time1 = date1 + time1.TimeOfDay;
        time2 = date2 + time2.TimeOfDay;
        time3 = date3 + time3.TimeOfDay;
        // Example: w1 and w2 share the newest date and w3 is older; no date is strictly greatest,
        // so the time branches run and the later of time1 and time2 wins.
        if (date1 > date2 && date1 > date3)
        {
            save = _w1SaveBlock;
            Debug.Log("_w1SaveBlock");
        }
        else if (date2 > date1 && date2 > date3)
        {
            save = _w2SaveBlock;
            Debug.Log("_w2SaveBlock");
        }
        else if (date3 > date1 && date3 > date2)
        {
            save = _w3SaveBlock;
            Debug.Log("_w3SaveBlock");
        }
        else if (_w1SaveBlock != null && time1 > time2 && time1 > time3)
        {
            save = _w1SaveBlock;
            Debug.Log("_w1SaveBlock");
        }
        else if (_w2SaveBlock != null && time2 >= time1 && time2 > time3)
        {
            save = _w2SaveBlock;
            Debug.Log("_w2SaveBlock");
        }
        else if (_w3SaveBlock != null)
        {
            save = _w3SaveBlock;
            Debug.Log("_w3SaveBlock");
        }

        // When every slot is empty, save stays null and nothing happens.
        if (save != null)
        {
            _lastSaveLoaded = save;

            Time.timeScale = 1f;

            GlobalEventsController.StartEvent(GlobalEventType.ExitMainMenu);
            // LoadScene takes effect on the next frame, so the calls below still run first.
            SceneManager.LoadScene("GeneralMap");
            StarMapGenerator.SetSectorNumber(-1);
            // Restores the generator keys wiped by DeleteAll above.
            PlayerPrefs.SetInt("0", save.Generator_0);
            PlayerPrefs.SetInt("1", save.Generator_1);
            PlayerPrefs.SetInt("2", save.Generator_2);
            PlayerPrefs.SetInt("3", save.Generator_3);
        }
    }

    // удаляет сохранения
    public void DeleteSaves()
    {
        // Removes files in StarMaps and the top SavedGames folder only; Profile and achievements
        // stay, and the slot caches keep their blocks until LoadSaves runs.
        var files = Directory.GetFiles(SAVED_GAME_MAP_PATH);
        foreach (var file in files)
        {
            File.Delete(file);
        }
        files = Directory.GetFiles(SAVED_GAME_PATH);
        foreach (var file in files)
        {
            File.Delete(file);
        }
    }

    // сохраняет игру (различная по типу)
    public void SaveGame(SaveType type = SaveType.none, string market = "", bool withQuest = false)
    {
        // While a quest canvas or battle exists, only a call with withQuest saves.
        if (QuestCanvas.Instance != null || BattleController.Instance != null)
        {
            if (!withQuest)
            {
                return;
            }
        }
        // The enum name becomes the file name in all three folders; SaveType.none writes
        // none.json, which LoadSaves never matches to a slot.
        string path = type.ToString();

        SaveBlock block = new SaveBlock();

        //shallow copy profile
        var copy = Profile.SaveGameData.CreateShallowCopy(Profile.SaveGameData);

        // The written profile carries the current sector number from StarMapGenerator.
        copy.CurrentSector = StarMapGenerator.SectorNumber;

        // сериализуем копию профиля
        string json = JsonUtility.ToJson(copy);

        //сохраняем профиль в файл
        block.DataPath = Application.persistentDataPath + "/SavedGames/Profile/" + path + ".json";

        // The path is rebuilt from persistentDataPath into the same Profile folder as
        // SAVED_GAME_PROFILE_PATH; an existing file for this slot is overwritten.
        File.WriteAllText(block.DataPath, json);

        block.MapFileName = Application.persistentDataPath + "/SavedGames/StarMaps/" + path + ".json";
        StarMapLoader.Instance.SaveMap(StarMapPlay.Instance._traveler.CurrentPoint, block.MapFileName, false, StarMapPlay.Instance._maps);

        //сохраняем дату и время на момент сохранения
        block.Date = DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        // Invariant culture keeps Date and Time in the exact formats LoadLast parses.
        block.Time = DateTime.Now.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        // Read from Profile.SaveGameData, not from the copy updated above.
        block.SectorNumber = Profile.SaveGameData.CurrentSector;

        //сохраняем особые умения на дату сохранения
        if (PlayerPrefs.HasKey("0"))
        {
            // Only key "0" is tested; if it exists, missing keys "1" to "3" read as 0, and if not,
            // every field keeps its default of 2.
            block.Generator_0 = PlayerPrefs.GetInt("0");
            block.Generator_1 = PlayerPrefs.GetInt("1");
            block.Generator_2 = PlayerPrefs.GetInt("2");
            block.Generator_3 = PlayerPrefs.GetInt("3");
        }

        //сохраняем данные о галактической карте
        if (GalaxyMapController.Instance.CurrentPoint == null)
        {
            // With no current galaxy point the controller is initialised and position id 1 is
            // stored; both branches store the ship as off the galaxy map.
            GalaxyMapController.Instance.Init();

            block.GalaxyMap = new GalaxyMapJson
            {
                GalaxyMapPositionId = 1,
                ShipOnGalaxyMap = false,
            };
        }
        else
        {
            var currentPoint = GalaxyMapController.Instance.CurrentPoint;
            block.GalaxyMap = new GalaxyMapJson
            {
                GalaxyMapPositionId = currentPoint.Id,
                ShipOnGalaxyMap = false
            };
        }

        //сохраняем тип сохранения
        block.Type = type;
        //сохраняем имя магазина
        if (!String.IsNullOrEmpty(market))
        {
            block.MarketName = market;
        }
        // The quest saved is the Event of the traveller's current point.
        if (withQuest)
        {
            //сохраняем имя квеста
            block.Quest = ShipTravelController.Instance.CurrentPoint.Event;
        }

        //получаем имя файла с сохранением
        string savePath = Application.persistentDataPath + "/SavedGames/" + path + ".json";

        //проверяем, что путь не невалиден
        if (!String.IsNullOrEmpty(savePath))
        {
            var blockJson = JsonUtility.ToJson(block);
            File.WriteAllText(savePath, blockJson);
        }

        // Refreshes the matching cache so LoadLast sees this save without re-reading disk;
        // SaveType.none updates no slot.
        switch (type)
        {
            case SaveType.w1:
                {
                    _w1SaveBlock = block;
                    break;
                }
            case SaveType.w2:
                {
                    _w2SaveBlock = block;
                    break;
                }
            case SaveType.w3:
                {
                    _w3SaveBlock = block;
                    break;
                }
        }
    }

    // проверка, что папка существует
    private void CheckSaveFolder(string path)
    {
        // Creates a missing folder; an existing one is left untouched.
        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
    }
}
