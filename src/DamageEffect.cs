/*
 * Applies one timed weapon effect to the ship it is attached to. Start rolls whether the effect
 * lands and removes the component if it does not. Otherwise a coroutine updates the life-bar
 * indicator and applies the effect once per second of battle time. At the end it calls SetDamage
 * with zeros to reset slowdown and stun, then removes itself. Several instances can sit on one
 * ship, and a slowdown gives way to a stronger effect of the same kind.
 */
using System.Collections;
using UnityEngine;

public class DamageEffect : MonoBehaviour
{
    [HideInInspector]
    public ShipWeaponEffect WeaponEffect;
    private int id;

    private void Start()
    {
        ShipObject target = GetComponent<ShipObject>();
        if (WeaponEffect == null || !CheckChance(target))
        {
            Destroy(this);
            return;
        }
        StartCoroutine(DamageRoutine(target));
    }

    private IEnumerator DamageRoutine(ShipObject ship)
    {
        // The life-bar key is the player's ID when a PlayerController_Base is present, else the
        // GameObject's instance ID.
        id = gameObject.GetInstanceID();
        PlayerController_Base player = GetComponent<PlayerController_Base>();
        if (player)
        {
            id = player.ID;
        }
        UIController.Action_SetLifeBarDamageEffect.Invoke(id, "DamageEffect_" + WeaponEffect.Target.ToString(), WeaponEffect.Duration, false);
        float timer = WeaponEffect.Duration;
        // Time counts down only during Battle, and each tick waits one second; outside battle the
        // loop just yields a frame. A Duration of 2.5 ticks at 2.5, 1.5 and 0.5, giving three
        // ticks.
        while (timer > 0)
        {
            if (CreateSingletonGameObject<GlobalGameController>.Instance.GameState == GameState.Battle)
            {
                SetDamage(ship, WeaponEffect.DPS, WeaponEffect.Power);
                timer--;
                yield return new WaitForSeconds(1f);
            }
            yield return null;
        }
        // Power 0 passes the stronger-effect check, so this call sets SpeedPenalty to 0 and clears
        // the weapon stun.
        SetDamage(ship, 0, 0);
        Destroy(this);
    }

    private void SetDamage(GameObject_Base target, int damage, int power)
    {
        if (!target)
        {
            return;
        }

        switch (WeaponEffect.Target)
        {
            case ShipWeaponEffect.DamageTarget.HP:
                target.SetDamage(damage, 0, 0, false);
                break;
            case ShipWeaponEffect.DamageTarget.Shield:
                target.SetDamage(0, damage, 0, false);
                break;
            case ShipWeaponEffect.DamageTarget.Crew:
                target.SetDamage(0, 0, damage, false);
                break;
            case ShipWeaponEffect.DamageTarget.SlowdownAccuracy:
                if (CheckEffect(WeaponEffect.Target, power) || power == 0)
                {
                    target.AccuracyPenalty.Add(power);
                }
                break;
            case ShipWeaponEffect.DamageTarget.SlowdownSpeed:
                if (CheckEffect(WeaponEffect.Target, power) || power == 0)
                {
                    // Power is a percentage: a power of 30 gives a SpeedPenalty of 0.3.
                    target.gameObject.GetComponent<Motor_Base>().SpeedPenalty = power / 100f;
                }
                break;
            case ShipWeaponEffect.DamageTarget.StunWeapon:
                // Weapons are stunned only at a power of exactly 100.
                target.gameObject.GetComponent<SpaceshipBridge_Base>().isWeaponStuned = power == 100 ? true : false;
                break;
            default:
                break;
        }
    }
    private bool CheckEffect(ShipWeaponEffect.DamageTarget target, int power)
    {
        // The list includes this component itself, but equal power never blocks, so only a
        // strictly stronger effect with the same target does.
        DamageEffect[] effects = GetComponents<DamageEffect>();
        foreach (DamageEffect e in effects)
        {
            if (target == e.WeaponEffect.Target && power < e.WeaponEffect.Power)
            {
                return false;
            }
        }
        return true;
    }

    private bool CheckChance(ShipObject ship)
    {
        if (!ship)
        {
            return false;
        }
        // With CheckShield set, a ship with any shield left is not affected.
        if (WeaponEffect.CheckShield && ship.Shield > 0)
        {
            return false;
        }
        // Integer Random.Range gives 0 to 99, so the effect lands when the roll is at most Chance.
        // Chance 30 passes 31 of 100 rolls, and 100 or more always passes.
        if (Random.Range(0, 100) > WeaponEffect.Chance)
        {
            return false;
        }
        return true;
    }
}
