/// <summary>
/// Weapon description loaded from a weapon data file. A class, because weapon effects share and
/// modify one instance.
/// </summary>
[System.Serializable]
public class ShipWeaponData
{
    public string WeaponName;
    public WeaponType type;
    public WeaponBehaviour Behaviour;

    public int ShotsCount;
    public float ShotDuration;
    public float ReloadTime;

    public bool IsAnyTarget;
    public bool CheckTarget;

    public float Radius;
    public int DeviationAngle;
    public int FixedRotationAngleStep;

    public string Graphics;
    public string FlareGraphics;
    public float FlarePointDistance;
    public string ShootSound;
    public string BulletEffect;
    public string HitEffect;
    public float ShellSpeed;

    public int HpDamage;
    public int ShieldDamage;
    public int CrewDamage;
    public bool OnlyShieldDamage;

    /// <summary>Damage correction: when set, a Chance roll moves the summed damage to newTarget.</summary>
    public bool CheckShield;
    public int Chance;
    public ShipWeaponEffect.DamageTarget newTarget;
    public bool IgnoreEffects;

    public ShipWeaponEffect[] Effects = new ShipWeaponEffect[0];
}
