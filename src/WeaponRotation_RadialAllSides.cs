/*
 * Rotates a weapon by increments added to its current rotation, so calls accumulate; target
 * positions are ignored.
 */
using UnityEngine;

public class WeaponRotation_RadialAllSides : WeaponRotation
{
    public override void UpdateRotation(Transform target, ShipWeaponData data)
    {
        // Null data or a zero DeviationAngle leaves the rotation unchanged.
        if (data == null)
        {
            return;
        }
        if (data.DeviationAngle != 0)
        {
            UpdateRotation(data.DeviationAngle);
            return;
        }
    }

    public override void UpdateRotation(Transform target)
    {
        // Needs WeaponData to be set.
        UpdateRotation(WeaponData.FixedRotationAngleStep);
    }

    public override void UpdateRotation(int angle)
    {
        transform.Rotate(0, 0, angle);
    }
}
