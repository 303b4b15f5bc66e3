/*
 * Shows live statistics for a clicked object in the console's statistics panel. "object" or
 * "weapon" starts waitObject, which waits for a left click and raycasts under the cursor. On a hit
 * it hands over to a refresh coroutine that rebuilds the text once a second and sends it with
 * clearing on. "close" stops the coroutines and sends null, which hides the panel. Each refresh
 * loop also ends when its target is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ConsoleCommand_Statistics : ConsoleCommandBase
{
    /// <summary>
    /// Chooses which refresh coroutine waitObject starts after the click.
    /// </summary>
    public enum Target { Object, Weapon }

    public override void StartCommand(string String)
    {
        if (String == "object")
        {
            StartCoroutine(waitObject(Target.Object));
            m_resultText = "Select object";
            DebugConsole.Instance.Action_Console(this);
        }

        if (String == "weapon")
        {
            StartCoroutine(waitObject(Target.Weapon));
            m_resultText = "Select object";
            DebugConsole.Instance.Action_Console(this);
        }

        if (String == "close")
        {
            // Stops any waiting or refreshing coroutine so the panel is not filled again after it
            // is hidden.
            StopAllCoroutines();
            // The null reaches UpdateStatistics as an empty stat, which hides the panel.
            DebugConsole.Instance.Action_UpdateGameStatictic(null, false);

        }
    }

    private IEnumerator waitObject(Target target)
    {
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }

            yield return null;
        }

        // A click on empty space or on an object without a GameObject_Base ends this coroutine
        // with nothing shown.
        var targetObject = raycastScene();
        if (targetObject)
        {
            // Ends any earlier refresh so only the newly clicked target is shown. The switch below
            // still runs, because a coroutine stopped from inside halts only at its next yield.
            StopAllCoroutines();
            switch (target)
            {
                case Target.Object:
                    StartCoroutine(UpdateShipStatistics(targetObject));
                    break;
                case Target.Weapon:
                    StartCoroutine(UpdateWeaponStatistics(targetObject));
                    break;
                default:
                    break;
            }
        }


    }
    private IEnumerator UpdateShipStatistics(GameObject_Base target)
    {
        while (true)
        {
            // Unity's destroyed-object check ends the loop once the target is gone, leaving the
            // last text in the panel.
            if (!target)
            {
                break;
            }

            var statistic = string.Empty;
            statistic = "??? " + target.gameObject.name;
            statistic += "\nHP " + target.HP;
            statistic += "\nShield " + target.Shield;
            statistic += "\nCrew " + target.Crew;

            // Player ships and the mothership take accuracy from the sensor generator's upgrade
            // instead of target.Accuracy. Only the mothership also adds the engine generator's
            // evasion upgrade to the summed EvasionBonus list.
            var player = target.gameObject.GetComponent<ShipObject_Player>();
            var mothership = target.gameObject.GetComponent<ShipObject_Mothership>();
            if (player || mothership)
            {
                statistic += "\nEvasion " + target.Evasion;

                if (mothership)
                {
                    statistic += "\nEvasionBonus " + (PlayerUpgrade.GetEngineEvasionUpgrade(PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.engine)) + target.EvasionBonus.Sum());
                    statistic += "\nAccuracy " + PlayerUpgrade.GetSensorAccuracyUpgrade(PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.sensor));
                    statistic += "\nAccuracyPenalty " + target.AccuracyPenalty.Sum();

                }
                else
                {
                    statistic += "\nEvasionBonus " + target.EvasionBonus.Sum();
                    statistic += "\nAccuracy " + PlayerUpgrade.GetSensorAccuracyUpgrade(PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.sensor));
                    statistic += "\nAccuracyPenalty " + target.AccuracyPenalty.Sum();
                }

            }
            else
            {
                statistic += "\nEvasion " + target.Evasion;
                statistic += "\nEvasionBonus " + target.EvasionBonus.Sum();
                statistic += "\nAccuracy " + target.Accuracy;
                statistic += "\nAccuracyPenalty " + target.AccuracyPenalty.Sum();
            }

            // With isClear true, each second's block replaces the whole panel rather than piling
            // up.
            DebugConsole.Instance.Action_UpdateGameStatictic(statistic, true);

            yield return new WaitForSeconds(1);
        }
    }

    private IEnumerator UpdateWeaponStatistics(GameObject_Base target)
    {
        // A target without WeaponSlots_Base ends the coroutine at once and shows nothing.
        var weaponSlot = target.gameObject.GetComponent<WeaponSlots_Base>();
        if (!weaponSlot)
        {
            yield break;
        }
        // Null on ships that are not motherships, which keeps them on weaponSlot.Weapon below.
        var weaponSlotMotherShip = target.gameObject.GetComponent<WeaponSlots_Mothership>();

        while (true)
        {
            if (!target)
            {
                break;
            }

            var statistic = string.Empty;
            statistic = "??? " + target.gameObject.name;


            for (int i = 0; i < weaponSlot.Weapon.Count; i++)
            {
                statistic += "\n___________________________";
                statistic += "\nWeapon " + i;
                var weapon = weaponSlot.Weapon[i];
                ShipWeaponData weaponData = null;

                if (weapon)
                {
                    weaponData = weaponSlot.Weapon[i].WeaponData;
                       
                }

                // For a mothership the weapon at index i comes from GetAllWeapon instead of
                // weaponSlot.Weapon, while the loop stays bounded by weaponSlot.Weapon.Count.
                if (weaponSlotMotherShip)
                {
                    weapon = weaponSlotMotherShip.GetAllWeapon()[i];
                    // An empty (none) slot holds no weapon and shows no lines.
                    if (!weapon)
                    {
                        continue;
                    }
                    weaponData = weapon.WeaponData;
                }

                // Any other ship's empty slot holds no weapon either and shows no lines.
                if (!weapon)
                {
                    continue;
                }

                // DPS is the summed HP, crew and shield damage over reload time plus shot duration
                // per shot, with a zero shot count treated as 1. Example: damage 10+0+5, reload 2,
                // duration 2, 2 shots gives 15 / (2 + 1) = 5.
                statistic += "\nDPS " + (weaponData.HpDamage + weaponData.CrewDamage + weaponData.ShieldDamage) / (weaponData.ReloadTime + weaponData.ShotDuration / (weaponData.ShotsCount == 0 ? 1 : weaponData.ShotsCount));

                // Target lines appear only while the weapon has a current target.
                if (weapon.CurrentTarget)
                {
                    statistic += "\nBase Target Evasion " + weapon.CurrentTarget.Evasion;
                    statistic += "\nReal Accuracy" + CalculateRealChance(weapon.PreviousTenShots) + "%";
                }

            }

            DebugConsole.Instance.Action_UpdateGameStatictic(statistic, true);

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Returns the share of hits in the recorded shots as a percentage, rounded down by integer
    /// division: 7 of 10 gives 70 and 2 of 3 gives 66. An empty list returns 0 instead of dividing
    /// by zero.
    /// </summary>
    private int CalculateRealChance(List<bool> shots)
    {
        if (shots.Count == 0)
        {
            return 0;
        }

        int hits = shots.Count(x => x);
        return (hits * 100) / shots.Count;
    }

    private GameObject_Base raycastScene()
    {
        GameObject_Base target = null;

        var pos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
        RaycastHit2D hit = Physics2D.Raycast(pos, Camera.main.transform.forward);

        if (hit)
        {
            // As in the damage command, the target is read from the nearest Rigidbody2D on the hit
            // object or its parents, so child colliders still find the ship.
            Rigidbody2D owner = hit.transform.gameObject.GetComponentInParent(typeof(Rigidbody2D)) as Rigidbody2D;
            if (!owner)
            {
                owner = hit.transform.gameObject.GetComponent<Rigidbody2D>();
            }

            if (!owner)
            {
                return null;
            }

            target = owner.gameObject.GetComponent<GameObject_Base>();
        }

        return target;
    }

}
