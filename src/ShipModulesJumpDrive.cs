/*
 * Adds m_ReloadBoost to the jump engine UI's ChargeBoost once, at the end of the first frame plus
 * 0.02 seconds, then runs the base activation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipModulesJumpDrive : ShipModule_Base 
{
    [SerializeField] [Header("Booster parameters")]
    int m_ReloadBoost = 1;
    
    IEnumerator Start ()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);
        ActivateModule();
    }

    public override void ActivateModule ()
    {
        JumpEngineUI.Instance.ChargeBoost.Add (m_ReloadBoost);
        
        base.ActivateModule ();
    }
}
