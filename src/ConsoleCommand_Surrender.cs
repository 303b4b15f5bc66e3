/*
 * Makes a clicked ship surrender. StartCommand waits for a left click, raycasts under the cursor
 * and calls Surrender on the hit object's SpaceshipBridge_Base, if there is one. Surrender grays
 * the ship and weapon sprites and marks the ship as not a target. It then destroys the bridge and
 * controller components and attaches the "Ships/UI_Surrended" prefab to the bridge's object.
 */
using UnityEngine;

public class ConsoleCommand_Surrender : ConsoleCommandBase
{

    public override void StartCommand()
    {
        m_resultText = "Select object";
        DebugConsole.Instance.Action_Console(this);
        StartCoroutine(waitObject());
    }

    private System.Collections.IEnumerator waitObject()
    {
        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }

            yield return null;
        }

        var target = raycastScene();
        if (target)
        {
            // Clicks on objects without a bridge do nothing.
            SpaceshipBridge_Base bridge = target.GetComponent<SpaceshipBridge_Base>();
            if (bridge)
            {
                Surrender(bridge);
            }

        }
    }

    /// <summary>
    /// The surrender itself, also used by an enemy ship that gives up (AI_BaseMachine).
    /// </summary>
    public static void Surrender(SpaceshipBridge_Base bridge)
    {
        // Requires a SpriteRenderer on bridge.Graphics, a WeaponSlots_Base on the bridge's object
        // and a SpriteRenderer on each present weapon.
        var graphics = bridge.Graphics.GetComponent<SpriteRenderer>();
        graphics.color = Color.gray;

        var weaponSlots = bridge.gameObject.GetComponent<WeaponSlots_Base>();
        foreach (var wp in weaponSlots.Weapon)
        {
            // An empty slot has no weapon to gray.
            if (!wp)
                continue;
            var wpSprite = wp.gameObject.GetComponent<SpriteRenderer>();
            wpSprite.color = Color.gray;
        }

        bridge.Ship.IsNotTarget = true;
        // Destroy takes effect at the end of the frame, so bridge.GetComponent and
        // bridge.transform still work on the lines below.
        Destroy(bridge);
        // Removes the enemy or player controller as well as the bridge.
        Destroy(bridge.GetComponent<EnemyController>());
        Destroy(bridge.GetComponent<PlayerController_Base>());

        //// new bridge
        var newBridgeResource = Instantiate(Resources.Load("Ships/UI_Surrended") as GameObject);
        // Only components are destroyed, not the ship's object, so the prefab can still be
        // parented to that transform. Setting parent keeps the world position, so localPosition is
        // then zeroed to center the prefab on the bridge.
        newBridgeResource.transform.parent = bridge.transform;
        newBridgeResource.transform.localPosition = Vector3.zero;
    }

    private GameObject_Base raycastScene()
    {
        GameObject_Base target = null;

        var pos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
        RaycastHit2D hit = Physics2D.Raycast(pos, Camera.main.transform.forward);

        if (hit)
        {
            // The target is read from the nearest Rigidbody2D on the hit object or its parents, so
            // clicks on child colliders still reach the ship.
            Rigidbody2D owner = hit.transform.gameObject.GetComponentInParent(typeof(Rigidbody2D)) as Rigidbody2D;
            if (!owner)
            {
                owner = hit.transform.gameObject.GetComponent<Rigidbody2D>();
            }

            if (!owner)
            {
                return null;
            }

            target = owner.gameObject.GetComponent<GameObject_Base>();
        }

        return target;
    }



}
