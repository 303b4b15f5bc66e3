/*
 * Keeps a static list of live instances, so other modules can ask through IsCharged whether any
 * instance sits on the same root ship. Each instance joins the list and activates in Awake, and
 * leaves the list when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipModuleChargeModules : ShipModule_Base
{
    public static List<ShipModuleChargeModules> ChargeModules = new List<ShipModuleChargeModules>();

    void Awake ()
    {
        ChargeModules.Add(this);
        ActivateModule();
    }

    void OnDestroy ()
    {
        ChargeModules.Remove(this);
    }

    public static bool IsCharged (Transform transf)
    {
        foreach (var item in ChargeModules)
        {
            // Matching is by root transform only, so one instance anywhere in a ship's hierarchy
            // marks every module on that ship as charged.
            if (transf.root == item.transform.root)
            {
                return true;
            }
        }
        return false;
    }
}
