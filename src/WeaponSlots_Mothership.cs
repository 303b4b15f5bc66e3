/*
 * Tracks which of the mothership's weapon slots are switched on and ties that to generator energy
 * and UI events. Start subscribes four handlers and OnDestroy removes them. Activate switches a
 * slot on only when IsActivateNewWeapon allows it, at two weapon-generator points per active
 * weapon, and EnergyControl switches slots off when the generator value drops. ReadyForTarget and
 * OnAnyClick let the UI pick a weapon and then a clicked target. The Weapon property shows
 * switched-off slots as null, so selection and targeting reach only active weapons.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Связывает оружие и управление из интерфейса
/// </summary>
public class WeaponSlots_Mothership : WeaponSlots_Base
{
    /// <summary>
    /// One flag per slot, indexed like m_weapon and by weapon ID; the constructor creates four, all
    /// off.
    /// </summary>
    public List<bool> ActiveWeapons;   // nm - isActive

    public WeaponSlots_Mothership()
    {
        List<bool> _weaps = new List<bool>();
        _weaps.Add(false);
        _weaps.Add(false);
        _weaps.Add(false);
        _weaps.Add(false);
        ActiveWeapons = _weaps;
    }

    #region Properties

    public override List<Weapon_Base> Weapon
    {
        get
        {
            // Outside play mode the raw list is returned unchanged.
            if (!Application.isPlaying)
            {
                return m_weapon;
            }

            // Inactive slots stay in the list as null, so positions keep matching slot indexes;
            // ActiveWeapons must have at least as many entries as m_weapon.
            List<Weapon_Base> _allActiveWeapons = new List<Weapon_Base>();
            for (int i = 0; i < m_weapon.Count; i++)
            {
                if (ActiveWeapons[i])
                {
                    _allActiveWeapons.Add(m_weapon[i]);
                }
                else
                {
                    _allActiveWeapons.Add(null);
                }

            }

            return _allActiveWeapons;
        }
    }
    #endregion

    private void Start()
    {
        UIController.Action_ActivateWeapon += Activate;
        PlayerGenerator.Action_GeneratorChanged += EnergyControl;
        UIController.Action_SetWeaponSelection += ReadyForTarget;
        GameInput.Action_GameAction += OnAnyClick;
    }


    /// <summary>
    /// Отписка от евентов
    /// </summary>
    private void OnDestroy()
    {
        UIController.Action_ActivateWeapon -= Activate;
        PlayerGenerator.Action_GeneratorChanged -= EnergyControl;
        UIController.Action_SetWeaponSelection -= ReadyForTarget;
        GameInput.Action_GameAction -= OnAnyClick;
    }

    /// <summary>
    /// Кол-во активных оружий
    /// </summary>
    private int GetActiveWeaponCount()
    {
        int fitCount = 0;
        foreach (bool act in ActiveWeapons)
        {
            if (act) fitCount++;
        }

        return fitCount;
    }

    /// <summary>
    /// Можно ли активировать новое оружие
    /// </summary>
    public bool IsActivateNewWeapon()
    {
        if (PlayerGenerator.Instance.IsOverload(GeneratorType.weapon))
            return false;
        // кол-во очков генератора оружия
        int count = PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.weapon);
        // допустимое кол-во оружий
        int allowedWeapons, reloadBoost;
        PlayerUpgrade.GetWeaponUpgrade(Profile.SaveGameData.Upgrades.WeaponLevel, out allowedWeapons, out reloadBoost);
        if (GetActiveWeaponCount() >= allowedWeapons)
            return false;
        // если макс включен
        if (count == 8)
            return true;

        // сколько активных атак
        int actCounts = GetActiveWeaponCount();

        // оставшаяся энергия 
        var spareEnergy = count - (actCounts*2);
        if (spareEnergy >= 2)
            return true;

        // With 0 or fewer spare points, as with generator 4 and 2 active weapons, two free points
        // are needed and both are requested.
        var freeEn = PlayerGenerator.Instance.GetFreeEnergy();
        if (spareEnergy < 2)
        {
            if (freeEn <= 0)
                return false;

            if (spareEnergy == 1)
            {
                PlayerGenerator.Action_SetGeneratorValue(GeneratorType.weapon, 1);
                return true;
            }
        }

        if (freeEn >= 2)
        {
            PlayerGenerator.Action_SetGeneratorValue(GeneratorType.weapon, 2);
            return true;
        }

        return false;
    }


    /// <summary>
    /// Returns every slot, switched-off ones included.
    /// </summary>
    public List<Weapon_Base> GetAllWeapon()
    {
        return m_weapon;
    }
    /// <summary>
    /// The old weapon objects are destroyed before the list is replaced.
    /// </summary>
    public void SetAllWeapons(List<Weapon_Base> allWeapons)
    {
        foreach (Weapon_Base weapon in m_weapon)
        {
            if (weapon)
                Destroy(weapon.gameObject);
        }
        m_weapon = allWeapons;
    }

    /// <summary>
    /// Runs on weapon generator changes and walks the slots in order, counting the active ones.
    /// Once count * 2 exceeds the generator value, each later slot holding a weapon is switched off
    /// through Action_ActivateWeapon, which reaches Activate with returnEnergy false. Example:
    /// value 4 with slots 0, 1 and 2 active switches off slot 2.
    /// </summary>
    private void EnergyControl(GeneratorType type, int val, int free, bool over)
    {
        if (type != GeneratorType.weapon)
            return;

        int count = 0;
        int weaponValue = 0;

        for (int i = 0; i < ActiveWeapons.Count; i++)
        {
            weaponValue = PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.weapon);

            if (ActiveWeapons[i])
            {
                count++;
            }
            if (i < m_weapon.Count && m_weapon[i])
            {

                if (count * 2 > weaponValue)
                {
                    ActiveWeapons[i] = false;
                    UIController.Action_ActivateWeapon(0, m_weapon[i].ID, false, false);
                }
            }
        }
    }
    /// <summary>
    /// Only ship 0 is handled. weapon.ID indexes ActiveWeapons, so IDs must match slot positions.
    /// Switching off clears the target and gives back two points only when the weapon was on and
    /// returnEnergy is set.
    /// </summary>
    private void Activate(int ship, int nm, bool isActive, bool returnEnergy)
    {
        if (ship != 0)
            return;

        foreach (Weapon_MotherShip weapon in m_weapon)
        {
            if (!weapon)
                continue;
            if (nm != weapon.ID)
                continue;

            weapon.CurrentTarget = isActive ? weapon.CurrentTarget : null;

            if (!isActive)
            {
                ActiveWeapons[weapon.ID] = false;
                if (weapon.IsActivated && returnEnergy)
                {
                    PlayerGenerator.Instance.ReturnEnergy(GeneratorType.weapon, 2);
                }
                weapon.IsActivated = false;
                UIController.Action_ActivatMotherShipWeapon(0, weapon.ID, false, false);
                return;
            }

            // Switching on lets IsActivateNewWeapon decide and possibly pull energy; the UI is
            // told the outcome, and an activated weapon restarts its reload from zero.
            weapon.IsActivated = IsActivateNewWeapon();
            ActiveWeapons[weapon.ID] = weapon.IsActivated;
            UIController.Action_ActivatMotherShipWeapon(0, weapon.ID, weapon.IsActivated, false);
            if (weapon.IsActivated)
            {
                weapon.StartReloading();
            }
        }
    }
    /// <summary>
    /// Marks the matching weapon as selected for targeting; inactive slots are null in Weapon, so
    /// they cannot be selected.
    /// </summary>
    private void ReadyForTarget(int ship, int id)
    {
        foreach (Weapon_Base weapon in Weapon)
        {
            if (!weapon)
                continue;
            if (ship == 0 && id == weapon.ID)
            {
                UIController.CurrentSelectedWeapon = weapon;
            }

        }
    }
    /// <summary>
    /// On a Select click, a selected weapon that is still active takes the clicked object's
    /// GameObject_Base as its target. The selection is cleared even when the object has none.
    /// </summary>
    private void OnAnyClick(InputController.InputGameAction action, MapCell_Base cell, GameObject obj, bool isHorizontal)
    {
        if (action != InputController.InputGameAction.Select)
            return;
        if (!obj)
            return;
        foreach (Weapon_Base weapon in Weapon)
        {
            if (UIController.CurrentSelectedWeapon == weapon)
            {
                GameObject_Base go = obj.GetComponent<GameObject_Base>();
                if (go != null && weapon != null)
                {
                    weapon.CurrentTarget = go;
                }
                UIController.CurrentSelectedWeapon = null;
                break;
            }
        }
    }

}
