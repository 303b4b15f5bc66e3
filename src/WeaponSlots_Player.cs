/*
 * Lets the player choose a target per weapon. UI events activate weapons and select one, and a
 * Select click on a non-Player object makes it that weapon's target. UpdateTarget fires only
 * weapons holding such a target, and events are matched by ship ID and weapon ID.
 */
using System.Collections;
using UnityEngine;

public class WeaponSlots_Player : WeaponSlots_Base
{
    private IEnumerator Start()
    {
        UIController.Action_ActivateWeapon += Activate;
        UIController.Action_SetWeaponSelection += ReadyForTarget;
        GameInput.Action_GameAction += OnAnyClick;
        // After a 0.1 second wait, the ship ID is read from PlayerController_Base and stamped on
        // each Weapon_Player; Activate and ReadyForTarget compare against it.
        yield return new WaitForSeconds(0.1f);
        int id = GetComponent<PlayerController_Base>().ID;
        foreach (var item in m_weapon)
        {
            var wp = item as Weapon_Player;
            if (wp)
                wp.ShipID = id;
        }
    }

    public override void UpdateTarget(GameObject_Base target, bool isHit, params GameObject_Base[] targets)
    {
        foreach (Weapon_Base wp in m_weapon)
        {
            if (!wp || !wp.IsReady())
            {
                continue;
            }
            if (wp.WeaponData.IsAnyTarget)
            {
                wp.Shoot(target, false);
                continue;
            }
            GameObject_Base currentTarget = target;
            // A weapon's own CurrentTarget overrides the passed one, and a weapon without one
            // never fires. Example: a passed target with CurrentTarget null is skipped. Targets
            // flagged IsNotTarget are skipped too.
            if (!currentTarget || wp.CurrentTarget)
            {
                currentTarget = wp.CurrentTarget;
            }
            if (!currentTarget || !wp.CurrentTarget)
            {
                continue;
            }
            if (wp.CurrentTarget.IsNotTarget)
            {
                continue;
            }
            wp.Shoot(currentTarget, isHit);
        }
    }

    void OnDestroy()
    {
        // Static events would keep calling this object after destruction, so each handler added in
        // Start is removed.
        UIController.Action_ActivateWeapon -= Activate;
        UIController.Action_SetWeaponSelection -= ReadyForTarget;
        GameInput.Action_GameAction -= OnAnyClick;
    }

    private void Activate(int ship, int nm, bool isActive, bool returnEnergy)
    {
        foreach (Weapon_Base wp in m_weapon)
        {
            Weapon_Player playerWeapon = wp as Weapon_Player;
            if (playerWeapon && ship == playerWeapon.ShipID && nm == wp.ID)
            {
                playerWeapon.IsActivated = isActive;
                // Deactivation clears the chosen target; activation keeps it and reloads the
                // weapon.
                wp.CurrentTarget = isActive ? wp.CurrentTarget : null;
                if (isActive)
                {
                    wp.ReloadWeapon();
                }
            }
        }
    }

    private void ReadyForTarget(int ship, int id)
    {
        foreach (Weapon_Base wp in m_weapon)
        {
            Weapon_Player playerWeapon = wp as Weapon_Player;
            // The matching weapon becomes the global selection and waits for a click.
            if (playerWeapon && ship == playerWeapon.ShipID && id == wp.ID)
                UIController.CurrentSelectedWeapon = wp;
        }
    }

    public virtual void OnAnyClick(InputController.InputGameAction action, 
        MapCell_Base cell, 
        GameObject  obj, 
        bool isHorizontal)
    {
        if (action != InputController.InputGameAction.Select)
        {
            return;
        }
        if (!obj)
        {
            return;
        }
        foreach (Weapon_Base wp in m_weapon)
        {
            // Only the selected weapon, if it is in this list, reacts. It takes the clicked
            // GameObject_Base unless that object is tagged Player, and the selection is cleared
            // even when no target was set.
            if (UIController.CurrentSelectedWeapon == wp)
            {
                var gmo = obj.GetComponent<GameObject_Base>();
                if (gmo && gmo.gameObject.tag != "Player")
                {
                    wp.CurrentTarget = gmo;
                }
                UIController.CurrentSelectedWeapon = null;
                break;
            }
        }
    }
}
