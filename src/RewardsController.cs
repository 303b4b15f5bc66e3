using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Список всех возможных наград за корабли со всех световых лет доступных и недоступных.
/// </summary>
[CreateAssetMenu(fileName = "Reward List", menuName = "Reward")]
public class RewardList : ScriptableObject
{
    public List<Reward> RewardsList = new List<Reward>();
}

/// <summary>
/// Описание "набора" награды.
/// </summary>
[Serializable]
public class Reward
{
    /// <summary>
    /// Идентификатор награды
    /// </summary>
    public string Id;

    /// <summary>
    /// Количество получаемых денег
    /// </summary>
    public int MoneyValue;

    /// <summary>
    /// Количество получаемого топлива
    /// </summary>
    public int FuelValue;

    /// <summary>
    /// Количество получаемой репутации
    /// </summary>
    public int ReputationValue;

    /// <summary>
    /// Список названий предметов, получаемых при данной награде
    /// </summary>
    public List<string> ItemsId;

    /// <summary>
    /// Шанс выпадания данной награды.
    /// </summary>
    public int Chance;
}

/// <summary>
/// Контроллер отвечающий за вознаграждения.
/// Фишка контроллера в том, что пока он инициализирован - нужный тебе лист с наградами всегда с тобой.
/// </summary>
public class RewardsController : MonoBehaviour
{
    /// <summary>
    /// Ссылка на синглтон.
    /// </summary>
    public static RewardsController Instance = null;
    public RewardList RewardList;

    private static bool created = false;

    public List<Reward> AfterBattleRewardList = new List<Reward>();

    /// <summary>
    /// The key is used as an index into AfterBattleRewardList, so it must be within that list's
    /// range.
    /// </summary>
    public Dictionary<int, int> SurrenderedShips = new Dictionary<int, int>(); //key -> ShipIDType, value -> count 
    
    private float TotalAfterBattleMoney = 0;
    
    void Awake()
    {
        // Only the first copy is kept across scenes; a later scene's copy is destroyed, so one
        // handler pays each reward.
        if (created)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        created = true;
        
        GlobalEventsController.Action_StartEvent += PayAfterBattleReward;
    }

    void OnDestroy()
    {
        GlobalEventsController.Action_StartEvent -= PayAfterBattleReward;
    }

    private void PayAfterBattleReward(GlobalEventType eventType)
    {
        if (eventType == GlobalEventType.StartSectorMap)
        {
            if (AfterBattleRewardList.Count > 0)
            {
                if (SurrenderedShips.Count > 0)
                {
                    TotalAfterBattleMoney = 0;
                    UI_AfterBattleRewardPanel.Instance.SetVisibility(true);
                    foreach (var reward in SurrenderedShips)
                    {
                        PayByReward(reward);
                    }

                    // The panel is hidden when no money was paid, even if fuel, reputation or
                    // items were.
                    if (TotalAfterBattleMoney == 0)
                    {
                        UI_AfterBattleRewardPanel.Instance.SetVisibility(false);
                    }

                    UI_AfterBattleRewardPanel.Instance.Money.text = TotalAfterBattleMoney.ToString();
                }
            }
        }
    }
    
    private void PayByReward(KeyValuePair<int, int> reward)
    {
        
        // Pays the reward once per surrendered ship: 3 ships at 50 money give 150.
        for (int i = 0; i < reward.Value; i++)
        {
            var itemReward = AfterBattleRewardList[reward.Key];
            Profile.SaveGameData.PlayerMoney += itemReward.MoneyValue;
            TotalAfterBattleMoney += itemReward.MoneyValue;
            // OnChangeFuel adds the fuel to the profile itself.
            StarMapController.OnChangeFuel(itemReward.FuelValue);
            Profile.SaveGameData.PlayerReputation += itemReward.ReputationValue;

            foreach (var itemId in itemReward.ItemsId)
            {
                Profile.SaveGameData.PlayerInventory.Cargo.Add(new PlayerInventoryItem(itemId, 1));
            }
        }
    }

    void Update()
    {
        if (SectorMapBackground.Instance != null)
        {
            // Outside build index 2, the sector background is re-enabled and refreshed every
            // frame.
            if (SceneManager.GetActiveScene().buildIndex != 2)
            {
                SectorMapBackground.Instance.transform.parent.gameObject.SetActive(true);
                SectorMapBackground.Instance.SetBackground();
            }
        }

        if (InventoryManager.Instance != null)
        {
            var hasJumpBeacon = false;
            // The mothership and the escorts are checked once the shop has taken the fleet.
            if (InventoryManager.Instance.MotherShip != null)
            {
                foreach (var ship in InventoryManager.Instance.Ships)
                {
                    
                    if (ship != null && ship.ActiveModules != null && ship.ActiveModules.Length > 0)
                    {
                        foreach (var module in ship.ActiveModules)
                        {
                            if (module.ModuleName == "Module_JumpBeacon")
                            {
                                hasJumpBeacon = true;
                                break;
                            }
                        }
                    }

                    if (ship != null && ship.PassiveModules != null && ship.PassiveModules.Length > 0)
                    {
                        foreach (var module in ship.PassiveModules)
                        {
                            if (module.ModuleName == "Module_JumpBeacon")
                            {
                                hasJumpBeacon = true;
                                break;
                            }
                        }
                    }
                }

                foreach (var ms in InventoryManager.Instance.MotherShip.PassiveModules)
                {
                    if (ms.ModuleName == "Module_JumpBeacon")
                    {
                        hasJumpBeacon = true;
                    }
                }

                foreach (var ms in InventoryManager.Instance.MotherShip.ActiveModules)
                {
                    if (ms.ModuleName == "Module_JumpBeacon")
                    {
                        hasJumpBeacon = true;
                        break;
                    }
                }
            }

            // Stored each frame as 1 or 0 so other code can read whether any ship carries a jump
            // beacon.
            PlayerPrefs.SetInt("jumpBeacon", hasJumpBeacon ? 1 : 0);
        }
    }
}
