/*
 * Shows one player ship's panel in the market: HP and crew bars, class, cost, shield, evasion and
 * speed. m_ID 0 reads the mothership's save data, while 1 or 2 read Ships and ActiveShipsData at
 * index m_ID - 1. The bars refresh on data updates. A fleet ship's speed is recomputed every frame
 * from save data, passive module bonuses and the engine upgrade level, replacing the base speed
 * SetShipData writes. A ships update hides and disables the panel of a fleet ship with zero HP.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 0 - мама, 1-2 - наши корабли
/// </summary>
public class InventoryShipUI : MonoBehaviour
{
    [SerializeField] private int m_ID = 0;

    [SerializeField] private Text m_ClassText;

    [SerializeField] private Text m_HPText;
    [SerializeField] private Slider m_HPSlider;

    [SerializeField] private Text m_CrewText;
    [SerializeField] private Slider m_CrewSlider;

    [SerializeField] private Text m_Cost;
    [SerializeField] private Text m_ShieldText;
    [SerializeField] private Text m_SpeedText;
    [SerializeField] private Text m_EvasionText;


    [SerializeField] private Transform m_ShipTransform;
    public Transform ShipTransform
    {
        get
        {
            return m_ShipTransform;
        }
    }

    void Start()
    {
        updateLifeBar();

        // Subscribed in Start and removed in OnDestroy, so a destroyed panel gets no more updates.
        InventoryDataController.Action_UpdateShipsData += updateLifeBar;
        InventoryDataController.Action_UpdateShipsData += UpdateShipData;
        InventoryDataController.Action_UpdateShips += updatePanel;

        updatePanel(false);

        // A delayed first speed refresh; Update also refreshes the speed every frame.
        Invoke("UpdateShipData", 0.1f);
    }

    void OnDestroy()
    {
        InventoryDataController.Action_UpdateShipsData -= updateLifeBar;
        InventoryDataController.Action_UpdateShipsData -= UpdateShipData;
        InventoryDataController.Action_UpdateShips -= updatePanel;
    }

    private void updateLifeBar()
    {
        int _maxHP = Profile.SaveGameData.PlayerShipsData.MotherShip.HP;
        // Current values come from ActiveShipsData, while maximums come from the ship definitions.
        int _currentHP = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP;

        int _maxCrew = Profile.SaveGameData.PlayerShipsData.MotherShip.Crew;
        int _crewPower = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipCrew;

        if (m_ID != 0)
        {
            _maxHP = Profile.SaveGameData.PlayerShipsData.Ships[m_ID - 1].HP;
            _currentHP = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[m_ID - 1];

            _maxCrew = Profile.SaveGameData.PlayerShipsData.Ships[m_ID - 1].Crew;
            _crewPower = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsCrew[m_ID - 1];
        }

        if (!m_HPText || !m_HPSlider || !m_CrewText || !m_CrewSlider)
            return;

        m_HPText.text = _currentHP.ToString() + "/" + _maxHP.ToString();
        // The fill is current over maximum; 30 of 120 HP sets the slider to 0.25.
        m_HPSlider.value = (float)_currentHP/(float)_maxHP;

        m_CrewText.text = _crewPower.ToString() + "/" + _maxCrew.ToString();
        m_CrewSlider.value = (float)_crewPower/(float)_maxCrew;
    }

    public void SetShipData(ShipData ship, InventoryItem item)
    {
        m_ClassText.text = ship.ShipClass;
        // The cost appears only when a cost text is assigned and an item is given, and it shows
        // the sale price.
        if (m_Cost && item != null)
        {
            m_Cost.text = "Cr " + item.SaleCost.ToString();
        }

        m_ShieldText.text = ship.Shield.ToString();

        // Two decimals; a speed of 2.5 shows "2.50".
        string _speed = string.Format("{0:0.00}", ship.Speed);
        m_SpeedText.text = _speed.ToString();

        m_EvasionText.text = (ship.Evasion + LocalizationManager.Instance.EvasionViewModifier).ToString() + "%";
    }

    public void Update()
    {
        UpdateShipData();
    }

    public void UpdateShipData()
    {
        if (m_ID == 0)
        {
            // The mothership keeps the speed written by SetShipData.
            return;
        }

        float _currentSpeed = Profile.SaveGameData.PlayerShipsData.Ships[m_ID - 1].Speed;

        int _engineLevel = Profile.SaveGameData.Upgrades.ShipsEngineLevel[m_ID - 1];

        float passiveModulesSpeedValue = 0;

        if (Profile.SaveGameData.PlayerShipsData.Ships[m_ID - 1].PassiveModules == null)
            return;

        foreach (ShipModuleData pm in Profile.SaveGameData.PlayerShipsData.Ships[m_ID - 1].PassiveModules)
        {
            int pmPercValue = AcceleratorModuleTable.Instance.GetPercentValue(pm.ModuleName);
            // Each module adds its percent of the base speed, not of the running total; two 10%
            // modules on speed 2 add 0.2 each, giving 2.4.
            passiveModulesSpeedValue += _currentSpeed * ((float)pmPercValue / 100f);
        }

        _currentSpeed += passiveModulesSpeedValue;
        // The engine upgrade scales the boosted speed; with a factor of 0.25, 2.4 becomes "3.00".
        string _speed = string.Format("{0:0.00}", (_currentSpeed + _currentSpeed * PlayerUpgrade.GetFleetSpeedUpgrade(_engineLevel)));

        m_SpeedText.text = _speed.ToString();
    }

    /// <summary>
    /// обновить состояние панели в маркете
    /// </summary>
    private void updatePanel(bool isClose)
    {
        // Scheduled before the close check, so it also runs when the shop closes.
        Invoke("UpdateShipData", 0.5f);

        if (isClose)
            return;

        if (m_ID == 1)
        {
            // A fleet ship with zero HP has its panel hidden and its button disabled; this needs a
            // Button on the same object.
            viewGraphics(Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[0] != 0);
            GetComponent<Button>().interactable = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[0] != 0;

        }
        if (m_ID == 2)
        {
            viewGraphics(Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[1] != 0);
            GetComponent<Button>().interactable = Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[1] != 0;

        }
    }

    /// <summary>
    /// скрыть все объекты внутри этой панели
    /// </summary>
    private void viewGraphics(bool isEnable)
    {
        foreach (Transform g in transform)
        {
            gameObject.SetActive(isEnable);
        }
    }
}
