/*
 * Base component for the effect object of a fired weapon. SetEffect stores the weapon data, target
 * and aim point, calls the BuildGraphics hook, then turns the object toward the point one frame
 * later. DamageCorrection rolls whether the hit's total damage is moved into a single type.
 * SetDamageEffects attaches DamageEffect components to a hit object, and SetHitEffect spawns the
 * impact visuals.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponEffect_Base : MonoBehaviour
{
	protected ShipWeaponData weaponData;
	protected GameObject_Base target;
	protected Transform targetPoint;
	public float _radius;

	protected List<Collider2D> startColliders = new List<Collider2D>();
	
	public virtual void SetEffect(GameObject_Base target, Transform point, ShipWeaponData wp)
	{
		CloneData(wp);
		targetPoint = point;
		this.target = target;
		BuildGraphics(wp);
		StartCoroutine(LookRotation());
	}

	public virtual IEnumerator LookRotation()
	{
		// Waits one frame before aiming.
		yield return null;
		if (targetPoint && transform)
		{
			// The Vector2 difference becomes a Vector3 with z set to 0, so forward points at the
			// target within the plane.
			transform.rotation = Quaternion.LookRotation((Vector2)targetPoint.position - (Vector2)transform.position);
        }
	}

    public virtual void SetDamageEffects(GameObject target, Vector3 point, ShipWeaponData wp)
    {
        if (wp.Effects == null)
        {
            return;
        }

        foreach(ShipWeaponEffect effect in wp.Effects)
        {
            // Adds one DamageEffect per listed effect; each one decides in its own Start whether
            // it lands.
            DamageEffect de = target.AddComponent<DamageEffect>();
            de.WeaponEffect = effect;
        }
    }

    protected bool DamageCorrection(out int correctedDamage, out ShipWeaponEffect.DamageTarget type)
	{
		correctedDamage = 0;
		type = ShipWeaponEffect.DamageTarget.HP;
		// Returns false, leaving damage 0 and type HP, unless CheckShield is set and the chance
		// roll passes. The roll works as in DamageEffect.CheckChance.
		if(!weaponData.CheckShield)
		{
			return false;
		}
		if(Random.Range(0, 100) > weaponData.Chance)
		{
			return false;
		}
		// For example, HP 10, shield 5 and crew 0 with newTarget Shield give 15 as shield damage.
		// A newTarget not listed below leaves 0 and HP but still returns true.
		int dmg = weaponData.HpDamage + weaponData.ShieldDamage + weaponData.CrewDamage;
		switch(weaponData.newTarget)
		{
			case ShipWeaponEffect.DamageTarget.HP:
				correctedDamage = dmg;
				break;
			case ShipWeaponEffect.DamageTarget.Shield:
				correctedDamage = dmg;
				type = ShipWeaponEffect.DamageTarget.Shield;
				break;
			case ShipWeaponEffect.DamageTarget.Crew:
				correctedDamage = dmg;
				type = ShipWeaponEffect.DamageTarget.Crew;
				break;
			default:
				break;
		}


		if (weaponData.IgnoreEffects)
		{
            // Clears the stored weapon data's effect list, so SetDamageEffects called with this
            // data adds nothing.
            weaponData.Effects = new ShipWeaponEffect[0];
        }
        return true;
	}

	protected void CloneData(ShipWeaponData data)
	{
		weaponData = data;
	}

	public virtual void BuildGraphics(ShipWeaponData wp)
	{}

	public virtual void SetHitEffect(ShipWeaponData wp)
	{
		GameObject hitObj = DataLoader.LoadGameObject(wp.HitEffect, AssetBundleType.effects);
		if(!hitObj)
		{
			return;
		}
		GameObject result = Instantiate(hitObj, transform.position, transform.rotation);
		result.AddComponent<SoundObject>();
		List<ParticleSystem> ps = new List<ParticleSystem>();
		ps.Add(result.GetComponent<ParticleSystem>());
		ps.AddRange(result.GetComponentsInChildren<ParticleSystem>());
		float maxLife = 0;
		foreach (ParticleSystem p in ps)
        {
			if (p != null)
			{
                if (maxLife < p.main.startLifetime.constantMax)
                {
                    maxLife = p.main.startLifetime.constantMax;
                }
            }
		}
        // maxLife stays 0 when there are no particle systems, so the object is removed without
        // waiting.
        Destroy(result, maxLife);
    }

	public virtual void SetEffectObjectDestructor()
	{}

	public virtual void DestroyThisGameObject()
	{
		Destroy(gameObject);
	}
}
