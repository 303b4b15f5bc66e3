/*
 * Registers one builder per module path under Ships/Modules/. Every builder starts with Module<T>,
 * which puts an audio source, a Graphics sprite child and the module component on the root, and
 * derives the module's sprite and sound names from its name. Each builder then sets that module
 * type's tuning fields by name through Set. The block and photon launchers also get their own
 * rocket weapon from InlineWeapon. The boarding module gets a trigger collider and two effect
 * children, and the shield restorer reuses the shield changer's component with another target
 * type.
 */
using System.Collections.Generic;
using UnityEngine;
using static BattleScenes;

/// <summary>
/// The ship modules MapBuilder builds by name (Ships/Modules/&lt;ModuleName&gt;), each with its
/// serialized parameters, and the effects they load.
/// </summary>
public static class ModulePrefabs
{
    public static void Register()
    {
        Resources.RegisterPrefab("Ships/Modules/Module_Stealth", go =>
        {
            // The name passed to Module equals the path's last segment in every builder here, and
            // every derived sprite and sound name starts from it.
            var m = Module<ShipModuleStealth>(go, "Module_Stealth");
            Set(m, "m_ShieldMaterial", "Material_Stealth");
            Set(m, "m_StealthTime", 3);
            Set(m, "m_ChargingTime", 5);
            Set(m, "m_StealthColor", new Color(1f, 1f, 1f, 0.3f));
        });
        Resources.RegisterPrefab("Ships/Modules/Module_Regeneration", go =>
        {
            var m = Module<ShipModule_Regeneration>(go, "Module_Regeneration");
            Set(m, "m_RegenerateTarget", ShipModule_Regeneration.RegenerationTarget.Shield);
            Set(m, "m_Regeneration", 10);
            Set(m, "m_RegenerationTime", 3);
            Set(m, "m_ChargingTime", 5);
            Set(m, "_effect", "Effect_Regeneration");
        });
        Resources.RegisterPrefab("Ships/Modules/Module_Regenerator", go =>
        {
            var m = Module<ShipModule_Regenerator>(go, "Module_Regenerator");
            Set(m, "m_hpRegen", 10);
            Set(m, "m_crewLoose", 1f);
            Set(m, "m_ChargingTime", 5);
            Set(m, "m_ReenerationTime", 3);
            Set(m, "_effect", "Effect_Regenerator");
        });
        Resources.RegisterPrefab("Ships/Modules/Module_BlockLauncher", go =>
        {
            var m = Module<ShipModule_BlockLauncher>(go, "Module_BlockLauncher");
            // Both launchers share a shot interval of 0.25, the UI_TargetCell target image and a
            // charging time of 60, the longest of the charging times set here; only the photon
            // launcher sets a marker count.
            Set(m, "m_ShotInterval", 0.25f);
            Set(m, "m_TargetImage", "UI_TargetCell");
            Set(m, "m_ChargingTime", 60f);
            // InlineWeapon runs after Module, so the weapon sits on the same root as the module
            // component.
            InlineWeapon(go);
        });
        Resources.RegisterPrefab("Ships/Modules/Module_PhotonLauncher", go =>
        {
            var m = Module<ShipModule_PhotonLauncher>(go, "Module_PhotonLauncher");
            Set(m, "m_ShotInterval", 0.25f);
            Set(m, "m_TargetImage", "UI_TargetCell");
            Set(m, "m_ChargingTime", 60f);
            Set(m, "m_MarkerCount", 9);
            InlineWeapon(go);
        });
        Resources.RegisterPrefab("Ships/Modules/Module_ShieldChanger", go =>
        {
            var m = Module<ShipModule_ShieldChangingTarget>(go, "Module_ShieldChanger");
            Set(m, "m_TargetImage", "UI_TargetCell");
            Set(m, "_damage", 50);
            Set(m, "_effect", "Effect_ShieldChange");
            Set(m, "_selfEffect", "Effect_ShieldChangeSelf");
            Set(m, "m_ChargingTime", 40f);
        });
        // The shield changer aimed at allies (TargetType.Ally): the enemies' shield restorer.
        Resources.RegisterPrefab("Ships/Modules/Module_ShieldRestorer", go =>
        {
            // Every other value matches Module_ShieldChanger, so the two prefabs differ only in
            // _targetType and in the sprite and sound names derived from the module name.
            var m = Module<ShipModule_ShieldChangingTarget>(go, "Module_ShieldRestorer");
            Set(m, "m_TargetImage", "UI_TargetCell");
            Set(m, "_targetType", 1);
            Set(m, "_damage", 50);
            Set(m, "_effect", "Effect_ShieldChange");
            Set(m, "_selfEffect", "Effect_ShieldChangeSelf");
            Set(m, "m_ChargingTime", 40f);
        });
        Resources.RegisterPrefab("Ships/Modules/Module_Boarding", go =>
        {
            var m = Module<BoardingModule>(go, "Module_Boarding");
            // The pod's trigger collider sits on the module root with a radius of 0.1.
            var pod = go.AddComponent<CircleCollider2D>();
            pod.radius = 0.1f;
            pod.isTrigger = true;
            var engine = Child("EngineEffect", go.transform);
            engine.AddComponent<ParticleSystem>();
            // Both particle children start inactive and are handed to the module as m_engineEffect
            // and m_hitEffect.
            engine.SetActive(false);
            var hit = Child("HitEffect", go.transform);
            hit.AddComponent<ParticleSystem>();
            hit.SetActive(false);
            // m.Graphics is read after Module has set the module up, and its transform becomes
            // m_graphics.
            Set(m, "m_graphics", m.Graphics.transform);
            Set(m, "m_engineEffect", engine);
            Set(m, "m_hitEffect", hit);
        });
        Resources.RegisterPrefab("Ships/Modules/Module_EnergyBattery", go =>
            Set(Module<ShipModule_Battery>(go, "Module_EnergyBattery"), "m_EnergyBoost", 1));
        Resources.RegisterPrefab("Ships/Modules/Module_WeaponReload", go =>
            Set(Module<ShipModuleWeaponReload>(go, "Module_WeaponReload"), "m_ReloadBoost", 10));
        // The jump beacon uses ShipModulesJumpDrive and sets the same field name, m_ReloadBoost,
        // as the weapon reload module, with 2 instead of 10.
        Resources.RegisterPrefab("Ships/Modules/Module_JumpBeacon", go =>
            Set(Module<ShipModulesJumpDrive>(go, "Module_JumpBeacon"), "m_ReloadBoost", 2));
        // The charge module only gets the shared setup from Module, with no fields of its own.
        Resources.RegisterPrefab("Ships/Modules/Module_ChargeModules", go =>
            Module<ShipModuleChargeModules>(go, "Module_ChargeModules"));
        Resources.RegisterPrefab("Ships/Modules/Module_Accelerator", go =>
        {
            var m = Module<ShipModuleAcceleratedReactor>(go, "Module_Accelerator");
            Set(m, "m_Explosion", "Explosion_Big");
            Set(m, "m_SpeedBoost", 10);
            Set(m, "m_Damage", 100);
            Set(m, "m_Radius", 2f);
        });
        Resources.RegisterPrefab("Ships/Modules/Module_ProtectFromDamage", go =>
        {
            var m = Module<ShipModule_ProtectFromDamage>(go, "Module_ProtectFromDamage");
            Set(m, "m_Target", ShipModule_ProtectFromDamage.ProtectTarget.HP);
            Set(m, "m_DamageProtectBoost", 20);
        });
    }

    /// <summary>The module's root: its script, sound source and a graphics sprite; sprites and
    /// sounds named after the module.</summary>
    static T Module<T>(GameObject go, string name) where T : ShipModule_Base
    {
        go.AddComponent<AudioSource>();
        var graphics = Child("Graphics", go.transform).AddComponent<SpriteRenderer>();
        var m = go.AddComponent<T>();
        // For the name Module_Stealth, the derived values are Module_Stealth, UI_Module_Stealth,
        // UI_Module_Stealth_Launch, UI_Module_Stealth_Done and Sound_Module_Stealth; the select
        // sound is the same for every module.
        Set(m, "m_ShipSprite", name);
        Set(m, "m_UISprite", "UI_" + name);
        Set(m, "m_UILounchSprite", "UI_" + name + "_Launch");
        Set(m, "m_UIDoneSprite", "UI_" + name + "_Done");
        // m_Graphics gets the SpriteRenderer on the Graphics child, not the child GameObject.
        Set(m, "m_Graphics", graphics);
        Set(m, "m_StartSound", "Sound_" + name);
        Set(m, "m_selectSound", "Sound_ModuleSelect");
        return m;
    }

    /// <summary>A launcher's own weapon with its shoot point, firing rockets.</summary>
    static void InlineWeapon(GameObject go)
    {
        var weapon = go.AddComponent<Weapon_Base>();
        var shootPoint = Child("ShootPoint", go.transform);
        shootPoint.AddComponent<SpriteRenderer>();
        Set(weapon, "m_ShootPoint", shootPoint.transform);
        // The weapon fires one rocket per shot with a reload time of 0.1 and a shell speed of 4,
        // dealing 25 HP, 10 shield and 3 crew damage.
        weapon.WeaponData = new ShipWeaponData
        {
            WeaponName = "Weapon_Rocket_lvl1", type = WeaponType.Rocket, ShotsCount = 1, ReloadTime = 0.1f, Radius = 0.5f,
            Graphics = "Weapon_Rocket_lvl1", BulletEffect = "Rocket_Small", HitEffect = "Hit_Rocket",
            ShellSpeed = 4f, HpDamage = 25, ShieldDamage = 10, CrewDamage = 3
        };
        // WeaponReloadBoost starts as an empty list rather than null.
        weapon.WeaponReloadBoost = new List<int>();
    }
}
