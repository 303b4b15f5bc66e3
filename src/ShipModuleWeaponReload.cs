/*
 * Raises the reload boost of every weapon under the root ship, once, about 0.02 seconds after the
 * first frame ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipModuleWeaponReload : ShipModule_Base
{
    [SerializeField][Header("Reload parameters")][Range(0,100)] int m_ReloadBoost = 10;

    IEnumerator Start () {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);
        ActivateModule();
    }

    public override void ActivateModule()
    {
        // Only weapons present at activation time get the boost; the list is not kept.
        var weapon = transform.root.GetComponentsInChildren<Weapon_Base>();
        foreach (var item in weapon)
        {
            item.WeaponReloadBoost.Add(m_ReloadBoost);
        }
        base.ActivateModule();
    }
}
