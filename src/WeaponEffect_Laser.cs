/*
 * Fires an instant beam. SetEffect picks an endpoint, and BuildEffect finds what the beam strikes
 * and applies damage at once. It then draws a line sprite to the endpoint and moves the glow
 * there. SetHitEffect spawns particles at the endpoint. The beam and its line are destroyed after
 * 0.5 seconds. Any-target beams ray-cast for the first eligible ship, while others use the given
 * target or a temporary point.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponEffect_Laser : WeaponEffect_Base
{
    [SerializeField]
    private Transform m_Glow;

    private void FindSelfColliders()
    {
        // Colliders within 0.15 units ahead of the muzzle join startColliders, and the ray-cast in
        // BuildEffect then skips them.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, transform.right, 0.15f);
        foreach (var item in hits)
        {
            startColliders.Add(item.collider);
        }
    }

    private ShipObject _parent;

    public override void SetEffect(GameObject_Base target, Transform point, ShipWeaponData wp)
    {
        CloneData(wp);
        this.target = target;
        targetPoint = point;

        // Without a target a temporary endpoint is made, destroyed after 1 second. It is either
        // the given point pushed further by 1.5 times the muzzle-to-point vector, or 3 units ahead
        // when there is no point. Example: muzzle (0,0) and point (2,0) give an endpoint of (5,0).
        if (!target)
        {
            Transform newPoint = new GameObject(name = "LaserTargetPoint").transform;
            Destroy(newPoint.gameObject, 1f);
            if (point)
            {
                newPoint.position = point.position;
            }
            else
            {
                newPoint.position = transform.position + transform.right * 3;
            }
            targetPoint = newPoint;
            if (point)
                targetPoint.Translate((point.position - transform.position) * 1.5f);
        }
        BuildEffect(wp);
        SetHitEffect(weaponData);
        Destroy(gameObject, 0.5f);
    }

    private void BuildEffect(ShipWeaponData wp)
    {
        // Any-target beams drop the given target and start with an endpoint 15 units ahead, which
        // stays if nothing eligible is hit.
        if (wp.IsAnyTarget)
        {
            targetPoint = new GameObject().transform;
            target = null;
            targetPoint.transform.position = transform.position;
            targetPoint.Translate(transform.right * 15f);
            Destroy(targetPoint.gameObject, 0.5f);

            RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, transform.right);
            FindSelfColliders();
            foreach (var hit in hits)
            {
                // Skips the firing ship's own colliders, ships sharing the parent ship's tag, and
                // shipBound colliders; && binds tighter than ||, so shipBound is skipped even when
                // no ship is found.
                if (startColliders.Contains(hit.collider))
                {
                    continue;
                }
                ShipObject hitShip = hit.collider.GetComponent<ShipObject>();
                if (hitShip == null)
                {
                    hitShip = hit.collider.GetComponentInParent<ShipObject>();
                }
                _parent = GetComponentInParent<ShipObject>();
                if (hitShip != null && hitShip.gameObject.tag == _parent.gameObject.tag || hit.collider.tag == "shipBound")
                {
                    continue;
                }
                GameObject_Base gmo = hit.transform.root.gameObject.GetComponent<GameObject_Base>();
                // The first remaining hit whose root lacks a GameObject_Base ends the search with
                // the 15-unit endpoint kept. Otherwise the endpoint moves to the hit point and is
                // parented to the hit, so it follows that object.
                if (!gmo)
                {
                    break;
                }
                targetPoint.position = hit.point;
                targetPoint.transform.parent = hit.transform;
                target = gmo;
                break;
            }
        }
        // Damage is applied only once, when the beam is created, using the corrected value when
        // DamageCorrection supplies one.
        if (target)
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
        GameObject lineObject = SimpleLine.BuildLine(wp.BulletEffect, AssetBundleType.ships, transform, targetPoint, !wp.IsAnyTarget);
        // The line copies the glow's sorting layer and order so both draw together, and lives the
        // same 0.5 seconds as the beam.
        SpriteRenderer spriteHead = m_Glow.gameObject.GetComponent<SpriteRenderer>();
        SpriteRenderer spriteLaser = lineObject.GetComponent<SpriteRenderer>();
        spriteLaser.sortingLayerID = spriteHead.sortingLayerID;
        spriteLaser.sortingOrder = spriteHead.sortingOrder;
        Destroy(lineObject, 0.5f);
        m_Glow.transform.position = targetPoint.position;
    }

    private void CorrectedDamage(int value, ShipWeaponEffect.DamageTarget type)
    {
        GameObject_Base gmo = target.GetComponent<GameObject_Base>();
        if (gmo)
        {
            switch (type)
            {
                case ShipWeaponEffect.DamageTarget.HP:
                    gmo.SetDamage(value, 0, 0, weaponData.OnlyShieldDamage);
                    SetDamageEffects(target.gameObject, transform.position, weaponData);
                    break;
                case ShipWeaponEffect.DamageTarget.Shield:
                    gmo.SetDamage(0, value, 0, weaponData.OnlyShieldDamage);
                    SetDamageEffects(target.gameObject, transform.position, weaponData);
                    break;
                case ShipWeaponEffect.DamageTarget.Crew:
                    gmo.SetDamage(0, 0, value, weaponData.OnlyShieldDamage);
                    SetDamageEffects(target.gameObject, transform.position, weaponData);
                    break;
                default:
                    BaseDamage();
                    break;
            }
        }
    }

    private void BaseDamage()
    {
        target.GetComponent<GameObject_Base>().SetDamage(weaponData.HpDamage, weaponData.ShieldDamage, weaponData.CrewDamage, weaponData.OnlyShieldDamage);
        // Damage effects are placed at the beam's endpoint.
        SetDamageEffects(target.gameObject, targetPoint.position, weaponData);
    }

    public override void SetHitEffect(ShipWeaponData wp)
    {
        GameObject particles = DataLoader.LoadGameObject(wp.HitEffect, AssetBundleType.effects);
        if (!particles)
        {
            return;
        }
        GameObject instance = Instantiate(particles, targetPoint.position, targetPoint.rotation);
        if (!instance || !target)
        {
            return;
        }
        // With a target, the particles get a SoundObject and are parented to the target, so they
        // move with it.
        instance.AddComponent<SoundObject>();
        instance.transform.parent = target.transform;
        List<ParticleSystem> listPS = new List<ParticleSystem>();
        listPS.Add(instance.GetComponent<ParticleSystem>());
        listPS.AddRange(instance.GetComponentsInChildren<ParticleSystem>());
        // The instance lives for the longest startLifetime.constantMax among its own and child
        // particle systems, skipping missing ones. Example: lifetimes 0.5 and 1.2 give 1.2
        // seconds.
        float startlifetime = 0f;
        foreach (var ps in listPS)
        {
            if (ps != null && startlifetime < ps.main.startLifetime.constantMax)
            {
                startlifetime = ps.main.startLifetime.constantMax;
            }
        }
        Destroy(instance, startlifetime);
    }
}
