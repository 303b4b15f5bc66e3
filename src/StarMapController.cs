/*
 * Drives the sector map's UI. Its buttons raise static actions (new game, load, jump, star map,
 * next sector) for other controllers to handle; WinBattle raises the event-ended action. It shows
 * fuel and the SOS panel and opens markets and quests. Static delegates bring market and fuel
 * changes in from elsewhere; Start subscribes this instance's fuel handlers and OnDestroy removes
 * them. Fuel lives in Profile.SaveGameData.
 */
using System;
using SyroLio.Common.JsonModels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StarMapController : MonoBehaviour
{
    public static StarMapController Instance;
    /// <summary>
    /// This holds the market name while the market button is active and is empty otherwise;
    /// StartMarket prefers the PlayerPrefs value when one exists.
    /// </summary>
    private static string currentMarket;

    [SerializeField] private GameObject m_NewGame;
    [SerializeField] private GameObject m_LoadGame;
    [SerializeField] private GameObject m_JumpButton;
    [SerializeField] private GameObject m_JumpOffButton;
    [SerializeField] private GameObject m_StarMapOffButton;
    [SerializeField] private GameObject m_StarMapButton;
    [SerializeField] private GameObject m_NextSectorButton;
    [SerializeField] private GameObject m_SOS_Panel;
    [SerializeField] private GameObject m_MarketPanel;

    [SerializeField] private Text m_FuelText;

    [SerializeField] private Button _menuBtn;

    public static System.Action Action_OnNewGame, Action_OnLoadGame,
                                Action_OnJump, Action_OnStarMap,
                                Action_OnNextSector, Action_OnEventEnded,
                                Action_OnFuelOut;

    /// <summary>
    /// (true, "x") shows the button, stores "x" in currentMarket and PlayerPrefs and opens the
    /// market. (false, anything) hides the button and clears the name. (true, "") shows the button
    /// without opening a market. Instance must be set.
    /// </summary>
    public static Action<bool, string> Action_OnMarket = delegate (bool isActive, string market)
    {
        Instance.SetMarketButton(isActive);

        currentMarket = isActive ? market : string.Empty;

        if (!isActive || string.IsNullOrEmpty(market)) { return; }

        PlayerPrefs.SetString("market", market);
        Instance.StartMarket();
    };

    /// <summary>
    /// The default handler runs before the changeFuel handler added in Start. With fuel 1,
    /// OnChangeFuel(-1) sets it to 0, and changeFuel then reads 0 and shows the SOS panel.
    /// </summary>
    public static Action<int> OnChangeFuel = delegate (int delta)
    {
        Profile.SaveGameData.Fuel += delta;
    };

    private void Awake()
    {
        Instance = this;

        // The lambda can't be removed on its own, so OnDestroy clears all listeners of the button.
        _menuBtn.onClick.AddListener(() => { GameInput.Action_EscapePause(); });
    }

    private void Start()
    {
        InitializeButtonsActions();

        Action_OnFuelOut += FuelOut;

        m_SOS_Panel.SetActive(false);

        // ShipTravelController.Instance and its CurrentPoint must exist when this Start runs.
        if (ShipTravelController.Instance.CurrentPoint.Status == PointStatus.Market)
        {
            m_MarketPanel.SetActive(true);
        }
        else { m_MarketPanel.SetActive(false); }

        OnChangeFuel += changeFuel;
        // Calling with 0 only draws the initial fuel value and panel state.
        changeFuel(0);

        GlobalEventsController.StartEvent(GlobalEventType.StartSectorMap);
    }

    private void OnDestroy()
    {
        _menuBtn.onClick.RemoveAllListeners();

        Action_OnFuelOut -= FuelOut;
        OnChangeFuel -= changeFuel;

        GlobalEventsController.StartEvent(GlobalEventType.ExitSectorMap);
    }

    #region interface

    private void InitializeButtonsActions()
    {
        AddClickActionToButton(m_NewGame, NewGame);
        AddClickActionToButton(m_LoadGame, LoadGame);
        AddClickActionToButton(m_JumpButton, Jump);
        AddClickActionToButton(m_StarMapButton, StarMap);
        AddClickActionToButton(m_NextSectorButton, NextSector);
    }

    private void AddClickActionToButton(GameObject button, UnityAction action)
    {
        var btn = button.GetComponent<Button>();
        btn.onClick.AddListener(action);
    }

    //Кнопка начала новой игры
    public void NewGame()
    {
        if (Action_OnNewGame != null) { Action_OnNewGame(); }
    }

    //Кнопка загрузки игры
    public void LoadGame()
    {
        if (Action_OnLoadGame != null) { Action_OnLoadGame(); }
    }

    public void Jump()
    {
        // The jump actions run first. The story map is then reset and the music changed, and the
        // ship positions are set 0.1 s later.
        if (Action_OnJump != null) { Action_OnJump(); }

        StoryMapController.Instance.Reset();

        MusicObjectMixer.Instance.ChangeMusic(StarMapGenerator.SectorNumber);

        // Invoke finds the method by its name, so renaming DelayedShipsPos breaks this call
        // without a compile error.
        Invoke("DelayedShipsPos", 0.1f);
    }

    //При нажатии кнопки перехода на созвездие
    void DelayedShipsPos() {
        ShipTravelController.Instance.SetShipsClose();
    }

    public void StarMap()
    {
        // FindObjectsOfType returns only active objects, so galaxy points on an inactive map are
        // not reset.
        foreach (var point in FindObjectsOfType<GalaxyPoint>())
        {
            point.ResetView();
        }

        StoryMapController.Instance.Reset();

        if (Action_OnStarMap != null) { Action_OnStarMap(); }
    }

    public void NextSector()
    {
        SaveController._lastSaveLoaded = null;
        // The next galaxy point is the current sector plus one: sector 3 moves the fleet to point
        // 4.
        GalaxyMapController.Instance.SetAsCurrentPoint(Profile.saveGameData.CurrentSector + 1);
        if (Action_OnNextSector != null) { Action_OnNextSector(); }
    }
    #endregion

    public void Update() {

        if (Input.GetKeyDown(KeyCode.RightAlt)) {
            TryAgain();
        }
    }

    public void TryAgain() {

    }

    public void LoadFromSector() {


    }

    #region events
    public void WinBattle()
    {
        if (Action_OnEventEnded != null) { Action_OnEventEnded(); }
    }

    public void FuelOut()
    {
        m_SOS_Panel.SetActive(true);
    }
    #endregion

    #region SetingInterface
    public void SetMarketButton(bool isActive)
    {
        m_MarketPanel.SetActive(isActive);
    }

    public void SetActiveNextSectorButton(bool isActive)
    {
        m_NextSectorButton.SetActive(isActive);
    }

    public void SetActiveJumpButton(bool isActive)
    {
        m_JumpButton.SetActive(isActive);
        m_JumpOffButton.SetActive(!isActive);
    }
    #endregion

    private void changeFuel(int delta)
    {
        int fuel = Profile.SaveGameData.Fuel;

        // At zero or less fuel, FuelOut and this method both turn the SOS panel on.
        if (fuel <= 0 && Action_OnFuelOut != null)
            Action_OnFuelOut();

        if (fuel <= 0)
            m_SOS_Panel.SetActive(true);
        else
            m_SOS_Panel.SetActive(false);

        // Fuel 7 is shown as "FUEL 7".
        m_FuelText.text = "FUEL " + fuel.ToString();
    }

    public void StartSOSEvent()
    {
        TextAsset json = Resources.Load<TextAsset>("GeneralMap/GalaxyMapSectorEvents");
        var events = JsonBuilder.LoadData(new GeneralMapEventsData(), json);
        int currentSector = Profile.SaveGameData.CurrentSector;

        m_SOS_Panel.SetActive(false);
        // The integer Random.Range excludes its upper bound, so three events give an index from 0
        // to 2.
        int eventIndex = UnityEngine.Random.Range(0, events.Sectors[currentSector].NoFuelEvents.Count);
        StartQuest(events.Sectors[currentSector].NoFuelEvents[eventIndex]);
    }

    public void StartMarket()
    {
        // A market saved in PlayerPrefs replaces the in-memory name.
        if (PlayerPrefs.HasKey("market"))
            currentMarket = PlayerPrefs.GetString("market");

        InventoryDataController.LoadMarketScene(currentMarket);
    }

    void StartQuest(string _name)
    {
        var questCanvas = Instantiate(Resources.Load("Quests/QuestCanvas") as GameObject);
        var quest = questCanvas.GetComponent<QuestCanvas>();

        quest.StartQuest(_name, 1);
    }
}
