/*
 * Passive module that adds m_DamageProtectBoost to one of the root ship's three booster lists,
 * chosen by m_Target, then runs the base activation. It activates at the end of the first frame
 * plus 0.02 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShipModule_ProtectFromDamage : ShipModule_Base
{   
    [SerializeField]
    [Header("Protect parameters")]
    ProtectTarget m_Target;
    [SerializeField]
    int m_DamageProtectBoost = 1;

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);
        ActivateModule();
    }
    
    public override void ActivateModule()
    {
        
         // Each ActivateModule call adds one more entry and nothing here removes it. The owner is
         // the GameObject_Base on the hierarchy root.
         GameObject_Base protectModuleOwner = transform.root.GetComponent<GameObject_Base> ();

        switch (m_Target)
        {
            case ProtectTarget.Shield:
                protectModuleOwner.ShieldDamageBoosters.Add (m_DamageProtectBoost);
                break;
            case ProtectTarget.Crew:
                protectModuleOwner.CrewDamgeBooster.Add(m_DamageProtectBoost);
                break;
            case ProtectTarget.HP:
                protectModuleOwner.HPDamgeBooster.Add(m_DamageProtectBoost);
                break;
        }

        base.ActivateModule();
    }

    public enum ProtectTarget
    {
        Shield,
        HP,
        Crew
    }
}
