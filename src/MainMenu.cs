/*
 * Runs the main menu scene. Start prepares the intro video, loads the background and moves volumes
 * from old PlayerPrefs keys into Profile.PlayerSettings. With a save present, starting a game
 * first opens a confirmation; confirming, or starting without a save, deletes saves and plays the
 * intro. The video's end or a skip leads to StartNewGame, which wipes PlayerPrefs except the
 * resolution index, deletes the map files and loads GeneralMap. Other buttons load scenes, open
 * the tutorial battle, show achievements, or save settings and quit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using System.IO;
using Random = UnityEngine.Random;

public class MainMenu : MonoBehaviour
{

    [SerializeField] private VideoPlayer _videoPlayer;
    [SerializeField] private GameObject _mainMenu;
    [SerializeField] private GameObject _gameMusic;

    [SerializeField] private Button m_ContinueButtonOff;
    [SerializeField] private Button m_ContinueButtonOn;
    
    [SerializeField] private Button m_reloadSectorOff;
    [SerializeField] private Button m_reloadSectorOn;
    
    [SerializeField] private SpriteRenderer m_Background;
    [SerializeField] private string m_BackgroundName = "BackgroundName";

    private bool _waitCommand;

    public static MainMenu Instance;
    [SerializeField] private GameObject AreYouSure;

    [SerializeField] private GameObject _achievementPanel;
    [SerializeField] private List<GameObject> _itemsToHide;

    private void Start()
    {
        Instance = this;
        GlobalEventsController.StartEvent(GlobalEventType.StartMainMenu);
        // Sets normal time so anything scaled by Time.timeScale runs in the menu even if another
        // scene left it at 0.
        Time.timeScale = 1;
        
        //Change Background
        m_Background.sprite = DataLoader.LoadSprite(m_BackgroundName, AssetBundleType.background);

        // The intro video ending starts a new game, and its start enables mouse skipping through
        // WaitCommand.
        _videoPlayer.loopPointReached += StartNewGame;
        _videoPlayer.started += WaitCommand;
        _videoPlayer.Prepare();
        
        // The player is prepared but hidden; StartGame shows and plays it.
        _videoPlayer.gameObject.SetActive(false);

        if (MusicObjectMixer.Instance != null)
        {
            MusicObjectMixer.Instance.gameObject.SetActive(true);
        }

        //Change Player Settings volume if PlayerPrefs has old data
        if (PlayerPrefs.HasKey("Music_vol"))
            Profile.PlayerSettings.MusicVolume = PlayerPrefs.GetFloat("Music_vol");
        if (PlayerPrefs.HasKey("Sound_vol"))
            Profile.PlayerSettings.SoundVolume = PlayerPrefs.GetFloat("Sound_vol");

        // The old keys are deleted once copied, so they are applied only once.
        PlayerPrefs.DeleteKey("Music_vol");
        PlayerPrefs.DeleteKey("Sound_vol");
        
      
        
    }    
    public void OnApplicationExit()
    {
        // Assigning the settings to themselves has an effect only through the PlayerSettings
        // setter; Update does the same every frame.
        Profile.PlayerSettings = Profile.PlayerSettings;
    }

    public void LoadLevel(string name)
    {
        //Change volume data for credits scroller
        if (name == "Credits")
        {
            CreditsController.MusicVolume = Profile.PlayerSettings.MusicVolume;
            CreditsController.SoundVolume = Profile.PlayerSettings.SoundVolume;
        }

        GlobalEventsController.StartEvent(GlobalEventType.ExitMainMenu);
        SceneManager.LoadScene(name);
    }

    public void ShowAchievements()
    {
        _achievementPanel.gameObject.SetActive(true);
        //hides items when showed
        foreach (var item in _itemsToHide)
        {
            item.gameObject.SetActive(false);
        }

    }

    public void StartGame()
    {
        // With a save present the first call only shows the confirmation below; a call made while
        // it is open runs this block, which also leaves the confirmation active.
        if (!SaveController.Instance._continueBtn.activeInHierarchy || AreYouSure.gameObject.activeInHierarchy)
        {
            SaveController.Instance.DeleteSaves();
            SaveController._lastSaveLoaded = null;
            Profile.SaveGameData = null;
            _videoPlayer.gameObject.SetActive(true);
            _videoPlayer.Prepare();
            _videoPlayer.Play();
            _gameMusic.gameObject.SetActive(false);
            _mainMenu.gameObject.SetActive(false);
            m_Background.gameObject.SetActive(false);
            GetComponent<Canvas>().enabled = false;
        }

        if (SaveController.Instance._continueBtn.activeInHierarchy)
        {
            AreYouSure.gameObject.SetActive(true);
        }
    }

    public void Update()
    {
        Profile.PlayerSettings = Profile.PlayerSettings;

        if (MusicObjectMixer.Instance != null)
        {
            MusicObjectMixer.Instance.gameObject.SetActive(true);
        }

        if (_videoPlayer.isPlaying)
        {
            // && binds tighter than ||, so Escape and Space skip the video at any time, while a
            // mouse click skips it only after WaitCommand has run.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Mouse0) && _waitCommand)
            {
                _videoPlayer.Stop();
                StartNewGame(_videoPlayer);
            }
        }
    }

    private void WaitCommand (VideoPlayer vp)
    {
        _waitCommand = true;
        _videoPlayer.Prepare();
    }

    public void ContinueGame()
    {
    }

    public void StartNewGame(VideoPlayer vp)
    {
        _mainMenu.gameObject.SetActive(true);
        // The resolution index is read before DeleteAll and written back after it, so it is the
        // only earlier preference that survives; it is 0 when none was saved.
        int cur_resol = 0;
        //check saved resolution data
        if (PlayerPrefs.HasKey("CurrentResolutionIndex"))
        {
            cur_resol = PlayerPrefs.GetInt("CurrentResolutionIndex");
        }

        PlayerPrefs.DeleteAll();

        //write resolution data back
        PlayerPrefs.SetInt("CurrentResolutionIndex", cur_resol);

        PlayerPrefs.SetInt("0", 2);
        PlayerPrefs.SetInt("1", 2);
        PlayerPrefs.SetInt("2", 2);
        PlayerPrefs.SetInt("3", 2);
        GlobalEventsController.StartEvent(GlobalEventType.ExitMainMenu);
        
        // File.Delete raises no error when the file is missing, as long as its directory exists.
        File.Delete(StarMapLoader.CurrentStarMapFileName);
        File.Delete(GalaxyMapLoader.CurrentGalaxyMapFileName);

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("last_track_exploration")))
        {
            PlayerPrefs.DeleteKey("last_track_exploration");
        }

        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("last_track_battle")))
        {
            PlayerPrefs.DeleteKey("last_track_battle");
        }

        LoadLevel("GeneralMap");
    }

    public void LoadTutorial()
    {
        PlayerPrefs.SetString("IsTutor", "true");
        // Two events are stored in the save data before it is written: entering battle loads the
        // tutorial canvas resource and leaving battle loads the MainMenu scene.
        GlobalEvent tutorialLoaderStart = new GlobalEvent(GlobalEventType.StartBattle, GlobalEventKey.LoadResource, "Tutorial/TutorialCanvas", 0);
        GlobalEvent tutorialLoaderExit = new GlobalEvent(GlobalEventType.ExitBattle, GlobalEventKey.LoadScene, "MainMenu", 0);

        Profile.SaveGameData.GlobalEventsData.Add(tutorialLoaderStart);
        Profile.SaveGameData.GlobalEventsData.Add(tutorialLoaderExit);
        Profile.SaveGame(false);

        MapBuilder.LoadMap("BattleMap_Sector1_Tutorial");

    }
    
    public void ExitGame()
    {
        if (PlayerPrefs.HasKey("Music_vol"))
            Profile.PlayerSettings.MusicVolume = PlayerPrefs.GetFloat("Music_vol");
        if (PlayerPrefs.HasKey("Sound_vol"))
            Profile.PlayerSettings.SoundVolume = PlayerPrefs.GetFloat("Sound_vol");
       
        // Settings go to PlayerSettings.json inside Application.dataPath, after any old
        // PlayerPrefs volumes are copied in.
        var saveName = Path.Combine(Application.dataPath, "PlayerSettings.json");
        JsonBuilder.SaveData(Profile.PlayerSettings, saveName);

        Application.Quit();
    }

    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    private void OnDestroy()
    {
            // Removes every listener of the reload button and the two video callbacks added in
            // Start.
            m_reloadSectorOn.onClick.RemoveAllListeners();
            _videoPlayer.loopPointReached -= StartNewGame;
            _videoPlayer.started -= WaitCommand;
    }
}
