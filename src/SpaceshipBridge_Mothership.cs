/*
 * Player bridge for the mothership, whose selection radius grows with the sensor generator and
 * whose shields follow the shield generator. InitializeBridge subscribes UpdateEffect to generator
 * changes and OnDestroy removes it, so the handler runs only between the two.
 */
using System;
using UnityEngine;

public class SpaceshipBridge_Mothership : SpaceshipBridge_Player
{

    public override void InitializeBridge()
    {
        base.InitializeBridge();
        PlayerGenerator.Action_GeneratorChanged += UpdateEffect;
    }

    private void OnDestroy()
    {
        PlayerGenerator.Action_GeneratorChanged -= UpdateEffect;
    }

    /// <summary>
    /// Adds the sensor upgrade's percentage to the base range: base 10 with range 25 gives 10 +
    /// 0.25 * 10 = 12.5, and dividing by 100f keeps the fraction.
    /// </summary>
    private float CalculateRadius(float baseRange)
    {
        int sourses, range;
        PlayerUpgrade.GetSensorUpgrade(PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.sensor), out sourses, out range);
        float currentRadius = baseRange + range / 100f * baseRange;
        return currentRadius;
    }
    public override void SelectEffect(bool isActive)
    {
        if (route.Count > 1)
        {
            DestignationEffect.SetActive(isActive);
        }
        SelectionEffect.SetRadiusEffect(isActive, CalculateRadius(Ship.Range));
    }

    private void UpdateEffect(GeneratorType type, int val, int free, bool over)
    {
        // Generator events that arrive while no ship is set are ignored.
        if (!Ship)
            return;

        switch (type)
        {
            case GeneratorType.sensor:
                SelectionEffect.UpdateRadiusEffect(CalculateRadius(Ship.Range));
                break;
            case GeneratorType.shield:
                (Ship as ShipObject_Mothership).ChargeShiled(val);
                break;
        }
    }

}
