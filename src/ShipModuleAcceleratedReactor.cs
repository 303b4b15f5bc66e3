/*
 * On start, moves this module onto the bridge's graphics at zero local offset, waits one
 * end-of-frame plus 0.02 seconds, and then activates once. Activation adds m_SpeedBoost to the
 * root motor and attaches an ExplosionDamage component. That component gets this module's damage,
 * radius and explosion name, with OnStart off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipModuleAcceleratedReactor : ShipModule_Base
{
    [SerializeField] string m_Explosion;
    [SerializeField][Header("Kamikaze parameters")][Range(0,100)] int m_SpeedBoost = 15;
    [SerializeField] int m_Damage = 100;
    [SerializeField] float m_Radius = 2f;

    private IEnumerator Start () {
        var bridge = transform.root.GetComponent<SpaceshipBridge_Base>();
        transform.parent = bridge.Graphics.transform;
        transform.localPosition = Vector3.zero;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);
        ActivateModule();
    }

    public override void ActivateModule()
    {
        var motor = transform.root.GetComponent<Motor_Base>();
        motor.SpeedBoost.Add(m_SpeedBoost);
        var baseObject = transform.root.GetComponent<GameObject_Base>();
        var kamikaze = gameObject.AddComponent<ExplosionDamage>();
        kamikaze.OnStart = false;
        kamikaze.BaseObject = baseObject;
        kamikaze.Damage = m_Damage;
        kamikaze.DamageRadius = m_Radius;
        kamikaze.Explosion = m_Explosion;
        // The base is called last, so the speed boost and the ExplosionDamage setup are applied
        // even when the base finds no uses left and returns early.
        base.ActivateModule();
    }
}
