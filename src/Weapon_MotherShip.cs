/*
 * Mothership weapon whose readiness depends on being switched on and on a finished reload. Setting
 * IsActivated starts ReloadRoutine or stops it and resets the UI reload bar. IsReady is true only
 * while the weapon is active and no reload is running, and Shoot registers each shot with the AI
 * commander.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс атак флагмана в бою
/// </summary>
public class Weapon_MotherShip : Weapon_Base
{
    private bool isActivated;

    #region Properties

    public bool IsActivated
    {
        get
        {
            return isActivated;
        }

        set
        {
            isActivated = value;
            if (value)
            {
                reloadCoroutine = StartCoroutine("ReloadRoutine");
            }
            else
            {
                StopCoroutine("ReloadRoutine");
                UIController.Action_ReloadWeapon(0, ID, 0);
            }
        }
    }

    #endregion

    private void Start()
    {
        BuildGraphicsAndSounds(WeaponData);
    }

    public override bool IsReady()
    {
        if (!IsActivated)
        {
            return false;
        }

        // reloadCoroutine is cleared at the end of ReloadRoutine, and that is what makes the
        // weapon ready.
        if (reloadCoroutine == null)
        {
            return true;
        }
        return false;
    }

    public void StartReloading()
    {
        ReloadTimer = 0;
        StopCoroutine("ReloadRoutine");
        reloadCoroutine = StartCoroutine(ReloadRoutine());
    }

    public override void Shoot(GameObject_Base target, bool isHit)
    {
        // Unless the weapon may hit any target, it needs a target and refuses one that carries a
        // PlayerController_Base.
        if (!WeaponData.IsAnyTarget)
        {
            if (!target)
                return;
            if (target.GetComponent<PlayerController_Base>())
                return;
        }

        base.Shoot(target, isHit);
        // The attack is registered with the summed HP, shield and crew damage and the current
        // time.
        var attack = new AI_PlayerAttackData(0, this, (WeaponData.HpDamage + WeaponData.ShieldDamage + WeaponData.CrewDamage), target, Time.time);
        CreateSingletonGameObject<AI_Commander>.Instance.RegisterPlayerAttack(attack);
    }

    #region Couritnes

    /// <summary>
    /// Подготовка к выстрелу
    /// </summary>
    public override IEnumerator ReloadRoutine()
    {
        // Reload time shrinks by the percentage boost from the weapon generator's upgrade plus
        // WeaponReloadBoost; a total of 20 with ReloadTime 5 gives 5 * 0.8 = 4 seconds. Progress
        // is sent to the UI each frame, and the loop stops early if the weapon is switched off.
        int allowedWeapons, reloadBoost;
        PlayerUpgrade.GetWeaponUpgrade(PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.weapon), out allowedWeapons, out reloadBoost);
        float boost = reloadBoost + WeaponReloadBoost.Sum();
        boost = Mathf.Abs(boost) < 0.001f ? 1 : 1 - boost / 100;
        float timer = WeaponData.ReloadTime * boost;
        while (ReloadTimer < timer)
        {
            if (!isActivated)
            {
                break;
            }

            UIController.Action_ReloadWeapon(0, ID, (ReloadTimer / timer));
            ReloadTimer += Time.deltaTime;
            yield return null;
        }

        // Clearing reloadCoroutine makes IsReady true again, and the timer is reset for the next
        // reload.
        reloadCoroutine = null;
        ReloadTimer = 0;
    }

    #endregion
}
