/*
 * Holds game data that is loaded lazily from JSON files in Application.dataPath: player settings,
 * the save game and the launcher settings. A missing or unreadable settings file is replaced by
 * defaults. The quest and event helpers edit SaveGameData in memory, and only SaveGame and
 * AddSuspendedQuest write it back. A loader log is kept as a trimmed string and written out beside
 * the save.
 */
using System.IO;
using System.Linq;
using UnityEngine;

public class Profile : MonoBehaviour
{
    private static PlayerProfile playerSettings=null;
    public static PlayerProfile PlayerSettings
    {
        get
        {
            if (playerSettings == null)
            {
                var playerPath = Path.Combine(Application.dataPath, "PlayerSettings.json");
                // When loading yields null, the defaults are written at once so the file exists
                // next time.
                playerSettings = JsonBuilder.LoadData<PlayerProfile>(playerSettings, playerPath);
                if (playerSettings == null)
                {
                    playerSettings = new PlayerProfile();
                    JsonBuilder.SaveData<PlayerProfile>(playerSettings, playerPath);
                }
            }
            return playerSettings;
        }
        set
        {
            playerSettings = value;
        }
    }

    public static void SavePlayer()
    {
        var playerPath = Path.Combine(Application.dataPath, "PlayerSettings.json");
            JsonBuilder.SaveData<PlayerProfile>(playerSettings, playerPath);
    }

    public static SaveGameData saveGameData = null;
    private static SaveGameData saveGameDataSector = null;
    public static SaveGameData SaveGameData
    {
        get
        {
            if (saveGameData == null)
            {
                var gamePath = Path.Combine(Application.dataPath, "SaveGame.json");
                saveGameData = JsonBuilder.LoadData<SaveGameData>(saveGameData, gamePath);
                if (saveGameData == null)
                {
                    // A fresh save is built in memory only and is not written until SaveGame runs.
                    saveGameData = new SaveGameData(gamePath);
                }
            }
            else
            {
                // After the first load, every read of this property checks the cargo limit,
                // including reads made by the quest helpers below. Too much cargo opens the
                // crowded-cargo window.
                if(saveGameData.PlayerInventory.Cargo.Count > GameConstants.MaxPlayerCargo)
                {
                    CreateSingletonGameObject<CrowdedCargo>.Instance.OpenCargo();
                }
            }
            return saveGameData;
        }
        set
        {
            saveGameData = value;
            // Setting null also deletes the save file from disk.
            if (value == null)
            {
                var gamePath = Path.Combine(Application.dataPath, "SaveGame.json");
                File.Delete(gamePath);
            }
            if (value != null)
            {
                if (saveGameData.PlayerInventory.Cargo.Count > GameConstants.MaxPlayerCargo)
                {
                    CreateSingletonGameObject<CrowdedCargo>.Instance.OpenCargo();
                }
            }
        }
    }
    
    /// <summary>
    /// Kept only in memory; nothing here loads or saves it.
    /// </summary>
    public static SaveGameData SaveGameDataSector
    {
        get { return saveGameDataSector; }
        set { saveGameDataSector = value; }
    }

    private static GameLouncherData gameLouncherData = null;
    public static GameLouncherData GameLouncherData
    {
        get
        {
            if (gameLouncherData == null)
            {
                var settingsPath = Path.Combine(Application.dataPath, "StarSoulsSettings.json");
                LoadGameLouncherData(settingsPath);
            }
            return gameLouncherData;
        }
        set { gameLouncherData = value; }
    }

    private static void LoadGameLouncherData(string filePath)
    {
        gameLouncherData = JsonBuilder.LoadData<GameLouncherData>(gameLouncherData, filePath);
        if (gameLouncherData == null)
        {
            gameLouncherData = new GameLouncherData();
            JsonBuilder.SaveData<GameLouncherData>(gameLouncherData, filePath);
        }
    }

    private static string dataLoaderLog = null;
    public static string DataLoaderLog
    {
        get
        { return dataLoaderLog; }
        set
        {
            dataLoaderLog = value;
            // Past 10000 characters the oldest 1000 are dropped, so a 10500-character log becomes
            // 9500.
            if (dataLoaderLog.Length > 10000)
            {
                dataLoaderLog = dataLoaderLog.Remove(0, 1000);
            }
        }

    }

    public static void SaveGame(bool isBattle = false)
    {
        // During a battle nothing is written, neither the save nor the log.
        if (isBattle)
        {
            return;
        }
        else
        {
            var gamePath = Path.Combine(Application.dataPath, "SaveGame.json");
            // Writes the backing field directly, so the property's load and cargo check do not
            // run.
            JsonBuilder.SaveData<SaveGameData>(saveGameData, gamePath);
        }

        var logPath = Path.Combine(Application.dataPath, "dataloaderlog.txt");
        File.WriteAllText(logPath, DataLoaderLog);
    }

    public static void LoadGame()
    {
        if (SaveGameData.SavedBattleData == null ||
            string.IsNullOrEmpty(SaveGameData.SavedBattleData.MapData.MapName))
        {
            return;
        }
    }

    public static int GetSuspendedQuestId(string _name)
    {
        foreach (var item in SaveGameData.SuspendedQuestsData)
        {
            if (_name == item.Name)
            {
                return item.NodeID;
            }
        }
        // Returns NodeID 1 when no suspended quest has the name.
        return 1;
    }

    public static void RemoveSuspendedQuest(string _name)
    {
        for (int i = 0; i < SaveGameData.SuspendedQuestsData.Count; i++)
        {
            if (SaveGameData.SuspendedQuestsData[i].Name == _name)
            {
                SaveGameData.SuspendedQuestsData.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// An existing entry with this name keeps its node id and is not updated. A new entry is saved
    /// to disk at once.
    /// </summary>
    public static void AddSuspendedQuest(string _name, int id)
    {
        var quest = SaveGameData.SuspendedQuestsData.FirstOrDefault(x => x.Name == _name);
        if (quest == null)
        {
            var newQuest = new SuspendedQuest();
            newQuest.Name = _name;
            newQuest.NodeID = id;
            SaveGameData.SuspendedQuestsData.Add(newQuest);
            SaveGame();
        }
    }

    public static void AddGlobalEvent(string _data, string _name)
    {
        var _event = new GlobalEvent(GlobalEventsBuilder.GetEventType(_data), GlobalEventKey.ContinueQuest, _name, 0);
        // Events are deduplicated by Command and are not saved here.
        var task = SaveGameData.GlobalEventsData.FirstOrDefault(x => x.Command == _event.Command);
        if (task == null)
        {
            SaveGameData.GlobalEventsData.Add(_event);
        }
    }
}
