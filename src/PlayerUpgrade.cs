/*
 * Turns an upgrade level into stat bonuses using steps and starting values from GameConstants, and
 * reads saved levels from the profile. Most formulas return 0 at level 0, so a missing upgrade
 * gives no bonus.
 */
using UnityEngine;

public class PlayerUpgrade : MonoBehaviour
{

    public static void GetWeaponUpgrade(int level, out int activeWeapons, out int reloadSpeedBoost)
    {
        // Integer division, so level 5 gives 2 active weapons and level 1 gives none. The reload
        // boost applies only at levels 3, 5 and 7; every other level gets 0.
        var weaponCount = level / 2;
        int boostLvl = 0;
        switch (level)
        {
            case 3:
                boostLvl = GameConstants.WeaponUpgradeReloadBoostLvlThree;
                break;
            case 5:
                boostLvl = GameConstants.WeaponUpgradeReloadBoostLvlFive;
                break;
            case 7:
                boostLvl = GameConstants.WeaponUpgradeReloadBoostLvlSeven;
                break;
            default:
                break;
        }

        activeWeapons = weaponCount;
        reloadSpeedBoost = boostLvl;
    }

    public static void GetShieldUpgrade(int level, out int shieldHP, out int regeneration)
    {
        shieldHP = GameConstants.ShieldUpgradeHPStep * level;
        // Each two levels add one regeneration point: level 3 gives 1 + step + 1, and level 4
        // gives 2 + step.
        regeneration = level == 0 ? 0 : (level / 2) + GameConstants.ShieldUpgradeRegenerationOddStep + (level % 2);
    }

    public static int GetShieldRegeneration(int level)
    {
        return level == 0 ? 0 : (level / 2) + GameConstants.ShieldUpgradeRegenerationOddStep + (level % 2);
    }

    public static void GetEngineUpgrade(int level, out int jumperReloadSpeed, out int evasion, out float speed)
    {
        // Same stepping as shield regeneration, one lower: level 1 gives 0 + step + 1 − 1 = step.
        jumperReloadSpeed = level == 0 ? 0 : (level / 2) + GameConstants.EngineUpgradeJumperRegenerationOddStep + (level % 2) -1;
        evasion = GetEngineEvasionUpgrade(level);
        speed = GetEngineSpeedUpgrade(level);
    }

    public static float GetEngineSpeedUpgrade(int level)
    {
        float speed = level == 0 ? 0 : GameConstants.EngineUpgradeSpeedStart + level * GameConstants.EngineUpgradeSpeedStep;
        return speed;
    }

    public static int GetEngineEvasionUpgrade(int level)
    {
        return level == 0 ? 0 : GameConstants.EngineUpgradeEvasionStart + level * GameConstants.EngineUpgradeEvasionStep;
    }

    public static void GetSensorUpgrade(int level, out int accurcyBonus, out int radiusBonus)
    {
        accurcyBonus = GetSensorAccuracyUpgrade(level);
        radiusBonus = level == 0 ? 0 : GameConstants.SensorUpgradeRadiusStart + level * GameConstants.SensorUpgradeRadiusStep;
    }

    public static int GetSensorAccuracyUpgrade(int level)
    {
        return level * GameConstants.SensorUpgradeAccuracyStep;
    }

    public static void GetGeneratorUpgrade(int level, out int overheadChance, out int additionalEnergy)
    {
        // Level 0 means a 100 overhead chance. Each level above it starts from the configured
        // value and subtracts one step per level.
        overheadChance = level == 0 ? 100 : GameConstants.GeneratorUpgradeOverheadStart - level * GameConstants.GeneratorUpgradeOverheadStep;

        additionalEnergy = level * GameConstants.generatorUpgradeAdditionalEnergyStep;
    }

    /// <summary>
    /// Reads the saved upgrade level for the system; types not listed give 0.
    /// </summary>
    public static int GetGeneratorSystemLevel(GeneratorType type)
    {
        switch (type)
        {
            case GeneratorType.engine:
                return Profile.SaveGameData.Upgrades.EngineLevel;

            case GeneratorType.sensor:
                return Profile.SaveGameData.Upgrades.SensorLevel;

            case GeneratorType.shield:
                return Profile.SaveGameData.Upgrades.ShieldLevel;

            case GeneratorType.weapon:
                return Profile.SaveGameData.Upgrades.WeaponLevel;

            default:
                return 0;
        }
    }

    public static int GetHPUpgrade(int level)
    {
        return level * GameConstants.HPUpgradeStep;
    }

    public static int GetFleetShieldUpgrade(int level)
    {
        // There is no level-0 case, so the base per-second regeneration applies even at level 0.
        return GameConstants.ShieldRegenerationInSecond + level;
    }

    public static float GetFleetSpeedUpgrade(int level)
    {
        return level == 0 ? 0 : GameConstants.EngineFleetUpgradeSpeedStart + level * GameConstants.EngineFleetUpgradeSpeedStep;
    }

    public static float GetFleetSensorUpgrade(int level)
    {
        // The radius bonus is divided by 100 to give a fraction.
        return level == 0 ? 0 : ((GameConstants.SensorFleetUpgradeRadiusStart + level * GameConstants.SensorFleetUpgradeRadiusStep) / 100f);
    }
}
