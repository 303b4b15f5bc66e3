/*
 * Keeps a text showing the effect of one generator system at its current power level. OnEnable
 * writes the text from PlayerGenerator's current value and then follows
 * PlayerGenerator.Action_GeneratorChanged until disabled. Each update picks a string builder by
 * the configured type. Builders combine localized labels with figures from PlayerUpgrade and
 * GameConstants, one line per stat.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip_ShipSettingsBattle : MonoBehaviour
{
    [SerializeField]
    private GeneratorType m_Type;
    [SerializeField]
    private Text m_Text;


    void OnEnable()
    {
        // The free and over arguments are unused here; zero and false only fill the event's
        // signature.
        UpdateTooltip(m_Type, PlayerGenerator.Instance.GetGeneratorValue(m_Type), 0, false);
        PlayerGenerator.Action_GeneratorChanged += UpdateTooltip;
    }

    void OnDisable()
    {
        PlayerGenerator.Action_GeneratorChanged -= UpdateTooltip;
    }

    private void UpdateTooltip(GeneratorType type, int val, int free, bool over)
    {
        // A change of another system leaves this system's text as it is.
        if (type != m_Type)
            return;

        // Types outside these four leave the text unchanged.
        switch (m_Type)
        {
            case GeneratorType.shield:
                m_Text.text = GetShieldString(val);
                break;
            case GeneratorType.engine:
                m_Text.text = GetEngineString(val);
                break;
            case GeneratorType.sensor:
                m_Text.text = GetSensorString(val);
                break;
            case GeneratorType.weapon:
                m_Text.text = GetWeaponString(val);
                break;
        }
    }

    private string GetShieldString(int level)
    {
        var res = string.Empty;
        if (level == 0)
        {
            // Level 0 returns only the off text, with no level line.
            return Localize("ShieldSystem_OFF");
        }

        res += Localize("ShipSystem_Level") + " " + level + ":\n";
        // Shield points scale linearly: level 3 shows three times ShieldUpgradeHPStep.
        res += level * GameConstants.ShieldUpgradeHPStep + " " + Localize("ShieldSystem_SP") + "\n";
        res += Localize("ShieldSystem_RechargeRate") + ": " + PlayerUpgrade.GetShieldRegeneration(level) + " " + Localize("ShieldSystem_SP") + " " + Localize("ShipSystem_PerSecond");

        return res;
    }

    private string GetEngineString(int level)
    {
        var res = string.Empty;
        if (level == 0)
        {
            return Localize("EngineSystem_OFF");
        }

        int jumperReloadSpeed, evasion;
        float speed;
        PlayerUpgrade.GetEngineUpgrade(level, out jumperReloadSpeed, out evasion, out speed);
        // Displayed evasion adds the mothership's saved evasion to the engine bonus, then
        // EvasionViewModifier; an engine bonus of 5 with mothership evasion 10 and modifier 0
        // reads "15%".
        evasion+= Profile.SaveGameData.PlayerShipsData.MotherShip.Evasion;

        res += Localize("ShipSystem_Level") + " " + level + ":\n";
        res += Localize("ShipSystem_Speed") + ": " + speed + "\n";
        res += Localize("ShipSystem_Evasion") + ": " + (evasion + LocalizationManager.Instance.EvasionViewModifier) + "%\n";
        return res;
    }

    private string GetSensorString(int level)
    {
        var res = string.Empty;
        if (level == 0)
        {
            return Localize("TargetingSystem_OFF");
        }

        int accuracyBonus, radiusBonus;
        PlayerUpgrade.GetSensorUpgrade(level, out accuracyBonus, out radiusBonus);

        res += Localize("ShipSystem_Level") + " " + level + ":\n";
        res += Localize("ShipSystem_ShootRadius") + ": +" + radiusBonus + "%\n";
        res += Localize("ShipSystem_Accuracy") + ": +" + accuracyBonus + "%\n";

        return res;
    }

    private string GetWeaponString(int level)
    {
        var res = string.Empty;
        // Unlike the other systems, weapons count as off at level 1 as well as at 0.
        if (level <= 1)
        {
            return Localize("TurretSystem_OFF");
        }

        int weapons, reload;
        PlayerUpgrade.GetWeaponUpgrade(level, out weapons, out reload);

        // Singular wording for one turret, plural for more.
        string ending = weapons > 1 ? Localize("ShipSystem_Turrets") : Localize("ShipSystem_Turret");

        res += Localize("ShipSystem_Level") + " " + level + ":\n";
        res += Localize("Enough Power to use ") + " " + weapons + " " + ending + "\n";
        // The recharge line appears only when the upgrade gives a non-zero reload bonus.
        if(reload != 0)
            res += Localize("ShipSystem_RechargeSpeed") + ": +" + reload + "%\n";

        return res;
    }

    /// <summary>
    /// Every label goes through LocalizationController by key.
    /// </summary>
    private string Localize(string key)
    {
        return LocalizationController.GetLocalizedText(key);
    }
}
