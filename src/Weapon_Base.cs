/*
 * Drives one ship weapon. Shoot fires a single shot or starts a LongShot burst, and either path
 * then starts ReloadRoutine, whose coroutine handle blocks further shots until it clears. Each
 * shot goes through BaseShot, which turns the lazily added WeaponRotation toward the target point,
 * spawns an effect from the shoot point and plays the shot sound. The reload length is
 * WeaponData.ReloadTime scaled by the summed WeaponReloadBoost percentages.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Weapon_Base: MonoBehaviour {
    [SerializeField] protected int m_ID;
    [SerializeField] public ShipWeaponData WeaponData;
    [HideInInspector] public List<int> WeaponReloadBoost;
    [SerializeField] protected Transform m_ShootPoint;
    [SerializeField] protected Animator m_EffectAnimator;

    /// <summary>
    /// Rolling record of the last ten hit flags; Shoot drops the oldest entry once ten are stored.
    /// </summary>
    [HideInInspector] public List<bool> PreviousTenShots = new List<bool>();
    
    protected SoundObject soundObject;
    protected GameObject_Base currentTarget;
    protected Transform lastTargetTransform;
    protected Coroutine reloadCoroutine;
    public Coroutine longShotCoroutine;
    /// <summary>
    /// Seconds left on the reload; ReloadRoutine sets it to -1 when done, and a positive value at
    /// Start resumes an unfinished countdown.
    /// </summary>
    protected float reloadTimer;

    private WeaponRotation weaponRotation;
    private ShipObject _parent;

    /// <summary>
    /// Multiplier applied to WeaponData.Radius for each spawned effect.
    /// </summary>
    public float mod = 1;

    public virtual int ID {
        get => m_ID;
        set => m_ID = value;
    }

    public Transform ShootPoint => m_ShootPoint;

    public SoundObject SoundObject {
        get {
            if (soundObject)
                return soundObject;
            
            soundObject = gameObject.GetComponent<SoundObject>();
            if (!soundObject)
                soundObject = gameObject.AddComponent<SoundObject>();
            
            return soundObject;
        }
    }

    public GameObject_Base CurrentTarget {
        get => currentTarget;
        set => currentTarget = value;
    }

    public float ReloadTimer {
        get => reloadTimer;
        set => reloadTimer = value;
    }

    public WeaponRotation WeaponRotation {
        get {
            // Added once, on first access; the component type follows WeaponData.Behaviour, and
            // any other behaviour gets a plain WeaponRotation.
            if (!weaponRotation) {
                switch (WeaponData.Behaviour) {
                    case WeaponBehaviour.FanShaped:
                        weaponRotation = gameObject.AddComponent<WeaponRotation_FanShaped>();
                        break;
                    case WeaponBehaviour.RadialAllSides:
                        weaponRotation = gameObject.AddComponent<WeaponRotation_RadialAllSides>();
                        break;
                    case WeaponBehaviour.RadialStep:
                        weaponRotation = gameObject.AddComponent<WeaponRotation_RadialStep>();
                        break;
                    default:
                        weaponRotation = gameObject.AddComponent<WeaponRotation>();
                        break;
                }

                weaponRotation.WeaponData = WeaponData;
            }
            return weaponRotation;
        }
    }

    public virtual bool IsReady() {
        return reloadCoroutine == null;
    }

    protected void Start() {
        _parent = GetComponentInParent<ShipObject>();
        
        BuildGraphicsAndSounds(WeaponData);
        
        if(ReloadTimer > 0)
            reloadCoroutine = StartCoroutine("ReloadRoutine");
    }

    public virtual void ReloadWeapon() {
        // `this != null` uses Unity's destroyed-object check, so a destroyed weapon starts
        // nothing; a reload that is already running is not restarted.
        if (this != null && reloadCoroutine == null) {
            reloadCoroutine = StartCoroutine("ReloadRoutine");
        }
    }

    public virtual void UpdateTarget(GameObject_Base target) {
        currentTarget = target;
        
        if (target)
            lastTargetTransform = GetTargetPoint(currentTarget.gameObject);
    }

    public virtual void Shoot(GameObject_Base target, bool isHit) {
        // Shots requested during a burst or reload are dropped rather than queued, and are not
        // recorded in PreviousTenShots.
        if(longShotCoroutine != null || reloadCoroutine != null)
            return;
        
        if (PreviousTenShots.Count >= 10) 
            PreviousTenShots.RemoveAt(0);
        PreviousTenShots.Add(isHit);

        // Multi-shot weapons start their reload at the end of LongShot instead of here.
        if (WeaponData.ShotsCount > 1) {
            longShotCoroutine = StartCoroutine(LongShot(target, isHit));
            return;
        }
        BaseShot(target, isHit);
        
        // StartCoroutine cannot run on an inactive GameObject, so the reload is only started while
        // the weapon is active in the hierarchy.
        if(gameObject.activeInHierarchy)
            reloadCoroutine = StartCoroutine("ReloadRoutine");
    }

    private void OnDestroy() {
        StopAllCoroutines();
    }

    private void BaseShot(GameObject_Base target, bool isHit) {
        // Only IsAnyTarget weapons may fire with no target.
        if (!WeaponData.IsAnyTarget && !target)
            return;
        
        if (target) {
            currentTarget = target;
            lastTargetTransform = GetTargetPoint(currentTarget.gameObject);
        }

        if (m_EffectAnimator) 
            m_EffectAnimator.SetTrigger("Shoot");

        WeaponRotation.UpdateRotation(lastTargetTransform, WeaponData);
        // Without a current target the effect gets a null point; otherwise it aims at the last
        // point chosen by GetTargetPoint.
        SetShotEffect(target, currentTarget ? lastTargetTransform : null, isHit);
        SoundObject.EnableSound();
        SoundObject.PlayAudioClip();
    }

    public virtual IEnumerator LongShot(GameObject_Base target, bool isHit) {
        var targetTransform = target ? target.transform : null;
        
        var fanShapedRotation = WeaponRotation.GetComponent<WeaponRotation_FanShaped>();
        if (fanShapedRotation) {
            _parent = GetComponentInParent<ShipObject>(); 
            fanShapedRotation.Ship = _parent;
        }

        WeaponRotation.UpdateRotation(targetTransform);

        // Spreads ShotsCount shots across ShotDuration; for example 2 s and 4 shots give a 0.5 s
        // wait between shots.
        var timer = WeaponData.ShotDuration / WeaponData.ShotsCount;
        var counter = 0;
        while (counter < WeaponData.ShotsCount) {
            // While time is paused, the loop yields each frame without firing or counting.
            if (Time.timeScale > 0) {
                BaseShot(target, isHit);
                counter += 1;

                // When the gap is no longer than one frame, continue skips the yield, so the
                // remaining shots fire within the same frame.
                if (timer > Time.deltaTime) {
                    yield return new WaitForSeconds(timer);
                }
                else {
                    continue;
                }
            }
            yield return null;
        }

        reloadCoroutine = StartCoroutine("ReloadRoutine");
        longShotCoroutine = null;
    }

    public virtual IEnumerator ReloadRoutine() {
        if (ReloadTimer <= 0) {
            // Boosts are percentages: {20, 30} sums to 50 and gives 0.5, halving ReloadTime; an
            // empty list sums to 0, which is replaced by 1 so the full ReloadTime applies.
            var reloadSum = (float)WeaponReloadBoost.Sum() / 100;
            reloadSum = Mathf.Abs(reloadSum) < 0.001f ? 1 : reloadSum;
            ReloadTimer = WeaponData.ReloadTime * reloadSum;
        }

        while (ReloadTimer > 0) {
            ReloadTimer -= Time.deltaTime;
            yield return null;
        }

        // -1 marks the reload finished so the next ReloadRoutine recomputes the duration; clearing
        // the handle makes IsReady true again.
        ReloadTimer = -1;
        reloadCoroutine = null;
    }

    protected void SetShotEffect(GameObject_Base target, Transform point, bool isHit) {
        var go = Instantiate(GetEffect(WeaponData), ShootPoint.position, ShootPoint.rotation);
        // Laser effects are parented to the weapon so they follow it.
        if (WeaponData.type == WeaponType.Laser)
            go.transform.parent = transform;

        // On a miss the effect receives no target, only the point.
        if (!isHit)
            target = null;

        go.GetComponent<WeaponEffect_Base>()._radius = WeaponData.Radius * mod;
        go.GetComponent<WeaponEffect_Base>().SetEffect(target, point, WeaponData);
        Destroy(go, 180);
    }

    protected Transform GetTargetPoint(GameObject target) {
        var targetRandomPoints = target.GetComponent<TargetRandomPoints>();
        // Uses the target's TargetRandomPoints component when present, otherwise the target's own
        // transform.
        return targetRandomPoints ? targetRandomPoints.GetTarget() : target.transform;
    }

    public virtual void BuildGraphicsAndSounds(ShipWeaponData data) {
        var flareSprite = DataLoader.LoadSprite(data.FlareGraphics, AssetBundleType.ships);
        if (flareSprite && ShootPoint) {
            ShootPoint.gameObject.GetComponent<SpriteRenderer>().sprite = flareSprite;
        }

        if (ShootPoint) {
            // Places the flare point along the local x axis at FlarePointDistance.
            ShootPoint.transform.localPosition = new Vector3(data.FlarePointDistance, 0f, 0f);
        }

        if (!string.IsNullOrEmpty(data.ShootSound)) {
            SoundObject.SetAudioClips(null, new[] { data.ShootSound });
        }
    }

    private GameObject GetEffect(ShipWeaponData data) {
        GameObject effectPrefab = null;
        // With no BulletEffect set, no prefab is loaded and null is returned.
        if (!string.IsNullOrEmpty(data.BulletEffect)) {
            var effectType = "Weapon/Graphics/Effect_Object_BulletTemplate";
            if (WeaponData.type == WeaponType.Laser)
                effectType = "Weapon/Graphics/Effect_Object_LaserTemplate";
            // Rocket is checked last; any type other than Laser or Rocket uses the bullet
            // template.
            if(WeaponData.type == WeaponType.Rocket)
                effectType = "Weapon/Graphics/Effect_Object_RocketTemplate";
            
            effectPrefab = Resources.Load(effectType) as GameObject;
        }

        return effectPrefab;
    }
}
