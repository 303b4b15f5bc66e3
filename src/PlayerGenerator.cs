/*
 * Distributes the player's energy across four generator slots, indexed by GeneratorType cast to
 * int, and runs each slot's overload cycle. Awake derives MaxEnergy from the upgrade level and
 * subscribes SetGeneratorValue to the static Action_SetGeneratorValue, so any caller can request a
 * signed change to a slot. Start restores levels from PlayerPrefs or resets them, then sends a
 * zero change per slot to re-validate and publish it. A slot at 6 or more runs OverloadRoutine,
 * which may pin the slot at 3 for a fixed time. Results go out through Action_GeneratorChanged.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;

public class PlayerGenerator : MonoBehaviour
{
    public static System.Action<GeneratorType, int> Action_SetGeneratorValue = (type, val) => { };
    public static System.Action<GeneratorType, int, int, bool> Action_GeneratorChanged = (type, val,free,over) => { };

    /// <summary>
    /// Upper bound for a single slot, checked in SetGeneratorValue next to the slot's system level.
    /// </summary>
    int maxEnergyInSlot = 8;
    public int MaxEnergy { get { return maxEnergy; } set { maxEnergy = value; } }
    int maxEnergy;
    int freeEnergy;
    /// <summary>
    /// Static, so levels persist across scene loads and instances. The other per-slot arrays belong
    /// to the instance.
    /// </summary>
    public static int[] generator = new int[] { 2, 2, 2, 2 };
    bool[] overloads = new bool[4];
    Coroutine[] overloadCoroutines = new Coroutine[4];
    float[] overloadTimers = new float[4];
    public float[] OverloadsTimers { get { return overloadTimers; } }
    int overheadChance;

    public static PlayerGenerator Instance;
    public bool IsNeedToCollect = true;

    private void Awake()
    {
        Instance = this;
        IsNeedToCollect = true;

        Action_SetGeneratorValue += SetGeneratorValue;

        // The upgrade supplies overheadChance and a base energy value. The constant is added and
        // the sum is divided by 10 with truncation. For example, 30 plus a constant of 55 gives
        // 85, and 85 / 10 = 8.
        PlayerUpgrade.GetGeneratorUpgrade(Profile.SaveGameData.Upgrades.GeneratorLevel, out overheadChance, out maxEnergy);
        MaxEnergy += GameConstants.PlayerBaseGeneratorEnergy;
        MaxEnergy /= 10;//for integer
    }

    void Start()
    {
        if (!TutorialShipData.Instance.IsThisTutorial)
        {
            // IsRestarted is a one-shot flag: it is consumed here and forces all slots back to 2.
            if (PlayerPrefs.HasKey("IsRestarted"))
            {
                PlayerPrefs.DeleteKey("IsRestarted");
                generator[0] = 2;
                generator[1] = 2;
                generator[2] = 2;
                generator[3] = 2;
            }
            else if (PlayerPrefs.HasKey("0") || PlayerPrefs.HasKey("1") || PlayerPrefs.HasKey("2") || PlayerPrefs.HasKey("3"))
            {
                generator[0] = PlayerPrefs.GetInt("0");
                generator[1] = PlayerPrefs.GetInt("1");
                generator[2] = PlayerPrefs.GetInt("2");
                generator[3] = PlayerPrefs.GetInt("3");
            }
        }
        else
        {
            generator[0] = 2;
            generator[1] = 2;
            generator[2] = 2;
            generator[3] = 2;
            MaxEnergy = 8;
            freeEnergy = 0;
        }

        // A zero change re-runs SetGeneratorValue's checks. Slots that pass publish their level
        // and start or stop their overload routine.
        Action_SetGeneratorValue(GeneratorType.shield, 0);
        Action_SetGeneratorValue(GeneratorType.engine, 0);
        Action_SetGeneratorValue(GeneratorType.sensor, 0);
        Action_SetGeneratorValue(GeneratorType.weapon, 0);

        // Restarts overloads whose positive timers were restored through SetGeneratorData; the
        // routine then skips its random roll.
        for (int i = 0; i < overloadTimers.Length; i++)
        {
            if (overloadTimers[i] > 0)
            {
                overloadCoroutines[i] = StartCoroutine(OverloadRoutine((GeneratorType)i, i));
            }
        }
        
        Invoke("RerolWeapon", 0.05f);
    }

    void RerolWeapon()
    {
        // Right-clicks every weapon button in descending m_ID, then left-clicks them in ascending
        // order. Each button's AudioSource is disabled during its simulated click.
        List<Button_Weapon> weaponButtons = FindObjectsOfType<Button_Weapon>().ToList().OrderByDescending(x => x.m_ID).ToList();

        foreach (Button_Weapon wp in weaponButtons)
        {
            wp.RightClick();
        }

        weaponButtons.Reverse();
        for (int i = 0; i < weaponButtons.Count; i++)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            AudioSource source = weaponButtons[i].gameObject.GetComponent<AudioSource>();
            if (source != null)
            {
                source.enabled = false;
            }
            ExecuteEvents.Execute(weaponButtons[i].gameObject, data, ExecuteEvents.pointerClickHandler);
            if (source != null)
            {
                source.enabled = true;
            }
        }
        SpaceshipBridge_Mothership bridge = FindObjectOfType<SpaceshipBridge_Mothership>();
        bridge.Ship.Shield = int.MaxValue;
    }

    void OnDestroy()
    {
        Instance = null;
        Action_SetGeneratorValue -= SetGeneratorValue;
    }

    public int GetGeneratorValue(GeneratorType type)
    {
        return generator[(int)type];
    }

    /// <summary>
    /// Returns the live arrays, not copies, so later changes show through them.
    /// </summary>
    public void LoadGeneratorData(out int[] generatorValues, out bool[] overloadsValues, out float[] overloadTimersValues)
    {
        generatorValues = generator;
        overloadsValues = overloads;
        overloadTimersValues = overloadTimers;
    }

    /// <summary>
    /// The arrays replace the working ones and are indexed by slot, so each needs at least four
    /// entries.
    /// </summary>
    public void SetGeneratorData(int[] generatorValues, bool[] overloadsValues, float[] overloadTimersValues)
    {
        generator = generatorValues;
        overloads = overloadsValues;
        overloadTimers = overloadTimersValues;
    }

    public int GetFreeEnergy()
    {
        int sum = GetGeneratorSum();

        return MaxEnergy - sum;
    }

    /// <summary>
    /// Rejects the change if the new level exceeds 8 or the slot's system level, if the total would
    /// exceed MaxEnergy, or if the level would go negative. An overloaded slot is forced to 3
    /// whatever was requested. Otherwise a level of 6 or more starts the overload routine and a
    /// lower level stops it. For example, with MaxEnergy 8 and levels 2,2,2,2, +1 is rejected,
    /// while -1 on a slot leaves it at 1 with 1 energy free.
    /// </summary>
    void SetGeneratorValue(GeneratorType type, int val)
    {
        int nm = (int)type;
        int sum = GetGeneratorSum();
        int generatorLvl = generator[nm] + val;
        if (generatorLvl > maxEnergyInSlot || generatorLvl > PlayerUpgrade.GetGeneratorSystemLevel(type))
            return;
        else if (sum + val > MaxEnergy || generatorLvl < 0)
        {
            return;
        }
        else if (overloads[nm])
        {
            generatorLvl = 3;
            sum = GetGeneratorSum();
        }
        else if (generatorLvl >= 6)
        {
            if (overloadCoroutines[nm] == null)
            {
                overloadCoroutines[nm] = StartCoroutine(OverloadRoutine(type, nm));
            }
        }
        else
        {
            if (overloadCoroutines[nm] != null)
            {
                StopCoroutine(overloadCoroutines[nm]);
                overloadCoroutines[nm] = null;
            }
        }
        generator[nm] = generatorLvl;
        sum = GetGeneratorSum();
        freeEnergy = MaxEnergy - sum;

        Action_GeneratorChanged(type, generator[nm], freeEnergy, overloads[nm]);
    }

    /// <summary>
    /// Lowers a slot only if it holds at least count. The change is published under
    /// GeneratorType.weapon whichever slot was reduced.
    /// </summary>
    public void ReturnEnergy(GeneratorType type, int count)
    {
        int nm = (int)type;
        if (generator[nm] < count)
            return;
        generator[nm] -= count;
        int sum = GetGeneratorSum();
        freeEnergy = MaxEnergy - sum;
        Action_GeneratorChanged(GeneratorType.weapon, generator[nm], freeEnergy, overloads[nm]);
    }
    int GetGeneratorSum()
    {
        int sum = 0;
        foreach (int genValue in generator)
        {
            sum += genValue;
        }
        return sum;
    }

    public bool IsOverload(GeneratorType type)
    {
        return overloads[(int)type];
    }

    public void Update()
    {
        // While IsNeedToCollect is set, the four levels are written to PlayerPrefs every frame
        // under keys "0" to "3", which Start reads back.
        if (IsNeedToCollect)
        {
            PlayerPrefs.SetInt("0", generator[0]);
            PlayerPrefs.SetInt("1", generator[1]);
            PlayerPrefs.SetInt("2", generator[2]);
            PlayerPrefs.SetInt("3", generator[3]);
        }
    }

    /// <summary>
    /// Goes straight to overload if a timer is already running. Otherwise it rolls every
    /// GeneratorOverheadWaitTime seconds; Random.Range(0, 100) &lt;= overheadChance succeeds on
    /// overheadChance+1 of 100 values, so a chance of 10 hits 11% of the time. Once overloaded, the
    /// zero change pins the slot at 3. The timer then drains by deltaTime per frame, and a second
    /// zero change re-applies the normal rules.
    /// </summary>
    IEnumerator OverloadRoutine(GeneratorType type, int nm)
    {
        while (true)
        {
            if (overloadTimers[nm] > 0)
            {
                break;
            }
            yield return new WaitForSeconds(GameConstants.GeneratorOverheadWaitTime);
            if (Random.Range(0, 100) <= overheadChance)
            {
                break;
            }
            continue;
        }
        overloads[nm] = true;
        Action_SetGeneratorValue(type, 0);
        if (overloadTimers[nm] <= 0)
        {
            overloadTimers[nm] = GameConstants.GeneratorOverheadTime;
        }
        while (overloadTimers[nm] > 0)
        {
            overloadTimers[nm] -= Time.deltaTime;
            yield return null;
        }
        overloads[(int)type] = false;
        Action_SetGeneratorValue(type, 0);
        overloadCoroutines[nm] = null;
    }
}
