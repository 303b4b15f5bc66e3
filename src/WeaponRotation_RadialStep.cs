/*
 * Steps a weapon's rotation by increments that accumulate across calls, ignoring where the target
 * is.
 */
using UnityEngine;

public class WeaponRotation_RadialStep : WeaponRotation
{
    public override void UpdateRotation(Transform target, ShipWeaponData data)
    {
        if (data == null)
        {
            return;
        }
        if (data.DeviationAngle != 0)
        {
            UpdateRotation(data.DeviationAngle);
            return;
        }
        // With a zero DeviationAngle, the cast selects the Transform overload, which steps by
        // WeaponData's FixedRotationAngleStep.
        UpdateRotation((Transform)null);
    }

    public override void UpdateRotation(Transform target)
    {
        UpdateRotation(WeaponData.FixedRotationAngleStep);
    }

    public override void UpdateRotation(int angle)
    {
        transform.Rotate(0, 0, angle);
    }
}
