/*
 * Buys and refunds one upgrade track (generator, engine, health, sensor, shield or weapon) for one
 * ship, where ID 0 is the mothership and ID n is fleet ship n−1. Levels live in the save's
 * Upgrades data; GetCurrentValue and SetCurrentValue map the type and ID onto the right field, and
 * SetCurrentValue also adjusts ship HP for health upgrades. While selected, a coroutine turns left
 * and right clicks into ChangeValue(+1/−1), which checks money and bounds, writes the level,
 * charges or refunds the price and redraws the indicator and tooltips. The child count of
 * m_Indicator is the maximum level.
 */
#pragma warning disable CS1591

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerUpgradeButton : MonoBehaviour, IPointerEnterHandler
{
    /// <summary>
    /// Ship index: 0 is the mothership, 1 and 2 index the fleet arrays at ID − 1.
    /// </summary>
    [SerializeField]
    private int m_ID;

    [SerializeField]
    public PlayerUpgradeType m_UpgradeType;

    [SerializeField]
    private string m_ActiveName = "Active";

    [SerializeField]
    private string m_ApprovalName = "Approval";

    [SerializeField]
    private GameObject m_FrameObject;

    /// <summary>
    /// Price of level L is (L − m_StartPriceAtLevel) × m_PriceStep + m_StartPrice; with the
    /// defaults, level 5 costs (5−4)×20+40 = 60.
    /// </summary>
    [SerializeField]
    private int m_StartPriceAtLevel = 4;

    [SerializeField]
    private int m_StartPrice = 40;

    [SerializeField]
    private int m_PriceStep = 20;

    [SerializeField]
    private Text m_PriceText;

    [SerializeField]
    private Image m_PriceImage;

    [SerializeField]
    private Color m_MaxColor;

    [SerializeField]
    private Color m_BaseColor;

    [SerializeField]
    private Transform m_Indicator;

    /// <summary>
    /// One entry per child of m_Indicator, in hierarchy order; its count is the level cap.
    /// </summary>
    private List<Transform> graphics = new List<Transform>();
    [SerializeField]
    private List<Transform> m_TooltipsGraphics = new List<Transform>();

    private Coroutine waitCoroutine;

    /// <summary>
    /// Level each ship had when data was last initialised, indexed by ship ID 0–2. Refunds cannot
    /// go below it, so only levels bought since then can be sold back.
    /// </summary>
    private int[] startValue = new int[3];

    [SerializeField]
    private Animator m_NoMoneyAnimator;

    /// <summary>
    /// Indexed by PlaySound: 0 upgrade, 1 downgrade, 2 refused, 3 pointer enter.
    /// </summary>
    [SerializeField]
    private List<AudioClip> _clips = new List<AudioClip>();

    /// <summary>
    /// Changing the ship re-reads the baseline levels and redraws through InitData.
    /// </summary>
    public int ID
    {
        get { return m_ID; }
        set
        {
            m_ID = value;
            InitData();
        }
    }

    private void Start()
    {
        startValue[0] = GetCurrentValue(0);
        startValue[1] = GetCurrentValue(1);
        startValue[2] = GetCurrentValue(2);

        InitData();
    }

    /// <summary>
    /// Re-captures the baseline for all three ships, so any levels bought before this call become
    /// non-refundable.
    /// </summary>
    public void InitData()
    {
        startValue[0] = GetCurrentValue(0);
        startValue[1] = GetCurrentValue(1);
        startValue[2] = GetCurrentValue(2);

        graphics = new List<Transform>();

        foreach (Transform graph in m_Indicator)
        {
            graphics.Add(graph);
        }

        UpdateGraphics();
    }

    /// <summary>
    /// Starts the click-polling coroutine only once per selection; OnDeselect stops it and clears
    /// the handle so the next selection can start it again.
    /// </summary>
    public void OnSelect()
    {
        if (waitCoroutine == null)
        {
            waitCoroutine = StartCoroutine(WaitMouseAction());
        }

        m_FrameObject.SetActive(true);
    }

    public void OnDeselect()
    {
        StopAllCoroutines();

        waitCoroutine = null;

        m_FrameObject.SetActive(false);
    }

    private void ChangeValue(int val)
    {
        // For a downgrade GetPrice() × −1 is negative, so this check blocks only upgrades; for
        // example with 50 credits and a 60-credit next level, a left click plays the refusal sound
        // and the no-money animation.
        if (Profile.SaveGameData.PlayerMoney < GetPrice() * val)
        {
            PlaySound(2);
            m_NoMoneyAnimator.SetTrigger("Start");
            return;
        }

        // Keeps the level between the baseline and the indicator count.
        if (GetCurrentValue(ID) + val < startValue[ID] ||
            GetCurrentValue(ID) + val > graphics.Count)
        {
            PlaySound(2);
            return;
        }

        // The level is written before charging because GetPrice reads the new level. Going from 4
        // to 5, GetPrice(false) gives (5−4)×20+40 = 60 and 60 is paid. Going back from 5 to 4,
        // GetPrice(true) gives (4−4+1)×20+40 = 60 and −60 × −1 refunds it.
        SetCurrentValue(GetCurrentValue(ID) + val);
        Profile.SaveGameData.PlayerMoney -= GetPrice(val < 0) * val;

        if (val == 1)
        {
            PlaySound(0);
        }
        else if (val == -1)
        {
            PlaySound(1);
        }

        UpdateGraphics();
    }

    private void PlaySound(int id)
    {
        // Only plays when the object has an AudioSource; settings are reapplied each time so the
        // current sound volume is used.
        AudioSource source = GetComponent<AudioSource>();
        if (source != null)
        {
            source.loop = false;
            source.playOnAwake = false;
            source.volume = Profile.PlayerSettings.SoundVolume;

            source.clip = _clips[id];
            source.Play();
        }
    }

    public void UpdateGraphics()
    {
        InventoryDataController.Action_UpdatePlayerMoney(Profile.SaveGameData.PlayerMoney);

        // At the cap the price shows "MAX" in the max colour instead of a number.
        m_PriceImage.color = GetCurrentValue(ID) == graphics.Count ? m_MaxColor : m_BaseColor;
        m_PriceText.text = GetCurrentValue(ID) == graphics.Count ? "MAX" : "Cr " + GetPrice();

        int hp = 0;

        for (int a = 0; a < graphics.Count; ++a)
        {
            if (ID != 0)
            {
                // Fleet HP gain per level is HPFleetUpgradeStart plus the ship level times
                // HPFleetUpgradeStep; for the mothership hp stays 0.
                hp = GameConstants.HPFleetUpgradeStart + Profile.SaveGameData.PlayerShipsData.Ships[ID - 1].ShipLevel * GameConstants.HPFleetUpgradeStep;
            }

            // Each slot has three states: below the baseline it shows the Active child, between
            // the baseline and the current level the Approval child marks levels bought since the
            // last init, and above it the slot is empty and its tooltip shows that level's price.
            if (a < startValue[ID])
            {
                SetGraphics(graphics[a], true, false);

                // Tooltips are matched in reverse, so the last tooltip belongs to slot 0; the list
                // needs at least as many entries as the indicator has children.
                SetTooltipGraphics(m_TooltipsGraphics[m_TooltipsGraphics.Count - 1 - a], true, 0f, hp, a + 1);
            }
            else if (a < GetCurrentValue(ID))
            {
                SetGraphics(graphics[a], true, true);

                SetTooltipGraphics(m_TooltipsGraphics[m_TooltipsGraphics.Count - 1 - a], true, 0f, hp, a + 1);
            }
            else
            {
                SetGraphics(graphics[a], false, false);

                SetTooltipGraphics(m_TooltipsGraphics[m_TooltipsGraphics.Count - 1 - a], false, GetPrice(a + 1), hp, a + 1);
            }
        }
    }

    /// <summary>
    /// Only the child for the requested state follows isActive; every other child is hidden, so an
    /// approval slot never also shows its Active child.
    /// </summary>
    private void SetGraphics(Transform transf, bool isActive, bool isApproval)
    {
        foreach (Transform graph in transf)
        {
            if (graph.gameObject.name == m_ActiveName && !isApproval)
            {
                graph.gameObject.SetActive(isActive);
            }
            else if (graph.gameObject.name == m_ApprovalName && isApproval)
            {
                graph.gameObject.SetActive(isActive);
            }
            else
            {
                graph.gameObject.SetActive(false);
            }
        }
    }

    private void SetTooltipGraphics(Transform transf, bool isPurchased, float price, float hp, int lvl)
    {
        foreach (Transform graph in transf)
        {
            if (graph.gameObject.name == "BluePanel" || graph.gameObject.name == "StatusPurchased")
            {
                graph.gameObject.SetActive(isPurchased);
            }
            else if (graph.gameObject.name == "Price")
            {
                graph.gameObject.SetActive(!isPurchased);

                if (!isPurchased)
                {
                    graph.gameObject.GetComponent<Text>().text = price + " Cr";
                }
            }
            else if (m_UpgradeType == PlayerUpgradeType.health &&
                     ID != 0 && graph.gameObject.name == "Effects")
            {
                graph.gameObject.GetComponent<Text>().text = "Level " + lvl + ": + " + hp + " HP";
            }
        }
    }

    /// <summary>
    /// Polls the mouse each frame while selected. After a handled click it waits a frame before
    /// checking the next button, so a press of the other button on that same frame is not seen.
    /// </summary>
    private IEnumerator WaitMouseAction()
    {
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                ChangeValue(1);

                yield return null;
            }

            if (Input.GetMouseButtonDown(1))
            {
                ChangeValue(-1);

                yield return null;
            }

            yield return null;
        }
    }

    public void Update()
    {
        // Debug key: logs ship 1's level and, when it is above zero, shows slot 0 as active.
        if (Input.GetKeyDown(KeyCode.H))
        {
            Debug.Log(GetCurrentValue(1));

            for (int a = 0; a < graphics.Count; ++a)
            {
                if (a < GetCurrentValue(1))
                {
                    SetGraphics(graphics[a], true, false);
                    Debug.Log("____");
                    break;
                }
            }
        }
    }

    private int GetCurrentValue(int id)
    {
        switch (m_UpgradeType)
        {
            // Generator and weapon have mothership levels only, so fleet IDs read 0 and
            // SetCurrentValue ignores them.
            case PlayerUpgradeType.generator:
                if (id == 0)
                {
                    return Profile.SaveGameData.Upgrades.GeneratorLevel;
                }
                return 0;
            case PlayerUpgradeType.engine:
                if (id == 0)
                {
                    return Profile.SaveGameData.Upgrades.EngineLevel;
                }
                return Profile.SaveGameData.Upgrades.ShipsEngineLevel[id - 1];
            case PlayerUpgradeType.health:
                if (id == 0)
                {
                    return Profile.SaveGameData.Upgrades.HPLevel;
                }
                return Profile.SaveGameData.Upgrades.ShipsHpLevel[id - 1];
            case PlayerUpgradeType.sensor:
                if (id == 0)
                {
                    return Profile.SaveGameData.Upgrades.SensorLevel;
                }
                return Profile.SaveGameData.Upgrades.ShipsSensorLevel[id - 1];
            case PlayerUpgradeType.shield:
                if (id == 0)
                {
                    return Profile.SaveGameData.Upgrades.ShieldLevel;
                }
                return Profile.SaveGameData.Upgrades.ShipsShieldLevel[id - 1];
            case PlayerUpgradeType.weapon:
                if (id == 0)
                {
                    return Profile.SaveGameData.Upgrades.WeaponLevel;
                }
                return 0;
            default:
                return 0;
        }
    }

    public void SetCurrentValue(int val)
    {
        switch (m_UpgradeType)
        {
            case PlayerUpgradeType.generator:
                if (ID == 0)
                {
                    Profile.SaveGameData.Upgrades.GeneratorLevel = val;
                }
                break;
            case PlayerUpgradeType.engine:
                if (ID == 0)
                {
                    Profile.SaveGameData.Upgrades.EngineLevel = val;
                }
                else
                {
                    Profile.SaveGameData.Upgrades.ShipsEngineLevel[ID - 1] = val;
                }
                break;
            case PlayerUpgradeType.health:
                // HP is moved by one level's worth in the direction of the change; ChangeValue
                // only passes steps of one level.
                int direction = 0;

                if (ID == 0)
                {
                    direction = val > Profile.SaveGameData.Upgrades.HPLevel ? 1 : -1;

                    // Both the ship's stored HP and its active-fleet HP are changed, by
                    // HPUpgradeStep for the mothership.
                    Profile.SaveGameData.PlayerShipsData.MotherShip.HP += GameConstants.HPUpgradeStep * direction;
                    Profile.SaveGameData.PlayerShipsData.ActiveShipsData.MotherShipHP += GameConstants.HPUpgradeStep
                                                                                        * direction;
                    Profile.SaveGameData.Upgrades.HPLevel = val;

                }
                else
                {
                    direction = val > Profile.SaveGameData.Upgrades.ShipsHpLevel[ID - 1] ? 1 : -1;

                    int hp = GameConstants.HPFleetUpgradeStart + Profile.SaveGameData.PlayerShipsData.Ships[ID - 1].ShipLevel * GameConstants.HPFleetUpgradeStep;

                    Profile.SaveGameData.PlayerShipsData.Ships[ID - 1].HP += hp * direction;
                    Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[ID - 1] += hp * direction;
                    Profile.SaveGameData.Upgrades.ShipsHpLevel[ID - 1] = val;
                }

                break;
            case PlayerUpgradeType.sensor:
                if (ID == 0)
                {
                    Profile.SaveGameData.Upgrades.SensorLevel = val;
                }
                else
                {
                    Profile.SaveGameData.Upgrades.ShipsSensorLevel[ID - 1] = val;
                }
                break;
            case PlayerUpgradeType.shield:
                if (ID == 0)
                {
                    Profile.SaveGameData.Upgrades.ShieldLevel = val;
                }
                else
                {
                    Profile.SaveGameData.Upgrades.ShipsShieldLevel[ID - 1] = val;
                }
                break;
            case PlayerUpgradeType.weapon:
                if (ID == 0)
                {
                    Profile.SaveGameData.Upgrades.WeaponLevel = val;
                }
                break;
        }

        // Raised after every write so inventory views re-read ship data.
        InventoryDataController.Action_UpdateShipsData();
    }

    /// <summary>
    /// With next true this is the price of the level above the current one; with next false it is
    /// the price of the current level, which ChangeValue uses after the level has already changed.
    /// Mothership health always costs m_PriceStep.
    /// </summary>
    private int GetPrice(bool next = true)
    {
        if (ID == 0 && m_UpgradeType == PlayerUpgradeType.health)
        {
            return m_PriceStep;
        }

        int diff = GetCurrentValue(ID) - m_StartPriceAtLevel;
        if (next)
        {
            diff += 1;
        }

        return diff * m_PriceStep + m_StartPrice;
    }

    /// <summary>
    /// Price of a given level, used for the tooltip of an unbought slot: slot index a is level a +
    /// 1.
    /// </summary>
    private int GetPrice(int level)
    {
        if (ID == 0 && m_UpgradeType == PlayerUpgradeType.health)
        {
            return m_PriceStep;
        }

        int diff = level - m_StartPriceAtLevel;

        return diff * m_PriceStep + m_StartPrice;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        PlaySound(3);
    }
}
