/*
 * Holds static actions that UI code subscribes to with += and game code raises with ids and
 * values. Each action starts as an empty lambda, so raising one with no subscribers does nothing
 * instead of throwing a null reference error. CurrentSelectedWeapon is a shared static Weapon_Base
 * reference readable from anywhere.
 */
using System;
using UnityEngine;
using static ShipModule_Base;

public static class UIController
{
    public static Action<UIEvents, bool, int> Action_UIButton = (_event, isActive,val) => { };
    public static Action<int, float, float, float> Action_SetLifeBar = (id,hp, sh,crew) => { };
    public static Action<int, int, int, int> Action_SetLifeBarDamage = (id, hp, sh, crew) => { };
    public static Action<int,string,float, bool> Action_SetLifeBarDamageEffect = (id,name,timer, isDestroy) => { };
    public static Action<int,int, float> Action_ReloadWeapon = (ship,id, val) => { };
    public static Action<int,int, bool, bool> Action_ActivateWeapon = (ship,nm, isActive,returnEnergy) => { };
    public static Action<int,int, bool, bool> Action_ActivatMotherShipWeapon = (ship,nm, isActive,returnEnergy) => { };
    public static Action<int,int> Action_SetWeaponSelection = (ship,nm) => { };
    public static Action<int,int,ModuleStatus,float> Action_SetModuleStatus = (shipID, moduleId, action, val) => { };

    public static Weapon_Base CurrentSelectedWeapon;
}
