/*
 * Spreads a volley across a fan around the aim direction. The Transform overload aims at the
 * target, stores that angle and resets the shot counter. Each two-argument call then places the
 * next shot in the fan.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponRotation_FanShaped : WeaponRotation
{
    public ShipObject Ship;

    private int counter = 0;
    private int baseAngle;

    public override void UpdateRotation(Transform target, ShipWeaponData data)
    {
        int shotRemix = 1;
        // Offsets start at -bound in DeviationAngle steps, plus baseShipAngle. DeviationAngle 10
        // and ShotsCount 3 give bound 15 and offsets -15, -5, 5.
        int bound = data.DeviationAngle * data.ShotsCount / 2;
        int baseShipAngle = 0;
        if (Ship)
        {
            baseShipAngle = (int)Ship.Bridge.Graphics.transform.rotation.z;
        }
        UpdateRotation(data.DeviationAngle * counter * shotRemix - bound + baseShipAngle);
        shotRemix *= -1;
        counter++;
    }

    public override void UpdateRotation(Transform target)
    {
        counter = 0;
        if (target)
        {
            lastTargetTransform = target;
        }
        base.UpdateRotation(target);
        baseAngle = (int)transform.eulerAngles.z;
        if (updateCoroutine == null)
        {
            updateCoroutine = StartCoroutine(UpdateCoroutine());
        }
    }

    public override void UpdateRotation(int angle)
    {
        // The stored aim angle plus the offset, minus the bridge graphics' world Z angle, becomes
        // the local Z angle.
        float result = baseAngle + angle - (Ship ? Ship.Bridge.Graphics.transform.rotation.eulerAngles.z : 0f);
        transform.localEulerAngles = new Vector3(0f, 0f, result);
    }

    public override IEnumerator UpdateCoroutine()
    {
        while (lastTargetTransform != null)
        {
            Vector3 dir = lastTargetTransform.position - transform.position;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            yield return null;
        }
        updateCoroutine = null;
    }
}
