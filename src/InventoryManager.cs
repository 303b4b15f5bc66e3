/*
 * Runs the inventory and shop screen, where each change is written straight into
 * Profile.SaveGameData. Start subscribes to InventoryDataController's money and ship actions, has
 * InventoryDataCreator build item objects for the market, cargo and ship cells, and fills the
 * money and fuel labels. Buttons buy fuel, HP, crew and market ships and sell escort ships, while
 * Update copies the items in the visible ship cells back into the selected ship's weapon and
 * module arrays every frame. SaveInventoryData then stores names, cargo, market state and a jump
 * beacon flag, saves, and unloads the market scene. Ship index 0 is the mother ship, and index n
 * means ships[n - 1] and m_ShipsUI[n].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// Inventory screen manager
/// </summary>
public class InventoryManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. SellPlayerShip, BuyShip and SaveInventoryData read through it, so it must
    /// point at the live manager.
    /// </summary>
    public static InventoryManager Instance;
    /// <summary>
    /// Backing field for InventoryPlayerData. It stays null until the first get copies the
    /// profile's inventory reference into it.
    /// </summary>
    InventoryPlayerData inventoryPlayerData;
    /// <summary>
    /// Backing field for InventoryData. It is filled once from a Resources JSON asset on first
    /// access.
    /// </summary>
    InventoryItemsData inventoryData;

    [SerializeField]
    Transform _news;

    /// <summary>
    /// Picks the ship that AddHp, AddCrew, CheckWeapons and the module checks act on. A value of 0
    /// means the mother ship and n means ships[n - 1], so it must stay within 0..ships.Count.
    /// </summary>
    [HideInInspector]
    public int CurrentSelectedShipIndex;


    [SerializeField]
    private GameObject m_Item;
    [SerializeField]
    public InventoryCell[] m_CargoInventoryCells;
    [SerializeField]
    public InventoryCell[] m_ShipsInventoryCells;
    /// <summary>
    /// Market cells. They are filled only when a market is open, and otherwise replaced by an empty
    /// list in Start.
    /// </summary>
    [SerializeField]
    private List<InventoryCell> m_MarketInventoryCells;

    /// <summary>
    /// Name pools. BuyShip matches ShipId against a bought ship's ShipName and then picks one of
    /// ShipNames at random.
    /// </summary>
    [SerializeField]
    public List<ShipsNames> _names = new List<ShipsNames>();

    /// <summary>
    /// Name fields indexed like ship indices: 0 for the mother ship and i + 1 for ships[i].
    /// </summary>
    [SerializeField]
    private InputField[] m_ShipNames;

    /// <summary>
    /// Per-ship display slots. Slot 0 shows the mother ship and slot n shows ships[n - 1]; each
    /// ShipTransform holds the built models.
    /// </summary>
    [SerializeField]
    private InventoryShipUI[] m_ShipsUI;

    [SerializeField]
    private InventoryMarketShip m_MarketShipUI;

    [SerializeField]
    private Text m_PlayerMoney;

    [SerializeField]
    private Text m_FuelText;

    /// <summary>
    /// Objects hidden in Start when no market is open.
    /// </summary>
    [SerializeField]
    private GameObject[] m_ShopOnlyObjects;

    /// <summary>
    /// Start clicks this in code when there is no market.
    /// </summary>
    [SerializeField]
    private Button m_UpgradeButton;


    /// <summary>
    /// The confirmation panel raises Action_SellShip with true to sell or false to cancel.
    /// </summary>
    [SerializeField]
    private InventorySellCheckbox m_SellPanel;

    [SerializeField]
    private Animator m_AllShipsAreFull;

    [SerializeField]
    public Animator m_NoMoneyAnimator;

    public UIFader OverlayPanel;

    [SerializeField]
    private AudioSource _audioSource;

    [SerializeField]
    private AudioSource _additionalSource;

    /// <summary>
    /// Clips played by index. In this code, 0 follows a completed sale or purchase, 1 a refused
    /// action, 2 an HP purchase and 3 a fuel purchase.
    /// </summary>
    [SerializeField]
    private List<AudioClip> _tracks = new List<AudioClip>();

    /// <summary>
    /// Escort ships as the shop sees them. A null entry marks an empty or sold slot, and BuyShip
    /// fills the first such slot.
    /// </summary>
    List<ShipData> ships = new List<ShipData>();
    /// <summary>
    /// Every draggable item object the creators made. UpdateShip searches it for weapons, and
    /// BuyShip removes destroyed ship items from it.
    /// </summary>
    List<DraggableInventoryItemObject> items = new List<DraggableInventoryItemObject>();

    ShipData motherShip;
    ShipData marketShip;
    InventoryItem marketShipItem;
    MarketData currentMarket;
    /// <summary>
    /// Index into ships of the sale awaiting confirmation, or -1 when the sale was cancelled.
    /// </summary>
    int currenSellShip = -1;
    #region Properties

    /// <summary>
    /// Raised with true in Start when a market is open, and with false whenever the manager is
    /// disabled.
    /// </summary>
    public static event Action<bool> OnShopShowed;
    /// <summary>
    /// Reads the profile's inventory lazily. A value assigned through the setter replaces it until
    /// it is set to null again.
    /// </summary>
    public InventoryPlayerData InventoryPlayerData
    {
        get
        {
            if (inventoryPlayerData == null)
            {
                inventoryPlayerData = Profile.SaveGameData.PlayerInventory;
            }
            return inventoryPlayerData;
        }
        set
        {
            inventoryPlayerData = value;
        }
    }

    /// <summary>
    /// Loads and parses the item library the first time it is read. Later reads return the cached
    /// object.
    /// </summary>
    public InventoryItemsData InventoryData
    {
        get
        {
            if (inventoryData == null)
            {
                TextAsset data = Resources.Load("Inventory/InventoryItemLibrary") as TextAsset;
                inventoryData = JsonBuilder.LoadData(new InventoryItemsData(), data);
            }
            return inventoryData;
        }
    }

    public ShipData MotherShip
    {
        get { return motherShip; }
        set { motherShip = value; }
    }

    public List<ShipData> Ships
    {
        get { return ships; }
        set { ships = value; }
    }

    public ShipData MarketShip
    {
        get { return marketShip; }
        set { marketShip = value; }
    }

    public InventoryItem MarketShipItem
    {
        get { return marketShipItem; }
        set { marketShipItem = value; }
    }

    public MarketData CurrentMarket
    {
        get { return currentMarket; }
        set { currentMarket = value; }
    }

    #endregion


    /// <summary>
    /// Instance is set before any Start runs, so other objects' Start methods can already reach the
    /// manager.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        CurrentSelectedShipIndex = 0;
        // Sizes the canvas camera from the input controller's calculation so the screen fits the
        // display.
        GetComponent<Canvas>().worldCamera.orthographicSize = InputController.CalculateCameraSize();
        // The overlay starts inactive and fully transparent. It only appears when something fades
        // it in.
        OverlayPanel.Init(0.25f);
        OverlayPanel.gameObject.SetActive(false);
        OverlayPanel.uiElement.alpha = 0f;
    }


    /// <summary>
    /// Fires false even when no shop was shown, so listeners must accept a redundant false.
    /// </summary>
    private void OnDisable()
    {
        if (OnShopShowed != null)
        {
            OnShopShowed(false);
        }
    }

    /// <summary>
    /// The two subscriptions made here are removed in OnDestroy.
    /// </summary>
    void Start()
    {
        InventoryDataController.Action_UpdatePlayerMoney += updatePlayerMoneyText;
        InventoryDataController.Action_UpdateShips += UpdateShips;

        // This local shadows the currentMarket field. Here the market is known only by name from
        // InventoryDataController, while CreateShips below receives the field.
        string currentMarket = InventoryDataController.CurrentMarket;
        if (!string.IsNullOrEmpty(currentMarket))
        {
            // A market name means shop mode: market cells and the market ship panel are filled,
            // listeners are told, and the game is saved with the market name.
            InventoryDataCreator.CreateMarketItems(currentMarket, m_MarketInventoryCells, items, m_MarketShipUI, m_Item);
            if (OnShopShowed != null)
            {
                OnShopShowed(true);
            }            
            SaveController.Instance.SaveGame(SaveType.w2, currentMarket, false);
        }
        else
        {
            // Without a market, the market ship panel is hidden. Destroy(cell) removes only the
            // InventoryCell components, and the list is then emptied so later loops over market
            // cells see nothing.
            m_MarketShipUI.gameObject.SetActive(false);
            foreach (var cell in m_MarketInventoryCells)
            {
                Destroy(cell);
            }

            m_MarketInventoryCells = new List<InventoryCell>();

            foreach (var item in m_ShopOnlyObjects)
            {
                item.SetActive(false);
            }

            // Clicking the upgrade button in code runs its listeners as if the player had pressed
            // it.
            m_UpgradeButton.onClick.Invoke();
        }
        // Cargo cells are filled from the saved cargo list read through the lazy
        // InventoryPlayerData property.
        InventoryDataCreator.CreateItemsCargo(m_CargoInventoryCells, InventoryPlayerData.Cargo, items, m_Item);


        // Passes the MarketData field, which is null unless CurrentMarket was assigned before
        // Start.
        InventoryDataCreator.CreateShips(m_ShipsUI, this.currentMarket);

        InventoryDataCreator.CreateShipItems(m_ShipsInventoryCells, m_ShipNames, items, m_Item);

        updatePlayerMoneyText(Profile.SaveGameData.PlayerMoney);
        m_FuelText.text = "FUEL " + Profile.SaveGameData.Fuel.ToString();

        // Selects the mother ship's panel at start. The CurrentSelectedShipIndex field was already
        // set to 0 in Awake.
        InventoryDataController.Action_ChangeCharacter(0);
        LocalizationController.Init();
    }

    /// <summary>
    /// Refresh upgrade panel
    /// </summary>
    /// <param name="value">Ship index</param>
    public void RefreshUpgrades(int value)
    {
        // Only raises the action with the given index. CurrentSelectedShipIndex is left as it is.
        InventoryDataController.Action_ChangeCharacter(value);
    }

    private void OnDestroy()
    {
        // If the market is still open when the manager is destroyed, the save is repeated with an
        // empty market name.
        string currentMarket = InventoryDataController.CurrentMarket;
        if (!string.IsNullOrEmpty(currentMarket))
        {
            SaveController.Instance.SaveGame(SaveType.w2, string.Empty, false);
        }

        // Unsubscribing stops the static actions from calling into a destroyed manager.
        InventoryDataController.Action_UpdatePlayerMoney -= updatePlayerMoneyText;
        InventoryDataController.Action_UpdateShips -= UpdateShips;
    }

    /// <summary>
    /// Changes the character in ship list
    /// </summary>
    /// <param name="characterIndex">Index of the character.</param>
    public void ChangeCharacter(int characterIndex)
    {
        // Unlike RefreshUpgrades, this stores the index first, so every later purchase and
        // equipment sync targets the chosen ship.
        CurrentSelectedShipIndex = characterIndex;
        InventoryDataController.Action_ChangeCharacter(CurrentSelectedShipIndex);
    }

    /// <summary>
    /// Buyes fuel for an ship
    /// </summary>
    public void AddFuel()
    {
        // Fuel costs a fixed GameConstants.FuelCost. For example, with a cost of 10 and 9 credits,
        // the no-money animation and sound 1 play and nothing changes.
        if (Profile.SaveGameData.PlayerMoney < GameConstants.FuelCost)
        {
            m_NoMoneyAnimator.SetTrigger("Start");
            PlaySound(1);
            return;
        }

        Profile.SaveGameData.PlayerMoney -= GameConstants.FuelCost;
        // After the change, the fuel label is re-read from the profile rather than computed here.
        StarMapController.OnChangeFuel(1);
        m_FuelText.text = "FUEL " + Profile.SaveGameData.Fuel.ToString();
        updatePlayerMoneyText(Profile.SaveGameData.PlayerMoney);
        PlaySound(3);
    }

    /// <summary>
    /// Buyes HP for an ship
    /// </summary>    
    public void AddHp()
    {
        // The money check comes first, so a ship already at full HP is only refused if the player
        // could also afford the repair.
        if (Profile.SaveGameData.PlayerMoney < GameConstants.HPCost)
        {
            m_NoMoneyAnimator.SetTrigger("Start");
            PlaySound(1);
            return;
        }
        

        // These mother-ship values are computed for every selection. The escort branch overwrites
        // them with values from slot CurrentSelectedShipIndex - 1.
        int maxHp = Profile.SaveGameData.PlayerShipsData.MotherShip.HP;
        int currentHp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP;
        int newHp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP + GameConstants.HPAddInMarket;
        
        if (CurrentSelectedShipIndex == 0)
        {
            // A ship at or above max HP is refused with sound 1 and no charge.
            if (currentHp >= maxHp)
            {
                PlaySound(1);
                return;
            }

            PlaySound(2);
            Profile.SaveGameData.PlayerMoney -= GameConstants.HPCost;

            // The full price is charged even when the repair is capped. For example, max 100,
            // current 90 and HPAddInMarket 25 give 115, which is clamped to 100.
            newHp = Mathf.Clamp(newHp, 0, maxHp);
            Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP = newHp;

            InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);
        }
        // This is reached only for an escort, because CurrentSelectedShipIndex does not change
        // between the two checks.
        if (CurrentSelectedShipIndex != 0)
        {
            maxHp = Profile.SaveGameData.PlayerShipsData.Ships[CurrentSelectedShipIndex - 1].HP;
            currentHp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[CurrentSelectedShipIndex - 1];
            newHp = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[CurrentSelectedShipIndex - 1] + GameConstants.HPAddInMarket;


            if (currentHp >= maxHp)
            {
                PlaySound(1);
                return;
            }

            PlaySound(2);
            Profile.SaveGameData.PlayerMoney -= GameConstants.HPCost;
            newHp = Mathf.Clamp(newHp, 0, maxHp);
            Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[CurrentSelectedShipIndex - 1] = newHp;

            InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);
        }

        // Reached only after a purchase, since every refusal returns earlier.
        InventoryDataController.Action_UpdateShipsData();
    }

    /// <summary>
    /// Buyes crew for an ship
    /// </summary>
    public void AddCrew()
    {
        // Works like AddHp but plays no sounds. A refusal for a full crew also gives no animation.
        if (Profile.SaveGameData.PlayerMoney < GameConstants.CrewCost)
        {
            m_NoMoneyAnimator.SetTrigger("Start");
            return;
        }

        int maxCrew = Profile.SaveGameData.PlayerShipsData.MotherShip.Crew;
        int currentCrew = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipCrew;
        int newCrew = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipCrew + GameConstants.CrewAddInMarket;

        if (CurrentSelectedShipIndex == 0)
        {
            if (currentCrew >= maxCrew)
            {
                return;
            }

            Profile.SaveGameData.PlayerMoney -= GameConstants.CrewCost;
            // Here the money action fires before the new crew value is stored. Listeners that read
            // crew at that moment still see the old value.
            InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);

            // Clamped like HP. For example, max 10, current 8 and CrewAddInMarket 5 give 13, which
            // is clamped to 10, and the full CrewCost is charged.
            newCrew = Mathf.Clamp(newCrew, 0, maxCrew);
            Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipCrew = newCrew;
        }

        if (CurrentSelectedShipIndex != 0)
        {
            maxCrew = Profile.SaveGameData.PlayerShipsData.Ships[CurrentSelectedShipIndex - 1].Crew;
            currentCrew = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsCrew[CurrentSelectedShipIndex - 1];
            newCrew = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsCrew[CurrentSelectedShipIndex - 1] + GameConstants.CrewAddInMarket;

            if (currentCrew >= maxCrew)
            {
                return;
            }

            Profile.SaveGameData.PlayerMoney -= GameConstants.CrewCost;
            InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);

            newCrew = Mathf.Clamp(newCrew, 0, maxCrew);
            Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsCrew[CurrentSelectedShipIndex - 1] = newCrew;
        }

        InventoryDataController.Action_UpdateShipsData();
    }

    /// <summary>
    /// Sells the player ship.
    /// </summary>
    /// <param name="nm">Ship index.</param>
    public void SellPlayerShip(int nm)
    {
        // nm indexes ships from 0, while the ship tab index is nm + 1. The tab is raised again
        // only if another tab is selected.
        if (Instance.CurrentSelectedShipIndex != nm + 1)
        {
            InventoryDataController.Action_ChangeCharacter(nm + 1);
        }
        m_SellPanel.gameObject.SetActive(true);
        // The panel's answer comes back later through SellShip, which uses this stored index.
        currenSellShip = nm;

        // The handler is added each time the panel opens. The cancel path below removes it.
        m_SellPanel.Action_SellShip += SellShip;
    }

    /// <summary>
    /// Sells the ship.
    /// </summary>
    /// <param name="isSell">Is to sell.</param>
    private void SellShip(bool isSell)
    {
        // Cancelling clears the pending index and drops the handler without changing anything.
        if (!isSell)
        {
            currenSellShip = -1;
            m_SellPanel.Action_SellShip -= SellShip;
            return;
        }

        // A slot that is already empty is ignored. The ships list must be at least currenSellShip
        // + 1 long, or the indexer throws.
        if (ships[currenSellShip] == null)
        {
            return;
        }

        List<string> weapons = new List<string>();
        foreach (var item in ships[currenSellShip].weapons)
        {
            if (!string.IsNullOrEmpty(item.WeaponName) && item.WeaponName != "none")
            {
                weapons.Add(InventoryDataController.GetInventoryItemByData(item.WeaponName).ItemName);
            }
        }

        // Empty cargo cells are collected in array order. Each one can receive one weapon from the
        // sold ship.
        List<InventoryCell> cargoCell = new List<InventoryCell>();
        foreach (InventoryCell cell in m_CargoInventoryCells)
        {
            if (cell.Items == null || cell.Items.Count == 0)
            {
                cargoCell.Add(cell);
            }
        }

        List<DraggableInventoryItemObject> weaponsFromShip = new List<DraggableInventoryItemObject>();

        foreach (var shipCell in m_ShipsInventoryCells)
        {
            // From each ship cell, only the first item whose GameObject is active in the hierarchy
            // is taken.
            DraggableInventoryItemObject weapon = shipCell.Items.FirstOrDefault(x => x.gameObject.activeInHierarchy);
            if (weapon != null)
            {
                weaponsFromShip.Add(weapon);
            }
        }

        int movedWeapons = 0;

        // The i-th item goes to the i-th empty cargo cell until the cells run out. For example,
        // three ship items and two empty cells move the first two.
        for (int i = 0; i < cargoCell.Count; i++)
        {
            if (weaponsFromShip.Count > i)
            {
                movedWeapons++;
                weaponsFromShip[i].UnlockItem();
                InventoryDataController.MoveItemToCell(weaponsFromShip[i], cargoCell[i], CurrentSelectedShipIndex);
            }
        }

        // Each enabled weapon or module in the scene whose characterIndex is not -1 is unlocked
        // and refunded at GetItemCost(name, true), with a money update after every item.
        foreach (var item in FindObjectsOfType<DraggableInventoryItemObject>())
        {
            if (item.enabled && item.Item != null && (item.Item.Type == ItemType.weapon || item.Item.Type == ItemType.passiveModule || item.Item.Type == ItemType.activeModule) && item.characterIndex != -1)
            {
                item.UnlockItem();
                int itemCost = InventoryDataController.GetItemCost(item.Item.ItemName, true);

                Profile.SaveGameData.PlayerMoney += itemCost;
                InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);
            }
        }

        // The sale price comes from the ship's saved ShipItems entry. That entry is then set to
        // null.
        Profile.SaveGameData.PlayerMoney += Profile.SaveGameData.PlayerShipsData.ShipItems[currenSellShip].SaleCost;

        // The slot's HP and every upgrade level are reset to 0, so a later purchase into this slot
        // starts clean.
        Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[currenSellShip] = 0;
        Profile.SaveGameData.PlayerShipsData.ShipItems[currenSellShip] = null;
        Profile.SaveGameData.Upgrades.ShipsHpLevel[currenSellShip] = 0;
        Profile.SaveGameData.Upgrades.ShipsEngineLevel[currenSellShip] = 0;
        Profile.SaveGameData.Upgrades.ShipsSensorLevel[currenSellShip] = 0;
        Profile.SaveGameData.Upgrades.ShipsShieldLevel[currenSellShip] = 0;

        // Nulling the shop's entry frees the slot for BuyShip's free-slot search. It also makes
        // UpdateShip skip it.
        ships[currenSellShip] = null;

        // The models are rebuilt, the money label is refreshed and the mother ship is selected
        // before the success sound plays.
        InventoryDataController.Action_UpdateShips(false);
        InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);
        InventoryDataController.Action_ChangeCharacter(0);
        PlaySound(0);
    }

    /// <summary>
    /// Plays a track from the track list
    /// </summary>
    /// <param name="id">Track index.</param>
    public void PlaySound(int id)
    {
        // The id must be a valid index into _tracks. Clips whose name contains "ButtonsHighlight"
        // go to the second source so they don't cut off the main one.
        AudioSource source = _audioSource;
        if (_tracks[id].name.Contains("ButtonsHighlight"))
        {
            source = _additionalSource;
        }
        source.clip = _tracks[id];
        source.loop = false;
        source.Play();
        // The volume is set after Play, and it applies to the clip just started.
        source.volume = Profile.PlayerSettings.SoundVolume;
    }

    /// <summary>
    /// Plays the given clip
    /// </summary>
    /// <param name="clip">Clip to play.</param>
    public void PlaySound(AudioClip clip)
    {
        // Same routing as PlaySound(int), but for a clip passed in directly, which does not need
        // to be in _tracks.
        AudioSource source = _audioSource;
        if (clip.name.Contains("ButtonsHighlight"))
        {
            source = _additionalSource;
        }
        source.clip = clip;
        source.loop = false;
        source.Play();
        source.volume = Profile.PlayerSettings.SoundVolume;
    }

    /// <summary>
    /// Removes all models from screen
    /// </summary>
    public void ClearGraphics()
    {
        // Each UI slot keeps only the child model named after its ship. For slots 1 and up, Ships
        // must have an entry at i - 1.
        Debug.Log("clear");
        for (int i = 0; i < m_ShipsUI.Length; i++)
        {            
            // UI slot 0 shows the mother ship; slot i shows fleet ship i - 1.
            ShipData ship = i == 0 ? Profile.SaveGameData.PlayerShipsData.MotherShip : Profile.SaveGameData.PlayerShipsData.Ships[i - 1];
            // Destroy takes effect at the end of the frame, so childCount and the child indices
            // stay valid for the whole loop.
            for (int j = 0; j < m_ShipsUI[i].ShipTransform.childCount; j++)
            {
                Debug.Log(m_ShipsUI[i].ShipTransform.GetChild(j).gameObject.name + "   " + ship.ShipName);
                if (m_ShipsUI[i].ShipTransform.GetChild(j).gameObject.name != ship.ShipName)
                {
                    Destroy(m_ShipsUI[i].ShipTransform.GetChild(j).gameObject);
                }
            }
        }      
    }

    /// <summary>
    /// Buyes the ship from market ship panel
    /// </summary>   
    public void BuyShip()
    {
        // A purchase needs both the offered ShipData and its InventoryItem. After a purchase, both
        // are cleared.
        if (MarketShip == null || MarketShipItem == null)
        {
            return;
        }
        // Counts filled slots from the start until the first null, which gives the index of the
        // first free slot. For example, [ship, null] gives 1 and [null, ship] gives 0.
        int shipNm = 0;
        foreach (var item in Ships)
        {
            if (item == null)
            {                
                break;
            }
            shipNm++;
        }
        // Two escorts is the limit. [ship, ship] gives 2 and is refused with sound 1 and the
        // full-fleet animation.
        if (shipNm >= 2)
        {
            PlaySound(1);
            m_AllShipsAreFull.SetTrigger("Start");
            return;
        }
        // The price is checked after the slot check, so a full fleet is reported even when the
        // player is also short of money.
        if (Profile.SaveGameData.PlayerMoney < marketShipItem.PurchaseCost)
        {
            m_MarketShipUI.AnimateNoMoney();
            PlaySound(1);
            return;
        }

        // The target slot's old models are removed before the new ship is placed there.
        for (int i = 0; i < m_ShipsUI[shipNm + 1].ShipTransform.childCount; i++)
        {
            Destroy(m_ShipsUI[shipNm + 1].ShipTransform.GetChild(i).gameObject);
        }
        Profile.SaveGameData.PlayerMoney -= marketShipItem.PurchaseCost;

        // The shop list and the profile hold the same ShipData object. HP and crew start at the
        // ship's maximum.
        ships[shipNm] = MarketShip;
        Profile.SaveGameData.PlayerShipsData.Ships[shipNm] = MarketShip;
        Profile.SaveGameData.PlayerShipsData.ShipItems[shipNm] = MarketShipItem;
        Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[shipNm] = MarketShip.HP;
        Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsCrew[shipNm] = MarketShip.Crew;
        // The name pool is matched against the ShipName the ship arrived with. Because the object
        // is shared, the random name also lands in the profile entry.
        ShipsNames name = Instance._names.FirstOrDefault(x => x.ShipId == ships[shipNm].ShipName);
        if (name != null)
        {
            // Random.Range with int arguments excludes the upper bound, so each name in the pool
            // can be chosen.
            ships[shipNm].ShipName = name.ShipNames[UnityEngine.Random.Range(0, name.ShipNames.Count)];
        }

        m_ShipsUI[shipNm + 1].SetShipData(Profile.SaveGameData.PlayerShipsData.Ships[shipNm], Profile.SaveGameData.PlayerShipsData.ShipItems[shipNm]);

        // Clearing the offer stops a second purchase and keeps SaveInventoryData from storing this
        // ship as still on sale.
        MarketShip = null;
        MarketShipItem = null;
        m_MarketShipUI.gameObject.SetActive(false);

        // Every ship-cell item is destroyed and removed from items. The implicit bool check skips
        // entries Unity has already destroyed.
        foreach (var cell in m_ShipsInventoryCells)
        {
            foreach (var item in cell.Items)
            {
                if (item)
                {
                    items.Remove(item);
                    Destroy(item.gameObject);
                }
            }
        }

        // The ship cells are repopulated for the new fleet before the ships are rebuilt and the
        // money and upgrade panels are refreshed.
        InventoryDataCreator.CreateShipItems(m_ShipsInventoryCells, m_ShipNames, items, m_Item);
        InventoryDataController.Action_UpdateShips(false);
        InventoryDataController.Action_UpdateShipsData();

        InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);
        // The new ship's tab is selected so its panel is shown.
        InventoryDataController.Action_ChangeCharacter(shipNm + 1);
        PlaySound(0);
                
        RefreshUpgrades(shipNm + 1);
    }

    public void OnEnable()
    {
        // Invoke finds the method by its name string, so renaming RefreshShip would silently stop
        // this call.
        Invoke("RefreshShip", 0.05f);        
    }

    void RefreshShip()
    {
        InventoryDataController.Action_UpdateShips(false);
        
    }

    /// <summary>
    /// Saves the inventory data.
    /// </summary>
    public void SaveInventoryData()
    {
        // Saving mother ship
        motherShip.ShipName = m_ShipNames[0].text;
        // Saving our ships
        for (int i = 0; i < ships.Count; i++)
        {
            // Empty slots are skipped. Name field i + 1 belongs to ships[i].
            if (ships[i] == null)
            {                
                continue;
            }
            ships[i].ShipName = m_ShipNames[i + 1].text;            
        }
        // The three Check calls after SetShip copy the visible ship cells into whichever ship
        // CurrentSelectedShipIndex names at that moment.
        var shipButtons = FindObjectsOfType<ShipButton>();
        foreach (ShipButton shipButton in shipButtons)
        {
            // A sold escort's tab is not interactable and its ship is null.
            if (!shipButton.GetComponent<Button>().interactable) continue;
            shipButton.SetShip();
            CheckActiveModules();
            CheckPassiveModules();
            CheckWeapons();
        }


        InventoryDataController.Action_UpdateShips(false);


        // Creating our player data
        Profile.SaveGameData.PlayerShipsData.MotherShip = motherShip;
        // The profile keeps its own list: the escorts are the same objects, and a sold one stays
        // there with 0 HP (the shop's list holds null for it).
        // The cargo is rebuilt from scratch; only the first item of each non-empty cell is saved,
        // with its count.
        Profile.SaveGameData.PlayerInventory = new InventoryPlayerData();
        // Empty cells are skipped. A stack keeps its item name and Count.
        foreach (InventoryCell cell in m_CargoInventoryCells)
        {
            if (cell.Items.Count > 0)
            {                
                PlayerInventoryItem item = new PlayerInventoryItem(cell.Items[0].Item.ItemName, cell.Items[0].Count);
                Profile.SaveGameData.PlayerInventory.Cargo.Add(item);
            }
        }
        // This uses the MarketData field set through CurrentMarket, not the market name that Start
        // reads.
        if (currentMarket != null)
        {
            // Saving our current market state
            currentMarket.RequiredItems = new List<string>();
            // Items that are still sitting in a market cell are saved back as the market's
            // remaining stock.
            foreach (InventoryCell cell in m_MarketInventoryCells)
            {
                if (cell.Items.Count > 0)
                {       
                    if (cell.Items[0].CurrentCell.type == CellType.market)
                    {
                        currentMarket.RequiredItems.Add(cell.Items[0].Item.ItemName);
                    }                    
                }
            }

            // The stored offer is cleared and set again only when the ship was not bought.
            currentMarket.MarketShips = new List<string>();
            if (MarketShipItem != null)
            {
                currentMarket.MarketShips.Add(MarketShipItem.ItemName);
            }

            // Adding market to player markets list or chanding it, if market already get visited
            if (Profile.SaveGameData.SavedMarkets.Count == 0)
            {
                // The first market saved is added directly.
                Profile.SaveGameData.SavedMarkets.Add(currentMarket);
            }
            else
            {
                // A market already visited is replaced by name.
                int visited = Profile.SaveGameData.SavedMarkets.FindIndex(x => x.MarketName == currentMarket.MarketName);
                // FindIndex returns -1 when no saved market has this name, and in that case the
                // market is appended.
                if (visited >= 0)
                {
                    Profile.SaveGameData.SavedMarkets[visited] = currentMarket;
                }
                else
                {
                    Profile.SaveGameData.SavedMarkets.Add(currentMarket);
                }
            }
        }

        // Remembering whether any ship carries a jump beacon
        bool hasJumpBeacon = false;
        // The mother ship is checked with the escorts, whether or not the fleet list has slots.
        if (Instance.MotherShip != null)
        {
            // A break leaves only the current module loop. The scan then goes on to the next ship,
            // where it can only confirm true.
            foreach (ShipData ship in Instance.Ships)
            {
                if (ship != null && ship.ActiveModules.Length > 0)
                {
                    foreach (ShipModuleData module in ship.ActiveModules)
                    {
                        if (module.ModuleName == "Module_JumpBeacon")
                        {
                            hasJumpBeacon = true;
                            break;
                        }
                    }
                }
                if (ship != null && ship.PassiveModules.Length > 0)
                {
                    foreach (ShipModuleData module in ship.PassiveModules)
                    {
                        if (module.ModuleName == "Module_JumpBeacon")
                        {
                            hasJumpBeacon = true;
                            break;
                        }
                    }
                }
            }
            // This mother-ship loop has no break, but the result is the same because the flag is
            // only ever set to true.
            foreach (ShipModuleData module in Instance.MotherShip.PassiveModules)
            {
                if (module.ModuleName == "Module_JumpBeacon")
                {
                    hasJumpBeacon = true;
                }
            }
            foreach (ShipModuleData module in Instance.MotherShip.ActiveModules)
            {
                if (module.ModuleName == "Module_JumpBeacon")
                {
                    hasJumpBeacon = true;
                    break;
                }
            }
        }
        // The flag is stored in PlayerPrefs as 1 or 0 under the key "jumpBeacon", separately from
        // the profile save.
        PlayerPrefs.SetInt("jumpBeacon", hasJumpBeacon ? 1 : 0);

        // The profile is saved first. When a market is open, the game is then saved again with the
        // market name before the market scene is unloaded and the map event ends.
        Profile.SaveGame();
        if (!string.IsNullOrEmpty(InventoryDataController.CurrentMarket))
        {
            SaveController.Instance.SaveGame(SaveType.w2, InventoryDataController.CurrentMarket, false);
        }
        InventoryDataController.UnloadMarketScene();
        StarMapController.Action_OnEventEnded();
    }

    /// <summary>
    /// Escape saves and leaves the screen once, on the frame the key goes down.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SaveInventoryData();
        }
        // Holding B rebuilds the ship models on every frame while the key is down.
        if (Input.GetKey(KeyCode.B))
        {
            InventoryDataController.Action_UpdateShips(false);
        }
        // Runs every frame, so the selected ship's arrays always match what its cells show.
        CheckWeapons();        
        CheckActiveModules();
        CheckPassiveModules();
    }

    /// <summary>
    /// Weapon ship cells are sorted by Number, and the i-th cell writes weapons[i]. The selected
    /// ship's weapons array must be at least as long as the number of such cells.
    /// </summary>
    void CheckWeapons()
    {
        List<InventoryCell> weaponCells = FindObjectsOfType<InventoryCell>().Where(x => x.ItemType == ItemType.weapon && x.type == CellType.ship).OrderBy(x => x.Number).ToList();

        int i = 0;
        foreach (var weapon in weaponCells)
        {
            // By default, GetComponentInChildren returns only components on active objects, so
            // inactive items in the cell are ignored.
            DraggableInventoryItemObject item = weapon.GetComponentInChildren<DraggableInventoryItemObject>();
            ShipWeapons m_ShipWeapon = new ShipWeapons();
            if (item != null)
            {
                m_ShipWeapon.WeaponName = item.Item.ItemData;
                m_ShipWeapon.IsLocked = item.IsLocked;
            }
            else
            {
                // An empty cell is stored as an empty name and unlocked. UpdateShip writes "none"
                // for empty slots instead, and SellShip treats both as empty.
                m_ShipWeapon.WeaponName = string.Empty;
                m_ShipWeapon.IsLocked = false;
            }
            m_ShipWeapon.SlotId = weapon.Number;

            if (CurrentSelectedShipIndex == 0)
            {
                MotherShip.weapons[i].WeaponName = m_ShipWeapon.WeaponName;
                MotherShip.weapons[i].IsLocked = m_ShipWeapon.IsLocked;
                MotherShip.weapons[i].SlotId = m_ShipWeapon.SlotId;
            }
            else
            {
                ships[CurrentSelectedShipIndex - 1].weapons[i].WeaponName = m_ShipWeapon.WeaponName;
                ships[CurrentSelectedShipIndex - 1].weapons[i].IsLocked = m_ShipWeapon.IsLocked;
                ships[CurrentSelectedShipIndex - 1].weapons[i].SlotId = m_ShipWeapon.SlotId;
            }

            i++;
        }
    }

    void CheckPassiveModules()
    {
        // Unlike CheckWeapons, this list is not sorted, so slot i follows the order
        // FindObjectsOfType returns. SlotId still records each cell's Number.
        List<InventoryCell> passiveCells = FindObjectsOfType<InventoryCell>().Where(x => x.ItemType == ItemType.passiveModule && x.type == CellType.ship).ToList();

        int i=0;
        foreach (var module in passiveCells)
        {
            DraggableInventoryItemObject item = module.GetComponentInChildren<DraggableInventoryItemObject>();
            ShipModuleData m_ModuleData = new ShipModuleData();
            if (item != null)
            {
                m_ModuleData.ModuleName = item.Item.ItemData;
                m_ModuleData.IsLocked = item.IsLocked;
            }
            else
            {
                m_ModuleData.ModuleName = string.Empty;
                m_ModuleData.IsLocked=false;
            }
            m_ModuleData.SlotId = module.Number;

            if (CurrentSelectedShipIndex == 0)
            {
                MotherShip.PassiveModules[i].ModuleName = m_ModuleData.ModuleName;
                MotherShip.PassiveModules[i].IsLocked = m_ModuleData.IsLocked;
                MotherShip.PassiveModules[i].SlotId= m_ModuleData.SlotId;
                // shipIndex records the owning ship: 0 here and CurrentSelectedShipIndex for an
                // escort.
                MotherShip.PassiveModules[i].shipIndex = 0;
            }
            else
            {
                ships[CurrentSelectedShipIndex-1].PassiveModules[i].ModuleName = m_ModuleData.ModuleName;
                ships[CurrentSelectedShipIndex - 1].PassiveModules[i].IsLocked = m_ModuleData.IsLocked;
                ships[CurrentSelectedShipIndex - 1].PassiveModules[i].SlotId = m_ModuleData.SlotId;
                ships[CurrentSelectedShipIndex - 1].PassiveModules[i].shipIndex = CurrentSelectedShipIndex;
            }

            i++;
        }
    }

    void CheckActiveModules()
    {
        // Same scheme as CheckPassiveModules, applied to active-module cells and the ActiveModules
        // array.
        List<InventoryCell> activeCells = FindObjectsOfType<InventoryCell>().Where(x => x.ItemType == ItemType.activeModule && x.type == CellType.ship).ToList();

        int i = 0;
        foreach (var module in activeCells)
        {
            DraggableInventoryItemObject item = module.GetComponentInChildren<DraggableInventoryItemObject>();
            ShipModuleData m_ModuleData = new ShipModuleData();
            if (item != null)
            {
                m_ModuleData.ModuleName = item.Item.ItemData;
                m_ModuleData.IsLocked = item.IsLocked;
            }
            else
            {
                m_ModuleData.ModuleName = string.Empty;
                m_ModuleData.IsLocked = false;
            }
            m_ModuleData.SlotId = module.Number;

            if (CurrentSelectedShipIndex == 0)
            {
                MotherShip.ActiveModules[i].ModuleName = m_ModuleData.ModuleName;
                MotherShip.ActiveModules[i].IsLocked = m_ModuleData.IsLocked;
                MotherShip.ActiveModules[i].SlotId = m_ModuleData.SlotId;
                MotherShip.ActiveModules[i].shipIndex = 0;
            }
            else
            {
                ships[CurrentSelectedShipIndex - 1].ActiveModules[i].ModuleName = m_ModuleData.ModuleName;
                ships[CurrentSelectedShipIndex - 1].ActiveModules[i].IsLocked = m_ModuleData.IsLocked;
                ships[CurrentSelectedShipIndex - 1].ActiveModules[i].SlotId = m_ModuleData.SlotId;
                ships[CurrentSelectedShipIndex - 1].ActiveModules[i].shipIndex = CurrentSelectedShipIndex;
            }

            i++;
        }
    }

    public void UpdateShips(bool isCloseShop)
    {
        // true means the shop is closing, and the rebuild is skipped.
        if (isCloseShop)
            return;
        UpdateShip(motherShip, 0);
        for (int i = 0; i < ships.Count; i++)
        {
            // Escort i is shown in UI slot i + 1.
            UpdateShip(ships[i], i+1);
        }
    }

    void UpdateShip(ShipData ship, int shipNM)
    {
        // Empty or sold slots and ships without weapon arrays are skipped, so their old models
        // stay in place.
        if (ship == null || ship.weapons == null)
        {
            return;
        }
        for (int i = 0; i < ship.weapons.Length; i++)
        {
            // The weapon for this ship and slot is looked up among all item objects. A missing
            // weapon gives "none".
            DraggableInventoryItemObject weapon = InventoryDataController.GetCellItem(items.ToArray(), shipNM, ItemType.weapon, i);
            ship.weapons[i].WeaponName = weapon? weapon.Item.ItemData : "none";
        }

        // The model is rebuilt under this ship's display slot from the updated weapon names.
        MapBuilder.BuildShipForInventory(ship, m_ShipsUI[shipNM].ShipTransform, true);
    }

    /// <summary>
    /// Updates the player money text.
    /// </summary>
    /// <param name="money">Money.</param>
    private void updatePlayerMoneyText(int money)
    {
        // Example: 1500 gives "Cr 1500".
        m_PlayerMoney.text = "Cr "  + money;
    }

    public void MoveItem(DraggableInventoryItemObject itemObject, GameObject target, bool isClick)
    {
        InventoryCell cell = target.GetComponent<InventoryCell>();

        if (cell)
        {
            // Dropping onto a cell moves the item for the selected ship and rebuilds the ship
            // models.
            InventoryDataController.MoveItemToCell(itemObject, cell, CurrentSelectedShipIndex);
            InventoryDataController.Action_UpdateShips(false);
        }
        else
        {
            Debug.Log("!!!");
            // A target without an InventoryCell leaves the item assigned to the cell it already
            // had.
            itemObject.CurrentCell = itemObject.CurrentCell;
        }
    }

    /// <summary>
    /// Returns true when at least one active ship cell of the item's type holds no item owned by
    /// the selected ship. Other ships' items in that cell don't block it.
    /// </summary>
    public bool isPossibleToMoveItemToShip(DraggableInventoryItemObject movedItem)
    {
        foreach (var cell in m_ShipsInventoryCells)
        {            
            if (cell.ItemType != movedItem.Item.Type || !cell.gameObject.activeSelf)
            {                
                continue;
            }
            bool result = true;
            foreach (var item in cell.Items)
            {
                if(item.characterIndex == CurrentSelectedShipIndex)
                {
                    result = false;
                    break;
                }                
            }          
            if (result)
            {
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Non-module items always pass here.
    /// </summary>
    public bool isPossibleToMoveModule(DraggableInventoryItemObject item)
    {
        ItemType itemType = item.Item.Type;

        if(itemType != ItemType.activeModule && itemType != ItemType.passiveModule)
        {
            return true;
        }
        

        // The mother ship accepts any module. An escort refuses modules marked for the mother ship
        // only.
        if (CurrentSelectedShipIndex == 0)
        {
            return true;
        }
        if (item.Item.isMatherShipOnly)
        {
            return false;
        }

        int activeSlotsQuantity = 0;
        int passiveSlotsQuantity = 0;

        // Counts active ship cells with no active item, once for active-module cells and once for
        // passive-module cells. A module is refused when no free cell of its own type exists.
        foreach (var m_ShipsInventoryCell in m_ShipsInventoryCells)
        {
            if (CheckCellActiveItems(m_ShipsInventoryCell))
            {
                continue;
            }
            if (!m_ShipsInventoryCell.gameObject.activeSelf)
            {
                continue;
            }
            if (m_ShipsInventoryCell.ItemType == ItemType.activeModule)
            {
                activeSlotsQuantity++;
            }

            if (m_ShipsInventoryCell.ItemType == ItemType.passiveModule)
            {
                passiveSlotsQuantity++;
            }


        }

        if (itemType == ItemType.activeModule && activeSlotsQuantity == 0)
        {
            return false;
        }
        if (itemType == ItemType.passiveModule && passiveSlotsQuantity == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns true as soon as any item in the cell has its own GameObject active. An empty cell
    /// returns false.
    /// </summary>
    bool CheckCellActiveItems(InventoryCell cell)
    {
        foreach (var item in cell.Items)
        {
            if (item.gameObject.activeSelf)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Serializable, so the _names list can be edited in the Unity inspector.
    /// </summary>
    [Serializable]
    public class ShipsNames
    {        
        /// <summary>
        /// Matched against a ship's ShipName at purchase time, before the random name replaces it.
        /// </summary>
        public string ShipId;
        public List<string> ShipNames = new List<string>();
    }
}
