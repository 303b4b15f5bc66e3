/*
 * Serializable inspector settings for one weapon effect: its DamageTarget, amount, duration, and
 * power and chance limited to 0–100.
 */
using UnityEngine;

[System.Serializable]
public class ShipWeaponEffect
{
    public enum DamageTarget { HP, Shield, Crew, StunWeapon, SlowdownSpeed, SlowdownAccuracy, SelfShield }
    
    [Header("Main")]
    public DamageTarget Target;
    public int DPS;
    public int[] NextDPS;
    public float Duration;
    [Range(0, 100)]
    public int Power;
    [Range(0, 100)]
    public int Chance = 100;
    public bool CheckShield;
}
