/*
 * Runs the pause layer: the Escape and battle-pause input events drive SetPauseMenu and
 * SetPauseBattle, and UI buttons call the public methods to resume, save, restart, reload or quit.
 * Escape first closes whichever overlay is open (confirm dialog, save browser, help, settings),
 * and only when none is open does it change the pause state from the global controller's
 * GameState. The static IsPaused flag is shared with other code and is written here on every state
 * change and scene load. Settings and help panels are created from prefabs on first use. A
 * realtime coroutine pulses the pause caption colour.
 */
#pragma warning disable CS1591

using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseUI : MonoBehaviour
{
    /// <summary>
    /// Shared pause flag; every path that shows, hides or leaves the pause menu resets it,
    /// including both scene loads.
    /// </summary>
    public static bool IsPaused;
    public static PauseUI Instance;

    [SerializeField] private GameObject m_loadLast;
    [SerializeField] private GameObject m_PauseMenuPanel;
    [SerializeField] private GameObject m_PauseBattlePanel;

    [SerializeField] private GameObject m_SettingsPrefab;
    private GameObject settingsPanel;

    /// <summary>
    /// Lazily instantiates the settings prefab. Unity's overloaded bool test also treats a
    /// destroyed panel as missing, so a panel destroyed elsewhere is re-created on the next access.
    /// </summary>
    public GameObject SettingsPanel
    {
        get
        {
            if (!settingsPanel)
            {
                settingsPanel = Instantiate(m_SettingsPrefab);
            }
            return settingsPanel;
        }
    }

    [SerializeField] private Button _loadGame;

    [SerializeField] private GameObject m_HelpPrefab;
    private GameObject helpPanel;

    public GameObject HelpPanel
    {
        get
        {
            if (!helpPanel)
            {
                helpPanel = Instantiate(m_HelpPrefab);
            }
            return helpPanel;
        }
    }

    [SerializeField] private Text m_PauseText;
    private Color baseColor = new Color(0.39f, 0.75f, 0.95f);
    private Color lightColor = new Color(0.70f, 0.89f, 1f);

    [SerializeField] private Button _restartBtn;
    [SerializeField] private Button _exit;
    [SerializeField] private Button _mainMenu;
    [SerializeField] private GameObject _areYouSurePanel;

    /// <summary>
    /// Instance is assigned here rather than in Awake, so other code reading PauseUI.Instance
    /// before this Start runs sees the previous value. Both canvases get the main camera and start
    /// hidden, with IsPaused cleared.
    /// </summary>
    private void Start()
    {
        Instance = this;
        m_PauseMenuPanel.GetComponent<Canvas>().worldCamera = Camera.main;
        m_PauseBattlePanel.GetComponent<Canvas>().worldCamera = Camera.main;
        // The battle pause canvas is drawn at sorting order 4 on the shared camera.
        m_PauseBattlePanel.GetComponent<Canvas>().sortingOrder = 4;

        StartCoroutine(AnimationRoutine());

        m_PauseMenuPanel.SetActive(false);
        m_PauseBattlePanel.SetActive(false);
        IsPaused = false;

        _loadGame.onClick.AddListener(() =>
        {
            SaveController.Instance.ControllerVisibility(true);
        });

        m_loadLast.GetComponent<Button>().onClick.AddListener(() =>
        {
            SaveController.Instance.LoadLast();
        });
    }

    /// <summary>
    /// Subscriptions are paired with OnDisable, so a disabled pause UI ignores both pause keys.
    /// </summary>
    public void OnEnable()
    {
        GameInput.Action_EscapePause += SetPauseMenu;
        GameInput.Action_BattlePause += SetPauseBattle;

        if (TutorialShipData.Instance != null && TutorialShipData.Instance.IsThisTutorial)
        {
            _restartBtn.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        GameInput.Action_EscapePause -= SetPauseMenu;
        GameInput.Action_BattlePause -= SetPauseBattle;
    }

    /// <summary>
    /// Returns false while the settings or help panel is open. A panel that was never created
    /// counts as closed.
    /// </summary>
    public bool CheckEnabled()
    {
        if (settingsPanel && settingsPanel.activeSelf)
        {
            return false;
        }
        if (helpPanel && helpPanel.activeSelf)
        {
            return false;
        }

        return true;
    }

    private void SetPauseMenu()
    {
        // Labels are reset to the plain text first and switched to the "& SAVE" wording only
        // outside battle with no quest canvas, so the wording from an earlier call never carries
        // over.
        _exit.GetComponentInChildren<Text>(true).text = "EXIT";
        _mainMenu.GetComponentInChildren<Text>(true).text = "MAIN MENU";

        HideAndShowAreYouSurePanel(false);

        // Outside battle, load and restart are offered; inside battle only "load last" is shown.
        _loadGame.gameObject.SetActive(BattleController.Instance != null ? false : true);
        _restartBtn.gameObject.SetActive(BattleController.Instance != null ? false : true);
        m_loadLast.gameObject.SetActive(BattleController.Instance != null ? true : false);

        if (QuestCanvas.Instance == null && BattleController.Instance == null)
        {
            _exit.GetComponentInChildren<Text>(true).text = "EXIT & SAVE";
            _mainMenu.GetComponentInChildren<Text>(true).text = "MAIN MENU & SAVE";
        }

        // With the main menu or inventory present, only the button setup above runs and the pause
        // state is not touched.
        if (MainMenu.Instance || InventoryManager.Instance)
        {
            return;
        }
        // Escape closes one layer per press, checked in this order: confirm dialog, save browser,
        // help, then settings. Each branch returns, so the pause menu only changes once all of
        // them are closed.
        if (AreYouSurePanel.Instance.gameObject.activeInHierarchy)
        {
            AreYouSurePanel.Instance.Hide();
            return;
        }
        if (SaveController.Instance.Canvas.enabled)
        {
            SaveController.Instance.ControllerVisibility(false);
            return;
        }
        if (helpPanel && helpPanel.activeSelf)
        {
            helpPanel.SetActive(false);
            return;
        }
        if (settingsPanel && settingsPanel.activeSelf)
        {
            // Settings are cancelled before hiding, so closing with Escape discards unsaved
            // changes.
            settingsPanel.GetComponent<SettingsController>().CancelSettings();
            settingsPanel.SetActive(false);
            return;
        }

        // Most states force the menu to a fixed visibility. Only NotBattle toggles it, so repeated
        // presses outside battle open and close the menu.
        switch (CreateSingletonGameObject<GlobalGameController>.Instance.GameState)
        {
            case GameState.Battle:
                m_PauseMenuPanel.SetActive(false);
                IsPaused = false;
                break;
            case GameState.GamePause:
                m_PauseMenuPanel.SetActive(true);
                IsPaused = true;
                break;
            case GameState.BattlePause:
                m_PauseMenuPanel.SetActive(false);
                IsPaused = true;
                break;
            case GameState.BattleAndGamePaused:
                m_PauseMenuPanel.SetActive(true);
                IsPaused = true;
                break;
            case GameState.NotBattle:
                IsPaused = !IsPaused;
                m_PauseMenuPanel.SetActive(IsPaused);
                break;
        }
    }

    /// <summary>
    /// Unlike Escape, the battle pause is also blocked by the crowded-cargo and quest canvases.
    /// States other than Battle and BattlePause leave the panel and flag unchanged.
    /// </summary>
    private void SetPauseBattle()
    {
        if (MainMenu.Instance || InventoryManager.Instance || CrowdedCargoUI.Instance ||
            QuestCanvas.Instance)
        {
            return;
        }

        switch (CreateSingletonGameObject<GlobalGameController>.Instance.GameState)
        {
            case GameState.Battle:
                m_PauseBattlePanel.SetActive(false);
                IsPaused = false;
                break;
            case GameState.BattlePause:
                m_PauseBattlePanel.SetActive(true);
                IsPaused = true;
                break;
        }
    }

    /// <summary>
    /// Resumes by raising the Escape event itself, so every subscriber runs, including
    /// SetPauseMenu, exactly as on a key press.
    /// </summary>
    public void Continue()
    {
        GameInput.Action_EscapePause();
    }

    /// <summary>
    /// Saves and starts loading the main menu before asking the application to quit.
    /// </summary>
    public void ExitGame()
    {
        SaveBattleAndLoadMainMenu();

        Application.Quit();
    }

    /// <summary>
    /// Reapplied every frame so the tutorial never shows "load last", even after SetPauseMenu
    /// re-enables it in battle.
    /// </summary>
    public void Update()
    {
        if (TutorialShipData.Instance != null && TutorialShipData.Instance.IsThisTutorial)
        {
            m_loadLast.gameObject.SetActive(false);
        }
    }

    public void SetRestartGame()
    {
        RewardsController.Instance.SurrenderedShips.Clear();
        PlayerPrefs.SetInt("IsRestarted", 0);
    }

    public void HideAndShowAreYouSurePanel(bool isVisible)
    {
        _areYouSurePanel.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// Wipes the run: map files, stored music keys, all saves and the cached save references are
    /// cleared before returning to GeneralMap. File.Delete does nothing when the file does not
    /// exist.
    /// </summary>
    public void ReloadGame()
    {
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

        SaveController.Instance.DeleteSaves();
        SaveController._lastSaveLoaded = null;
        Profile.SaveGameData = null;

        MusicObjectMixer.Instance.ChangeMusic(0);

        LoadLevel("GeneralMap");
    }

    /// <summary>
    /// Time scale is restored before loading. Invoke runs on scaled time, so ChangeMusic is called
    /// half a second later at normal speed.
    /// </summary>
    public void LoadLevel(string name)
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(name);
        IsPaused = false;
        Invoke("ChangeMusic", 0.5f);
    }

    public void LoadMainMenu()
    {
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
        IsPaused = false;
    }

    public void SaveBattleAndLoadMainMenu()
    {
        //В тутор бое данные на сэйв ставить не нужно
        RewardsController.Instance.SurrenderedShips.Clear();
        if (TutorialShipData.Instance != null && TutorialShipData.Instance.IsThisTutorial)
        {
            LoadMainMenu();
            return;
        }

        // The game save is written first. Profile.SaveGame then receives true only while a battle
        // controller exists.
        SaveController.Instance.SaveGame(SaveType.w1, string.Empty, false);

        if (BattleController.Instance)
        {
            Profile.SaveGame(true);
        }
        else
        {
            Profile.SaveGame(false);
        }

        MusicObjectMixer.Instance.SaveMusic();

        LoadMainMenu();
    }

    public void LoadSettings()
    {
        IsPaused = true;
        SettingsPanel.SetActive(true);
    }

    public void LoadHelp()
    {
        HelpPanel.SetActive(true);
    }

    /// <summary>
    /// Loops forever on a real-time wait, so it keeps animating whatever Time.timeScale is.
    /// Color.Lerp clamps t to 0..1, so as timer climbs to 2 the colour reaches lightColor halfway
    /// and holds there, then fades back while timer falls to 0. The timer step is fixedDeltaTime
    /// per 0.01 s wait: with a step of 0.02, one rise takes 100 iterations, about one second.
    /// </summary>
    private IEnumerator AnimationRoutine()
    {
        Color clr = baseColor;
        m_PauseText.color = clr;

        while (true)
        {
            float timer = 0f;
            while (timer < 2f)
            {
                clr = Color.Lerp(baseColor, lightColor, timer);

                timer += Time.fixedDeltaTime;
                m_PauseText.color = clr;

                yield return new WaitForSecondsRealtime(0.01f);
            }

            while (timer > 0f)
            {
                clr = Color.Lerp(baseColor, lightColor, timer);
                m_PauseText.color = clr;
                timer -= Time.fixedDeltaTime;

                yield return new WaitForSecondsRealtime(0.01f);
            }
        }
    }
}
