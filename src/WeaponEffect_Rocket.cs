/*
 * Drives a homing rocket. SetEffect launches it along its facing, and FlyCoroutine bends its
 * velocity toward the target point each frame. Near the target, it damages each root object inside
 * a blast radius once. Rockets without the any-target flag can also hit their assigned target
 * through the trigger. Damage detaches the trail, destroys the rocket and damages one object,
 * which the helpers read from targ.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponEffect_Rocket : WeaponEffect_Base
{
    [SerializeField]
    private SpriteRenderer m_Graphics;
    [SerializeField]
    private GameObject m_Explosion;
    [SerializeField] 
    private GameObject m_Trail;

    private Rigidbody2D rig;
    private GameObject_Base targ;

    private void Start()
    {
        m_Explosion.SetActive(false);
    }

    public override void SetEffect(GameObject_Base target, Transform point, ShipWeaponData wp)
    {
        // A zero blast radius defaults to 35% of a cell.
        _radius = _radius == 0 ? GameConstants.CellSize * 0.35f : _radius;
        base.SetEffect(target, point, wp);
        rig = GetComponent<Rigidbody2D>();
        rig.velocity = transform.right * wp.ShellSpeed;
        StartCoroutine(FlyCoroutine());

        if (!target && !weaponData.IsAnyTarget)
        {
            Destroy(GetComponent<Collider2D>());
            SetEffectObjectDestructor();
        }
    }

    private IEnumerator FlyCoroutine()
    {
        // For the first 0.25 seconds the rocket flies straight, with the sprite turned to the
        // launch direction.
        m_Graphics.transform.right = rig.velocity.normalized;
        yield return new WaitForSeconds(0.25f);
        List<GameObject> uniqueTargets = new List<GameObject>();
        while (true)
        {
            // While timeScale is below 1 the loop waits without steering or checking for impact.
            if (Time.timeScale < 1)
            {
                yield return null;
                continue;
            }
            // Impact happens within a quarter cell of the target. Each collider in the blast
            // circle is reduced to its root, and each root is damaged once. Damage(null) then only
            // detaches the trail and destroys the rocket.
            if (target && Vector3.Distance(transform.position, target.transform.position) <= GameConstants.CellSize * 0.25f)
            {
                Collider2D[] hit = Physics2D.OverlapCircleAll(transform.position, _radius);
                foreach (var item in hit)
                {
                    if (!uniqueTargets.Contains(item.transform.root.gameObject))
                    {
                        uniqueTargets.Add(item.transform.root.gameObject);
                        Damage(item.transform.root.gameObject);
                    }
                }
                Damage(null);
                SetHitEffect(weaponData);
                yield break;
            }
            else
            {
                if (targetPoint)
                {
                    var vel = ((Vector2)targetPoint.position - (Vector2)transform.position).normalized * weaponData.ShellSpeed;
                    // Lerp by deltaTime moves the velocity a small fraction toward the desired
                    // one, about 1.7% per frame at 60 fps, so the rocket turns gradually.
                    rig.velocity = Vector2.Lerp(rig.velocity, vel, Time.deltaTime);
                    m_Graphics.transform.right = rig.velocity.normalized;
                    // With no target the component is destroyed, which stops this coroutine; the
                    // rigidbody keeps its last velocity.
                    if (!target)
                    {
                        Destroy(this);
                    }
                }
            }
            yield return null;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Any-target rockets ignore triggers and deal damage only through the blast in
        // FlyCoroutine.
        if (weaponData.IsAnyTarget)
        {
            return;
        }
        var rootBody = other.transform.root.gameObject.GetComponent(typeof(Rigidbody2D));
        if (!rootBody)
        {
            return;
        }
        GameObject targetRoot = rootBody.gameObject;
        if (target && targetRoot == target.gameObject)
        {
            Damage(targetRoot);
            SetHitEffect(weaponData);
        }
    }

    private void Damage(GameObject obj)
    {
        // The trail is detached and lingers for 5 seconds. Destroy takes effect at the end of the
        // frame, so the damage below still runs.
        m_Trail.transform.parent = null;
        Destroy(m_Trail, 5f);
        Destroy(gameObject);
        if (!obj)
        {
            return;
        }
        targ = obj.GetComponent<GameObject_Base>();
        if (targ != null)
        {
            int value; ShipWeaponEffect.DamageTarget type;
            if (DamageCorrection(out value, out type))
            {
                CorrectedDamage(value, type);
            }
            else
            {
                BaseDamage();
            }
        }
    }

    private void CorrectedDamage(int value, ShipWeaponEffect.DamageTarget type)
    {
        switch (type)
        {
            case ShipWeaponEffect.DamageTarget.HP:
                SetDamageEffects(targ.gameObject, transform.position, weaponData);
                targ.SetDamage(value, 0, 0, weaponData.OnlyShieldDamage);
                break;
            case ShipWeaponEffect.DamageTarget.Shield:
                SetDamageEffects(targ.gameObject, transform.position, weaponData);
                targ.SetDamage(0, value, 0, weaponData.OnlyShieldDamage);
                break;
            case ShipWeaponEffect.DamageTarget.Crew:
                SetDamageEffects(targ.gameObject, transform.position, weaponData);
                targ.SetDamage(0, 0, value, weaponData.OnlyShieldDamage);
                break;
            default:
                BaseDamage();
                break;
        }
    }

    private void BaseDamage()
    {
        SetDamageEffects(targ.gameObject, transform.position, weaponData);
        targ.SetDamage(weaponData.HpDamage, weaponData.ShieldDamage, weaponData.CrewDamage, weaponData.OnlyShieldDamage);
    }

    public override void BuildGraphics(ShipWeaponData wp)
    {
        var img = DataLoader.LoadSprite(wp.BulletEffect, AssetBundleType.ships);
        m_Graphics.sprite = img;
    }

    public override void SetEffectObjectDestructor()
    {
        // The rocket is removed through its sprite's off-camera event; the handler unsubscribes
        // itself before the base destroys it.
        var onObj = m_Graphics.gameObject.AddComponent<OnBecameInvisibleObject>();
        onObj.Action_OutFromCamera += DestroyThisGameObject;
    }

    public override void DestroyThisGameObject()
    {
        var onObj = m_Graphics.gameObject.GetComponent<OnBecameInvisibleObject>();
        onObj.Action_OutFromCamera -= DestroyThisGameObject;
        base.DestroyThisGameObject();
    }
}
