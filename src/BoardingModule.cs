/*
 * Sends a boarding craft from its own ship to a shieldless enemy and then fights that ship's crew.
 * Activating the module subscribes selectEnemy to game input. A Select on an AI ship with no
 * shield left stores that ship as the target and starts flyRoutine, but only when this ship's
 * GetCrew(50) call returns true. flyRoutine steers the detached craft until OnTriggerEnter2D
 * touches the target; that handler stops the flight, attaches the craft to the target's graphics,
 * plays the hit effect and starts fightingRoutine. The target field is shared by all three steps
 * and must be set before either coroutine runs.
 */
using UnityEngine;
using System.Collections;

public class BoardingModule : ShipModule_Base
{
    [SerializeField] ShipObject m_Ship;
    /// <summary>
    /// Set only in selectEnemy; both coroutines and the trigger check read it.
    /// </summary>
    GameObject target;

    [SerializeField] Transform m_graphics;

    [SerializeField] GameObject m_engineEffect;

    [SerializeField] GameObject m_hitEffect;

    void Start()
    {
        // The module is built under its own ship, which a prefab cannot reference, and is used
        // from its button like the other active modules.
        m_Ship = transform.root.GetComponent<ShipObject>();
        UIController.Action_SetModuleStatus += SelectModule;
    }

    public override void ActivateModule()
    {
        // Subscribed on activation and removed on deactivation, so clicks reach selectEnemy only
        // while the module is active.
        GameInput.Action_GameAction += selectEnemy;
    }

    public override void DeactivateModule()
    {
        GameInput.Action_GameAction -= selectEnemy;
    }

    void selectEnemy(InputController.InputGameAction act, MapCell_Base cell, GameObject obj, bool isHorizontal)
    {
        if(act != InputController.InputGameAction.Select || obj == null)
        {
            return;
        }

        AI_BaseMachine enemy = obj.GetComponent<AI_BaseMachine>();
        if(enemy != null)
        {
            // Assumes the AI object also carries a ShipObject.
            ShipObject ship = obj.GetComponent<ShipObject>();
            if(ship.Shield <= 0 && m_Ship.GetCrew(50))
            {
                target = obj;
                // Started by name so that StopCoroutine with the same string can end it; Unity
                // stops a string-started coroutine only through the string overload.
                StartCoroutine("flyRoutine");
            }
        }
    }

    IEnumerator flyRoutine()
    {
        m_engineEffect.SetActive(true);
        // Gives the detached craft a physics body so its 2D trigger contacts are reported to
        // OnTriggerEnter2D.
        gameObject.AddComponent<Rigidbody2D>();
        // Detaching from the ship lets the craft move in world space, independently of its own
        // ship.
        transform.parent = null;

        while(true)
        {
            // Moves forward along its right axis at one world unit per second.
            transform.Translate( transform.right * Time.deltaTime, Space.World);

            Vector3 vectorToTarget = target.transform.position - transform.position;
            // Heading to the target in degrees; for a target straight above, Atan2(1, 0) gives 90,
            // which turns the right axis to point up.
            float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
            Quaternion targetRotation = Quaternion.AngleAxis(angle, Vector3.forward);
            // Turns only part of the way each frame, at five times the frame time, so the craft
            // curves toward the target instead of snapping. The loop never ends on its own;
            // OnTriggerEnter2D stops it.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 5);
            yield return null;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Compares the hit collider's root object, so any child collider of the target ship counts
        // and contacts with other ships are ignored.
        if(other.transform.root.gameObject == target)
        {
            m_engineEffect.SetActive(false);
            Destroy(GetComponent<Rigidbody2D>());
            StopCoroutine("flyRoutine");

            SpaceshipBridge_Base bridge = target.GetComponent<SpaceshipBridge_Base>();

            // Parenting to the target's graphics carries the craft along as that ship moves.
            transform.parent = bridge.Graphics.transform;
            StartCoroutine(fightingRoutine());

            m_hitEffect.SetActive(true);

            System.Collections.Generic.List<ParticleSystem> systems = new System.Collections.Generic.List<ParticleSystem>();
            systems.Add(m_hitEffect.GetComponent<ParticleSystem>());
            // GetComponentsInChildren also returns the root's own system, so it is listed twice;
            // this does not change the maximum.
            systems.AddRange(m_hitEffect.GetComponentsInChildren<ParticleSystem>());

            float maxLifetime = 0;
            foreach(ParticleSystem ps in systems)
            {
                if(maxLifetime < ps.main.startLifetime.constantMax)
                {
                    maxLifetime = ps.main.startLifetime.constantMax;
                }
            }
            // Destroyed once the longest start lifetime has passed; with lifetimes of 1.5 and 3
            // seconds, the effect is removed after 3 seconds.
            Destroy(m_hitEffect, maxLifetime);
        }
    }

    IEnumerator fightingRoutine()
    {
        ShipObject ship = target.GetComponent<ShipObject>();
        // Boarding strength. Every round subtracts the target's CrewPower, so a target with
        // CrewPower 10 ends the fight after five rounds, about 2.5 seconds.
        int boardingCrew = 50;
        while(true)
        {
            if(ship.Crew <= 0 || boardingCrew <= 0)
            {
                break;
            }
            // Each round damages only the target's crew, using this ship's CrewPower.
            ship.SetDamage(0, 0, m_Ship.CrewPower, false);
            boardingCrew -= ship.CrewPower;
            yield return new WaitForSeconds(0.5f);
        }

        // Only a crewless target is disabled: its movement is stopped, then its AI and bridge are
        // removed. Otherwise the fight just ends.
        if(ship.Crew <= 0)
        {
            Destroy(target.GetComponent<AI_BaseMachine>());
            target.GetComponent<SpaceshipBridge_Base>().StopMovement(true);
            Destroy(target.GetComponent<SpaceshipBridge_Base>());
        }

        // Removes this component only; the craft's GameObject stays attached to the target.
        Destroy(this);
    }
}
