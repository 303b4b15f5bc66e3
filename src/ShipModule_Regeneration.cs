/*
 * Timed shield-recharge module. Start subscribes SelectModule to the UI status event, waits
 * briefly, then marks the module ready or, when it is not charged, deactivates it so charging
 * begins. ActivateModule runs RegenerateCoroutine, which adds m_Regeneration to the ship's
 * ShieldChargeBonus for m_RegenerationTime seconds and reports the countdown each second. It then
 * removes the bonus and deactivates, which starts the m_ChargingTime charge. A one-off visual
 * effect is attached to the ship's graphics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShipModule_Regeneration : ShipModule_Base
{
    [SerializeField]
    [Header("Regeneration parameters")]
    RegenerationTarget m_RegenerateTarget = RegenerationTarget.Shield;
    [SerializeField]
    int m_Regeneration = 2;
    [SerializeField]
    RegenerationTarget m_DamageTarget;
    [SerializeField]
    int m_Damage;
    [SerializeField]
    int m_RegenerationTime;
    [SerializeField]
    int m_ChargingTime;

    [SerializeField]
    string _effect;
    GameObject effectPrefab;
    
	IEnumerator Start ()
    {
        effectPrefab = DataLoader.LoadGameObject(_effect, AssetBundleType.effects);

		UIController.Action_SetModuleStatus += SelectModule;
		
		yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);

        if (	ShipModuleChargeModules.IsCharged (transform)	) {
			CurrentStatus = ModuleStatus.ready;
		}
		else {
			 DeactivateModule ();
		}

		UIController.Action_SetModuleStatus (ShipID, ID, CurrentStatus, 0);
	}

	void OnDestroy()
	{
		// Removes the handler added in Start so the event no longer calls this module after it is
		// destroyed.
		UIController.Action_SetModuleStatus -= SelectModule;
	}

    public override void ActivateModule()
    {
        base.ActivateModule();

        StartCoroutine(RegenerateCoroutine(true));

        if (effectPrefab)
        {
            GameObject effct = Instantiate(effectPrefab, transform.position, transform.rotation);

            GameObject_Base ship = transform.root.gameObject.GetComponent<GameObject_Base> ();
            SpriteRenderer graphics = ship.GetComponent<SpaceshipBridge_Base>().Graphics.GetComponent<SpriteRenderer>();

            if (ship != null && graphics != null)
            {
                effct.transform.SetParent(graphics.transform);
                effct.transform.localPosition = Vector3.zero;
            }

            effct.AddComponent<SoundObject>();
            List<ParticleSystem> parts = new List<ParticleSystem>();
            parts.Add(effct.GetComponent<ParticleSystem>());
            // GetComponentsInChildren also returns the root's own system, so that one is counted
            // twice without changing the maximum. The effect is destroyed after the longest start
            // lifetime; for example, lifetimes of 1.5 and 2 seconds give 2.
            parts.AddRange(effct.GetComponentsInChildren<ParticleSystem>());
            float time = 0;
            foreach (ParticleSystem p in parts)
            {
                if (time < p.main.startLifetime.constantMax)
                {
                    time = p.main.startLifetime.constantMax;
                }
            }

            Destroy(effct, time);
        }
    }

    public override void DeactivateModule()
    {
        base.DeactivateModule();

        StartCoroutine(ChargingCoroutine(true, m_ChargingTime));
    }

    IEnumerator RegenerateCoroutine(bool isStart)
    {
        if (isStart)
        {
            inActionTimer = m_RegenerationTime;
        }

        GameObject_Base ship = transform.root.gameObject.GetComponent<GameObject_Base> ();

        // Only the Shield target changes anything; with HP, Crew or none the module just counts
        // down.
        switch (m_RegenerateTarget)
        {
            case RegenerationTarget.Shield:
                ship.ShieldChargeBonus.Add (m_Regeneration);
                break;
        }

        // Counts down from m_RegenerationTime; for example, 3 reports 3, 2 and 1 one second apart.
        // A value of 0 or less skips the loop and removes the bonus at once.
        while(inActionTimer > 0)
        {
            UIController.Action_SetModuleStatus(ShipID, ID,  CurrentStatus, inActionTimer);
            inActionTimer--;
            yield return new WaitForSeconds(1);
        }
        
        // Removes the same value added above, so the bonus lasts only for the countdown.
        switch (m_RegenerateTarget)
        {
            case RegenerationTarget.Shield:
                ship.ShieldChargeBonus.Remove (m_Regeneration);
                break;
        }
		
		DeactivateModule ();
    }

    public enum RegenerationTarget
    {
        none,
        HP,
        Shield,
        Crew
    }
}
