/*
 * Turns a weapon to face a target. The two-argument UpdateRotation remembers the target and starts
 * a coroutine that re-aims every frame until the target is gone, while the Transform overload aims
 * once. Subclasses override these for fixed or stepped rotation.
 */
using System.Collections;
using UnityEngine;

public class WeaponRotation : MonoBehaviour
{
    protected Transform lastTargetTransform;
    protected Coroutine updateCoroutine;
    protected ShipWeaponData weaponData;

    public ShipWeaponData WeaponData 
    {
        get
        {
            return weaponData;
        }
        set 
        {
            weaponData = value;
        }
    }

    public virtual void UpdateRotation(Transform target, ShipWeaponData data)
    {
        // A null target keeps the remembered one. A coroutine starts only on an active object with
        // none running.
        if (target)
        {
            lastTargetTransform = target;
        }
        if (gameObject.activeInHierarchy && updateCoroutine == null)
        {
            updateCoroutine = StartCoroutine(UpdateCoroutine());
        }
    }

    public virtual void UpdateRotation(Transform target)
    {
        if (!target)
        {
            return;
        }
        Vector3 direction = target.position - transform.position;
        // Points the +x axis at the target: direction (0,1) gives 90 degrees about Z.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    public virtual void UpdateRotation(int angle)
    {
    }

    // Deactivation stops the follow coroutine, so its handle is cleared to let the next aim start one.
    private void OnDisable()
    {
        updateCoroutine = null;
    }

    public virtual IEnumerator UpdateCoroutine()
    {
        // Ends once the transform is destroyed or null, and clears the handle so a later call can
        // restart it.
        while (lastTargetTransform != null)
        {
            UpdateRotation(lastTargetTransform);
            yield return null;
        }
        updateCoroutine = null;
    }
}
