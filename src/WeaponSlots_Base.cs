/*
 * Holds a ship's weapons and hands a target to each one. Ready weapons with a target fire, and the
 * rest only receive the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponSlots_Base : MonoBehaviour
{
    [SerializeField]
    protected List<Weapon_Base> m_weapon;

    public virtual List<Weapon_Base> Weapon
    {
        get
        {
            return m_weapon;
        }
        set
        {
            m_weapon = value;
        }
    }

    public virtual void UpdateTarget(GameObject_Base target, bool isHit, params GameObject_Base[] targets)
    {
        foreach (Weapon_Base wp in m_weapon)
        {
            // Null entries are skipped. Weapons that are not ready, or calls with a null target,
            // only pass the target on.
            if (!wp || !wp.IsReady() || !target)
            { 
                if (wp)
                {
                    wp.UpdateTarget(target);
                }
                continue;
            }
            // Any-target weapons fire with isHit false.
            if (wp.WeaponData.IsAnyTarget)
            {
                wp.Shoot(target, false);
                continue;
            }
            wp.Shoot(target, isHit);
        }
    }

    public virtual int GetWeaponCount()
    {
        return m_weapon.Count;
    }

    public virtual void SetWeaponColor(Color color)
    {
        foreach (var weapon in m_weapon)
        {
            // Each weapon object must carry a SpriteRenderer.
            weapon.gameObject.GetComponent<SpriteRenderer>().color = color;
        }
    }
}
