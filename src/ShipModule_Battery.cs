/*
 * Adds m_EnergyBoost to the root ship's generator maximum shortly after the first frame ends, then
 * pushes a zero value for each of the four generator types. Ships without a PlayerGenerator on the
 * root are left unchanged and spend no use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipModule_Battery : ShipModule_Base
{
    [SerializeField][Header("Reload parameters")] int m_EnergyBoost = 1;

    IEnumerator Start () {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);
        ActivateModule();
    }

    public override void ActivateModule()
    {
        var generator = transform.root.GetComponent<PlayerGenerator>();
        if (!generator)
            return;
        generator.MaxEnergy += m_EnergyBoost;
        // Each of the four generator types is reported as 0 after the maximum changes.
        PlayerGenerator.Action_SetGeneratorValue(GeneratorType.engine, 0);
        PlayerGenerator.Action_SetGeneratorValue(GeneratorType.sensor, 0);
        PlayerGenerator.Action_SetGeneratorValue(GeneratorType.shield, 0);
        PlayerGenerator.Action_SetGeneratorValue(GeneratorType.weapon, 0);
        base.ActivateModule();
    }
}
