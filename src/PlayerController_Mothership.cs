/*
 * The mothership's controller. It fixes the ship ID at 0 after base initialization, then, after a
 * 0.25-second delay, tells the bridge every frame to shoot at the current target. Accuracy and
 * range bonuses are recomputed on each attempt from the current sensor generator level.
 */
using UnityEngine;
using System.Collections;

public class PlayerController_Mothership : PlayerController_Base
{
    public override void InitializeShip()
    {
        base.InitializeShip();

        m_ID = 0;
    }

    public override IEnumerator PlayerControlRoutine()
    {
        yield return new WaitForSeconds(0.25f);

        while (true)
        {
            int accuracyBonus = 0;
            int rangeBonus = 0;
            PlayerUpgrade.GetSensorUpgrade(PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.sensor), out accuracyBonus, out rangeBonus);
            Bridge.Shoot(currentTarget, accuracyBonus, rangeBonus);
            yield return null;
        }
    }
}
