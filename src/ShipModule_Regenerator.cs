/*
 * Active module that trades crew for hull. Every second for m_ReenerationTime seconds it removes
 * m_crewLoose crew and restores m_hpRegen HP, then deactivates and recharges for m_ChargingTime.
 * Start uses the same ready-or-charge check as the other timed modules and reports status to the
 * UI. regenerationCoroutine is the shared handle: ActivateModule checks it to refuse a second run,
 * and DeactivateModule stops and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipModule_Regenerator : ShipModule_Base
{
    [SerializeField]
    int m_hpRegen;
    [SerializeField]
    float m_crewLoose;

    [SerializeField]
    int m_ChargingTime;

    [SerializeField]
    int m_ReenerationTime;

    [SerializeField]
    string _effect;
    
    float _chargeTimePassed = 0;
    Coroutine regenerationCoroutine = null;
    bool _isActive = false;
    GameObject effectPrefab;

    private void Awake()
    {
        currentStatus = ModuleStatus.ready;
    }

    IEnumerator Start()
    {
        effectPrefab = DataLoader.LoadGameObject(_effect, AssetBundleType.effects);
        UIController.Action_SetModuleStatus += SelectModule;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);
        if (ShipModuleChargeModules.IsCharged (transform)) {
			CurrentStatus = ModuleStatus.ready;
		}
		else {
			 DeactivateModule ();
		}
		UIController.Action_SetModuleStatus (ShipID, ID, CurrentStatus, 0);
    }
	
	void OnDestroy()
	{
		UIController.Action_SetModuleStatus -= SelectModule;
	}

    public override void ActivateModule()
    {
        // While a process is running, reactivation does nothing until DeactivateModule clears the
        // handle.
        if (regenerationCoroutine != null)
        {
            return;
        }

        base.ActivateModule();

        regenerationCoroutine = StartCoroutine(RegenerationProcess(true));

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
        // Stopping here also covers deactivation before the countdown ends, so regeneration does
        // not continue during charging.
        if (regenerationCoroutine != null)
        {
            StopCoroutine(regenerationCoroutine);
            regenerationCoroutine = null;
        }

        StartCoroutine(ChargingCoroutine(true, m_ChargingTime));
    }

    IEnumerator RegenerationProcess(bool isStart)
    {
        if (isStart)
        {
            inActionTimer = m_ReenerationTime;
        }
        
        while (inActionTimer > 0)
        {
            GameObject_Base ship = transform.root.gameObject.GetComponent<GameObject_Base> ();

            UIController.Action_SetModuleStatus(ShipID, ID,  CurrentStatus, inActionTimer);

            // Crew loss is truncated and floored at zero: crew 10 with m_crewLoose 1.5 gives
            // (int)8.5 = 8. HP is capped at MaxHP: 95 + 10 with MaxHP 100 gives 100.
            ship.Crew = Mathf.Max (0, (int)(ship.Crew - m_crewLoose));
            ship.HP = Mathf.Min(ship.MaxHP, ship.HP + m_hpRegen)	;

            inActionTimer--;

            yield return new WaitForSeconds(1);
        }
		
		// Reaching zero ends the active phase the same way a manual deactivation does, and
		// charging starts.
		DeactivateModule ();
    }
}
