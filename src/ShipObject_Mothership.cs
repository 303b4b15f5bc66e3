/*
 * The player's mothership. Its stats come from the save profile, generator levels or tutorial
 * data. Evasion is recomputed from engine power plus bonuses on every read, and MaxHP is re-read
 * from the profile. InitializeObject sizes the shield at ShieldUpgradeHPStep per unit of shield
 * power, fills HP and crew, starts the shield routine and adds passive-module icons to the life
 * bar. ShieldRoutine regenerates the shield each second and, once it is empty, waits 10 seconds
 * before restoring 15% of it. Death triggers the global game over.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;

public class ShipObject_Mothership : ShipObject
{
    int shieldRegeneration;
    float shieldReloadTimer;

    int shieldLevel = 2;

    public override int Evasion
    {
        get
        {
            // Each read overwrites m_evasion, so a value assigned through the setter lasts only
            // until the next get. For example, an engine evasion of 10 plus bonuses of 3 and 2
            // gives 15.
            m_evasion = PlayerUpgrade.GetEngineEvasionUpgrade(PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.engine)) + EvasionBonus.Sum();
            return m_evasion;
        }
        set
        {
            m_evasion = value;
        }
    }

    public override int MaxHP
    {
        get
        {
            maxHP = Profile.SaveGameData.PlayerShipsData.MotherShip.HP;
            return maxHP;
        }
    }

    protected override void Start()
    {
        base.Start();

        if (TutorialShipData.Instance.IsThisTutorial)
        {
            ShipData data = TutorialShipData.Instance.Mothership;
            // In the tutorial, stats from TutorialShipData replace the ones base.Start set.
            SetData(data.HP, data.Shield, data.Crew, data.Evasion, data.Accuracy, data.Range, data.CrewPower, data.DestroyEffect);
        }
    }

    public override void InitializeObject()
    {
        destroyEffectPrefab = DataLoader.LoadGameObject(DestroyEffect, AssetBundleType.effects);
        maxCrew = Profile.SaveGameData.PlayerShipsData.MotherShip.Crew;
        // Capacity scales with shield power. For example, if ShieldUpgradeHPStep were 10, a level
        // of 2 would give 20.
        MaxShield = GameConstants.ShieldUpgradeHPStep * PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.shield);
        Shield = maxShield;
        StartCoroutine(ShieldRoutine());
        bridge = GetComponent<SpaceshipBridge_Base>();

        if (TutorialShipData.Instance.IsThisTutorial)
        {
            HP = TutorialShipData.Instance.Mothership.HP;
            Crew = TutorialShipData.Instance.Mothership.Crew;
        }
        else
        {
            HP = StartHP;
            Crew = StartCrew;
        }

        VisualizeLifeBar();
        // Recharge runs 0.25 seconds later, so shield power set after initialization is reflected
        // in the capacity.
        Invoke("Recharge", 0.25f);

        //Passive Modules
        foreach (ShipModuleData data in Profile.SaveGameData.PlayerShipsData.MotherShip.PassiveModules)
        {
            // For each passive module, every icon entry with a matching name adds one image,
            // cloned from m_DamageEffectImage, under Background/DamageEffects. Duplicate modules
            // therefore show duplicate icons.
            foreach (MouduleIconItem module in ModulesIcons.Instance.Icons)
            {
                if (module.ModuleName != data.ModuleName)
                    continue;

                LifeBar lb = GetComponentInChildren<LifeBar>();
                if (lb != null)
                {
                    Transform drawRect = lb.transform.Find("Background");
                    if (drawRect != null)
                    {
                        Sprite sprite = DataLoader.LoadSprite(module.ModuleIcon, AssetBundleType.ships);
                        if (sprite != null)
                        {
                            Transform drawPlace = drawRect.Find("DamageEffects");
                            Image moduleImage = Instantiate(lb.m_DamageEffectImage, drawPlace);
                            moduleImage.gameObject.SetActive(true);
                            moduleImage.GetComponent<Image>().sprite = sprite;
                        }
                    }
                }
            }
        }
    }
    
    public void Recharge()
    {
        MaxShield = GameConstants.ShieldUpgradeHPStep * PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.shield);
        Shield = maxShield;
        VisualizeLifeBar();
    }

    public virtual void ChargeShiled(int level)
    {
        // Capacity follows the new level; shieldLevel still holds the previous one for the check
        // below.
        PlayerUpgrade.GetShieldUpgrade(level, out maxShield, out shieldRegeneration);
        // The current shield is clamped into the new capacity, so lowering the level can cut it.
        Shield = Mathf.Clamp(Shield, 0, maxShield);
        // If a reload is pending and the level went up, the remaining wait is cut by 0.5 seconds.
        if (shieldReloadTimer > Time.time && level > shieldLevel)
        {
            shieldReloadTimer -= 0.5f;
        }
        shieldLevel = level;
        VisualizeLifeBar();
    }

    public override void VisualizeLifeBar()
    {
        if (!lifeBar)
        {
            if (!bridge)
            {
                bridge = GetComponent<SpaceshipBridge_Base>();
            }
            GameObject baseCanvas = Instantiate(Resources.Load("LifeBar/LifeBarCanvas") as GameObject);
            baseCanvas.transform.SetParent(transform);
            baseCanvas.transform.localPosition = Vector3.zero;
            lifeBar = baseCanvas.GetComponent<LifeBar>();

            lifeBar.ID = 0;
        }

        // Falls back to level 2 when no generator exists.
        int shieldLvl = 2;
        if (PlayerGenerator.Instance)
        {
            shieldLvl = PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.shield);
        }

        // Shield as a fraction of level times step. For example, with a step of 10, level 2 and a
        // shield of 15, this gives 0.75.
        float visualShield = (float)Shield / shieldLvl / GameConstants.ShieldUpgradeHPStep;
        if (TutorialShipData.Instance.IsThisTutorial)
        {
            // The tutorial uses its own HP as the denominator.
            UIController.Action_SetLifeBar(0, (float)HP / TutorialShipData.Instance.Mothership.HP, visualShield, (float)Crew / maxCrew);
        }
        else
        {
            UIController.Action_SetLifeBar(0, (float)HP / MaxHP, visualShield, (float)Crew / maxCrew);
        }
    }

    public override IEnumerator ShieldRoutine()
    {
        while (true)
        {
            if (Shield > 0)
            {
                // The cap here is shieldLevel times the step, where shieldLevel is set by
                // ChargeShiled, not by MaxShield.
                if (Shield < shieldLevel * GameConstants.ShieldUpgradeHPStep)
                {
                    int bonusShield = shieldRegeneration;
                    // Regeneration is multiplied by the sum of ShieldChargeBonus, or by 1 when the
                    // sum is zero. For example, a regeneration of 2 with bonuses summing to 3
                    // gives +6.
                    bonusShield *= ShieldChargeBonus.Sum() == 0 ? 1 : ShieldChargeBonus.Sum();
                    Shield += bonusShield;
                }
            }
            else
            {
                // Waits frame by frame, so a shortened shieldReloadTimer from ChargeShiled takes
                // effect during the wait. The restore truncates: 20 becomes 3.
                shieldReloadTimer = Time.time + 10f;
                while (Time.time < shieldReloadTimer)
                {
                    yield return null;
                }
                Shield = (int)(MaxShield * 0.15f);
            }

            VisualizeLifeBar();
            yield return new WaitForSeconds(1f);
        }
    }

    public override void Die()
    {
        base.Die();
        // Game over is raised after the base death handling has run.
        CreateSingletonGameObject<GlobalGameController>.Instance.GameOver();
    }
}
