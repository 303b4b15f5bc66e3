/*
 * Switches the game between the start menu, the galaxy map, the sector (star) map and the event
 * panel, and wires the map controllers together. On Start it subscribes to StarMapController's
 * static actions and instantiates both map prefabs. It links galaxy selection to the jump button
 * and the jump to the galaxy move. It connects ship travel to events and the next-sector button,
 * then resumes the last game or starts a new one. Each Show method sets both maps and all three
 * panels, so only one view stays visible.
 */
using SyroLio.Common.JsonModels;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMapController : MonoBehaviour
{
    public static MainMapController Instance;

    GalaxyMapJson _galaxyAndStarMapsData;

    GameObject _sectorMap;
    public GameObject SectorMap { get { return _sectorMap; } }
    private GameObject _galaxyMap;

    [SerializeField] private GameObject m_StartMenuPanel;
    [SerializeField] private GameObject m_GalaxyMapPanel;
    [SerializeField] private GameObject m_StarMapPanel;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // These are static delegates, so they are removed again in OnDestroy; otherwise they would
        // keep calling a destroyed instance.
        StarMapController.Action_OnJump += StartStarMap;
        StarMapController.Action_OnStarMap += ShowStarMap;
        StarMapController.Action_OnNextSector += FinishStarMap;
        StarMapController.Action_OnEventEnded += FinishEvent;

        InitializeMap();
        // Time runs at normal speed once the maps are set up, whatever scale was set before.
        Time.timeScale = 1f;
    }

    private void OnDestroy()
    {
        StarMapController.Action_OnJump -= StartStarMap;
        StarMapController.Action_OnStarMap -= ShowStarMap;
        StarMapController.Action_OnNextSector -= FinishStarMap;
        StarMapController.Action_OnEventEnded -= FinishEvent;
        // This removes the MoveToPoint handler added in InitializeMap.
        StarMapController.Action_OnJump -= GalaxyMapController.Instance.MoveToPoint;
    }

    void InitializeMap()
    {
        _galaxyMap = Instantiate(Resources.Load("GeneralMap/GalaxyMap") as GameObject);
        _sectorMap = Instantiate(Resources.Load("GeneralMap/SectorMap") as GameObject);

        // Jump from Galaxy to Star map
        GalaxyMapController.Instance.MakeJumpIsPosible += StarMapController.Instance.SetActiveJumpButton;
        // StartStarMap was subscribed first in Start, so a jump loads and saves the next sector
        // map before MoveToPoint moves and saves the galaxy position.
        StarMapController.Action_OnJump += GalaxyMapController.Instance.MoveToPoint;

        // Start event when ship stopped on sector map
        ShipTravelController.Instance.Action_StartEvent += StartEvent;
        ShipTravelController.Instance.Action_SetFinishButtonActivity += StarMapController.Instance.SetActiveNextSectorButton;

        // This is a plain assignment, so it replaces any handler set earlier instead of adding
        // another.
        ShipTravelController.Instance.Action_FinishCurrentMap = StarMapPlay.Instance.LoadNextMap;

        StartLastGame();
    }

    public void ShowStarMap()
    {
        _sectorMap.SetActive(true);
        _galaxyMap.SetActive(false);

        m_StartMenuPanel.SetActive(false);
        m_GalaxyMapPanel.SetActive(false);
        m_StarMapPanel.SetActive(true);
    }

    public void ShowGalaxyMap()
    {
        _sectorMap.SetActive(false);
        _galaxyMap.SetActive(true);

        StarMapController.Instance.SetActiveJumpButton(false);
        GalaxyMapController.Instance.ClearSelectedPointAndWays();

        m_StartMenuPanel.SetActive(false);
        m_GalaxyMapPanel.SetActive(true);
        m_StarMapPanel.SetActive(false);
    }

    public void ShowEventPanel(string _event)
    {
        var _hasEvents = SectorMapEventsPanel.Instance.StartEvent(_event);

        // When the event panel reports no events, the sector map and star panel are hidden too.
        _sectorMap.SetActive(_hasEvents);
        _galaxyMap.SetActive(false);

        m_StartMenuPanel.SetActive(false);
        m_GalaxyMapPanel.SetActive(false);
        m_StarMapPanel.SetActive(_hasEvents);
    }

    public void ShowStartMenu()
    {
        _sectorMap.SetActive(false);
        _galaxyMap.SetActive(false);

        m_StartMenuPanel.SetActive(true);
        m_GalaxyMapPanel.SetActive(false);
        m_StarMapPanel.SetActive(false);
    }

    public void StartStarMap()
    {
        ShowStarMap();
        StarMapPlay.Instance.LoadNextMap();
        StarMapPlay.Instance.SaveCurrentMap();
    }

    public void FinishStarMap()
    {
        ShowGalaxyMap();
    }

    public void StartEvent()
    {
        ShowEventPanel(ShipTravelController.Instance.CurrentPoint.Event);
    }

    public void FinishEvent()
    {
        ShowStarMap();
        StarMapPlay.Instance.SaveCurrentMap();
    }

    public void StartNewGame()
    {
        ShowStarMap();
        StarMapPlay.Instance.LoadNextMap();

        // InitializeMapPoints sets point 1 and saves it; the galaxy map is saved once more after
        // the order canvas is created.
        GalaxyMapController.Instance.InitializeMapPoints();

        Profile.SaveGame();

        var _orderPanel = Instantiate(Resources.Load("GeneralMap/OrderCanvas") as GameObject);
        var orderCanvas = _orderPanel.GetComponent<Canvas>();
        orderCanvas.worldCamera = Camera.main;

        GalaxyMapLoader.Instance.SaveMap();

        StarMapPlay.Instance.SaveCurrentMap();
    }

    public void StartLastGame()
    {
        // A missing galaxy or star map file starts a new game, even if the other file exists.
        if (GalaxyMapLoader.Instance.StoredMapIsExists() == false || StarMapLoader.Instance.StoredMapIsExists() == false)
        {
            StartNewGame();
        }
        else
        {
            // Prepare maps
            _sectorMap.SetActive(true);
            // Both maps are active while the stored state loads; ShowStarMap then hides the galaxy
            // map.
            _galaxyMap.SetActive(true);

            // The galaxy file is read first, so a loaded save's galaxy position replaces it.
            GalaxyMapLoader.Instance.LoadMap();
            StarMapPlay.Instance.LoadStoredMap();

            // Start map
            ShowStarMap();
        }
    }

    public void OpenCargo()
    {
        // Additive loading keeps the map scene loaded under the shop.
        SceneManager.LoadScene("Shop", LoadSceneMode.Additive);
    }
}
