/*
 * Drives a shell that flies in a straight line. SetEffect fixes its Rigidbody2D velocity once. A
 * trigger contact then goes through Damage, which applies corrected or base damage to the hit
 * GameObject_Base, spawns effects and destroys the shell. A shell with neither a target nor the
 * any-target flag loses its collider and is removed when its sprite leaves the camera. Colliders
 * overlapping the spawn point are recorded at Start, and any-target shells skip them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WeaponEffect_Gun : WeaponEffect_Base
{
    [SerializeField]
    private SpriteRenderer m_Graphics;

    void Start()
    {
        // Colliders within 0.1 units of the spawn point go into the shared startColliders list,
        // which OnTriggerEnter2D checks for any-target shells.
        startColliders = Physics2D.OverlapCircleAll(transform.position, 0.1f).ToList(); 
    }

    public override void SetEffect(GameObject_Base target, Transform point, ShipWeaponData wp)
    {
        base.SetEffect(target, point, wp);
        Rigidbody2D rig = GetComponent<Rigidbody2D>();
        rig.velocity = GetVelocity();
        if (!target && !weaponData.IsAnyTarget)
        {
            Destroy(GetComponent<Collider2D>());
            SetEffectObjectDestructor();
        }
    }

    private Vector2 GetVelocity()
    {
        // Any-target shells, or shells with no target point, fly along their own +x axis; others
        // fly at the normalized vector to the point. Example: from (0,0) toward (3,4) at
        // ShellSpeed 10 the velocity is (6,8).
        if (weaponData.IsAnyTarget || !targetPoint)
        {
            return transform.right * weaponData.ShellSpeed;
        }
        return ((Vector2)targetPoint.transform.position - (Vector2)transform.position).normalized * weaponData.ShellSpeed;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Colliders tagged shipBound are ignored, as is any collider whose root has no
        // Rigidbody2D.
        if (other.tag != "shipBound")
        {
            Rigidbody2D rig = other.gameObject.transform.root.gameObject.GetComponent<Rigidbody2D>();
            if (!rig)
            {
                return;
            }
            GameObject targetRoot = rig.transform.root.gameObject;
            // Any-target shells hit the first root with a GameObject_Base they touch and replace
            // target with it; other shells react only to their assigned target's root.
            if (weaponData.IsAnyTarget)
            {
                if (startColliders.Contains(other))
                {
                    return;
                }
                target = targetRoot.GetComponent<GameObject_Base>();
                if (target)
                {
                    Damage();
                }
            }
            else
            {
                if (target && targetRoot == target.gameObject)
                {
                    Damage();
                }
            }
        }
    }

    private void Damage()
    {
        int value; ShipWeaponEffect.DamageTarget type;
        // When DamageCorrection yields a value and channel, the value fills the matching HP,
        // shield or crew argument with the others zero; any other channel or a false result falls
        // back to BaseDamage.
        if (DamageCorrection(out value, out type))
        {
            GameObject_Base gmo = target.GetComponent<GameObject_Base>();
            // Without a GameObject_Base the shell is not destroyed and keeps flying.
            if (!gmo)
            {
                return;
            }
            switch (type)
            {
                case ShipWeaponEffect.DamageTarget.HP:
                    gmo.SetDamage(value, 0, 0, weaponData.OnlyShieldDamage);
                    SetDamageEffects(target.gameObject, transform.position, weaponData);
                    SetHitEffect(weaponData);
                    Destroy(gameObject);
                    break;
                case ShipWeaponEffect.DamageTarget.Shield:
                    gmo.SetDamage(0, value, 0, weaponData.OnlyShieldDamage);
                    SetDamageEffects(target.gameObject, transform.position, weaponData);
                    SetHitEffect(weaponData);
                    Destroy(gameObject);
                    break;
                case ShipWeaponEffect.DamageTarget.Crew:
                    gmo.SetDamage(0, 0, value, weaponData.OnlyShieldDamage);
                    SetDamageEffects(target.gameObject, transform.position, weaponData);
                    SetHitEffect(weaponData);
                    Destroy(gameObject);
                    break;
                default:
                    BaseDamage();
                    break;
            }
        }
        else
        {
            BaseDamage();
        }
    }

    private void BaseDamage()
    {
        GameObject_Base go = target.GetComponent<GameObject_Base>();
        if (go)
        {
            // Applies all three weaponData amounts; the shell is destroyed only when a
            // GameObject_Base was found.
            go.SetDamage(weaponData.HpDamage, weaponData.ShieldDamage, weaponData.CrewDamage, weaponData.OnlyShieldDamage);
            SetDamageEffects(target.gameObject, transform.position, weaponData);
            SetHitEffect(weaponData);
            Destroy(gameObject);
        }
    }

    public override IEnumerator LookRotation()
    {
        // Waits a frame and faces the target point, then after 0.1 seconds re-aims along the
        // displacement since the recorded position.
        yield return null;
        Vector2 pos = transform.position;
        if (targetPoint)
        {
            transform.rotation = Quaternion.LookRotation((Vector2)targetPoint.transform.position - (Vector2)transform.position);
        }
        yield return new WaitForSeconds(0.1f);
        transform.rotation = Quaternion.LookRotation((Vector2)transform.position - pos);
        var graphics = GetComponentInChildren<SpriteRenderer>();
        if (graphics)
        {
            // A copy of the first child sprite is parented to the shell and tilted to 90 degrees
            // about X.
            SpriteRenderer graphicsCopy = Instantiate(graphics, transform);
            graphicsCopy.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(90, graphicsCopy.gameObject.transform.localRotation.y, graphicsCopy.gameObject.transform.localRotation.z));
        }
    }

    public override void BuildGraphics(ShipWeaponData wp)
    {
        var img = DataLoader.LoadSprite(wp.BulletEffect, AssetBundleType.ships);
        m_Graphics.sprite = img;
    }

    public override void SetEffectObjectDestructor()
    {
        // The shell is removed through the sprite's off-camera event; DestroyThisGameObject
        // unsubscribes before the base destroys it.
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
