/*
 * Drives an enemy ship's combat modules without player input. Init does its work once: it collects
 * the child modules of five known kinds and switches off the two launcher kinds. It also adds an
 * icon under the life bar for each child module whose name matches a ModulesIcons entry. After
 * that, Update runs every collected module through four handlers each frame. Each handler casts
 * the module to its own kind, ignores any other kind, and acts only when the module's status is
 * ready.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AI_ModulesController : MonoBehaviour
{
    private enum ModuleType
    {
        None,
        Stealth,
        ShildRestorer,
        Regenerator,
        MissleLauncher,
    }

    private ModuleType _moduleType;
    /// <summary>
    /// Filled by Init and iterated by Update, so before Init runs Update does nothing.
    /// </summary>
    private List<ShipModule_Base> _baseModules = new List<ShipModule_Base>();

    private bool inited;

    public void Init()
    {
        // Repeated calls return here, so modules and icons are not added twice.
        if (inited)
            return;

        var childModules = GetComponentsInChildren<ShipModule_Base>().ToList();
        foreach (var mod in childModules)
        {
            // Only these five kinds are driven; other child modules are skipped here but can still
            // get an icon below.
            if (mod is ShipModuleStealth ||
                mod is ShipModule_ShieldChangingTarget ||
                mod is ShipModule_Regenerator ||
                mod is ShipModule_BlockLauncher ||
                mod is ShipModule_PhotonLauncher)
            {
                _baseModules.Add(mod);
            }
        }
        
        foreach (var module in _baseModules)
        {
            if (module is ShipModule_BlockLauncher || module is ShipModule_PhotonLauncher)
            {
                // Launchers start deactivated; MissleProcess fires them only once their status
                // reads ready.
                module.DeactivateModule();
            }
        }

        foreach (var component in childModules)
        {
            foreach (var item in ModulesIcons.Instance.Icons)
            {
                // Unity appends "(Clone)" to instantiated objects, so it is stripped before
                // matching; "X(Clone)" compares as "X".
                var name = component.name.Replace("(Clone)", string.Empty);

                if (name == item.ModuleName)
                {
                    // No icon is added unless a LifeBar with a Background child exists and the
                    // sprite loads.
                    var lifeBar = GetComponentInChildren<LifeBar>();
                    if (lifeBar)
                    {
                        var back = lifeBar.transform.Find("Background");
                        if (back)
                        {
                            var icon = DataLoader.LoadSprite(item.ModuleIcon, AssetBundleType.ships);
                            if (icon)
                            {
                                var particlesTransform = back.Find("DamageEffects");
                                // Each match clones the life bar's damage effect image under
                                // DamageEffects, shows it and swaps in the module's sprite.
                                var instance = Instantiate(lifeBar.m_DamageEffectImage, particlesTransform);
                                instance.gameObject.SetActive(true);
                                instance.GetComponent<Image>().sprite = icon;
                            }
                        }
                    }
                }
            }
        }

        inited = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Every module passes all four handlers, and each handler has an effect only for its own
        // kind of module in the ready state.
        foreach (var module in _baseModules)
        {
            MissleProcess(module);

            StealthProcess(module);

            ShieldProcess(module);

            RegenerationProcess(module);
        }
    }

    private void MissleProcess(ShipModule_Base baseModule)
    {
        var missle = baseModule as ShipModule_BlockLauncher;
        if (missle != null)
        {
            if (missle.CurrentStatus == ShipModule_Base.ModuleStatus.ready)
            {
                // The target is the cell nearest a randomly picked ship tagged Player; with no
                // such ship the launcher waits. The int overload of Random.Range excludes its
                // upper bound, so the index stays within the list.
                var allPlayerShips = GameObject.FindGameObjectsWithTag("Player").ToList();

                if (allPlayerShips.Count > 0)
                {
                    var playerShip = allPlayerShips[Random.Range(0, allPlayerShips.Count)];
                    var target = GameField.GetNearestCell(playerShip.transform.position);
                    missle.ActivateModule(target);
                }
            }
        }
        else
        {
            // Photon launchers aim the same way as block launchers.
            var photon = baseModule as ShipModule_PhotonLauncher;
            if (photon != null)
            {
                if (photon.CurrentStatus == ShipModule_Base.ModuleStatus.ready)
                {
                    var allPlayerShips = GameObject.FindGameObjectsWithTag("Player").ToList();

                    if (allPlayerShips.Count > 0)
                    {
                        var playerShip = allPlayerShips[Random.Range(0, allPlayerShips.Count)];
                        var target = GameField.GetNearestCell(playerShip.transform.position);
                        photon.ActivateModule(target);
                    }
                }
            }
        }
    }

    private void RegenerationProcess(ShipModule_Base baseModule)
    {
        var regeneration = baseModule as ShipModule_Regenerator;
        if (regeneration != null)
        {
            if (regeneration.CurrentStatus == ShipModule_Base.ModuleStatus.ready)
            {
                var state = GetComponent<ShipObject>();
                if (state != null)
                {
                    // Regeneration needs HP at or below half of MaxHP and crew at or above half of
                    // MaxCrew. For example, with MaxHP 100 and MaxCrew 10 it starts at HP 50 and
                    // Crew 5, but not at HP 51 or Crew 4.
                    var isHpLow = state.HP <= state.MaxHP * 0.5f;
                    var hasCrew = state.Crew >= state.MaxCrew * 0.5f;

                    if (isHpLow && hasCrew)
                    {
                        regeneration.ActivateModule();
                    }
                }
            }
        }
    }

    private void ShieldProcess(ShipModule_Base baseModule)
    {
        var changeTarget = baseModule as ShipModule_ShieldChangingTarget;
        if (changeTarget != null)
        {
            if (changeTarget.CurrentStatus == ShipModule_Base.ModuleStatus.ready)
            {
                // Takes the first ship tagged Enemy whose shield is at or below 60% of MaxShield;
                // for example, MaxShield 200 gives a threshold of 120.
                var activationObjects = GameObject.FindGameObjectsWithTag("Enemy").ToList();
                if (activationObjects.Count > 0)
                {
                    foreach (var activationObj in activationObjects)
                    {
                        var state = activationObj.GetComponent<ShipObject>();
                        if (state != null)
                        {
                            var isShieldLow = state.Shield <= state.MaxShield * 0.6f;

                            if (isShieldLow)
                            {
                                var cell = GameField.GetNearestCell(state.transform.position);

                                changeTarget.EffectOnOwnPosition();
                                // The effect plays at this ship, and the cell nearest the weak
                                // ship goes to DeactivateModule; the break below limits this to
                                // one ship per ready frame.
                                changeTarget.DeactivateModule(cell);

                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    private void StealthProcess(ShipModule_Base baseModule)
    {
        var stealth = baseModule as ShipModuleStealth;

        if (stealth != null)
        {
            if (stealth.CurrentStatus == ShipModule_Base.ModuleStatus.ready)
            {
                // Stealth is switched on as soon as it is ready, with no other condition.
                stealth.ActivateModule();
            }
        }
    }

    
}
