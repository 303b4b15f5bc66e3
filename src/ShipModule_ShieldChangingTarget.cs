/*
 * Targeted shield module. Activation starts SelectingTarget, which each frame follows the mouse,
 * keeps a rotating marker sprite at the cursor and polls for input. A left click on an occupied
 * cell or a ship passes the chosen ShipObject to ModuleTargeting. An Enemy-type module drains
 * _damage shield there and an Ally-type one restores it; either then plays an effect and
 * deactivates into an m_ChargingTime charge. A right click cancels back to ready.
 * selectingTargetCoroutine and the effects marker list are shared by the selection loop,
 * SelectTarget and UpdateEffect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShipModule_ShieldChangingTarget : ShipModule_Base
{

    [SerializeField]
    [Header("Louncher properties")]
    string m_TargetImage;
    [SerializeField]
    TargetType _targetType;
    [SerializeField]
    int _damage;
    [SerializeField]
    string _effect;
    [SerializeField]
    string _selfEffect;
    [SerializeField]
    float m_ChargingTime;

    /// <summary>
    /// Handle to the running selection loop; it is set to null whenever the loop ends, so
    /// SelectTarget only stops a live one.
    /// </summary>
    Coroutine selectingTargetCoroutine;
    Camera mainCamera;
    GameObject effectPrefab;
    GameObject selfEffct;
    
    /// <summary>
    /// Cells returned by the latest UpdateEffect query; when the list is empty, the marker is
    /// hidden.
    /// </summary>
    List<MapCell_Base> cells = new List<MapCell_Base>();
    /// <summary>
    /// Marker transforms, created on the first UpdateEffect call that has a cell and reused
    /// afterwards.
    /// </summary>
    List<Transform> effects = new List<Transform>();

    IEnumerator Start()
    {
        selfEffct = DataLoader.LoadGameObject(_selfEffect, AssetBundleType.effects);
        effectPrefab = DataLoader.LoadGameObject(_effect, AssetBundleType.effects);

        UIController.Action_SetModuleStatus += SelectModule;
        mainCamera = Camera.main;
        
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);

        if (ShipModuleChargeModules.IsCharged (transform)) {
			CurrentStatus = ModuleStatus.ready;
		}
		else {
			 DeactivateModule ();
		}

		UIController.Action_SetModuleStatus (ShipID, ID, CurrentStatus, 0);
    }

    void OnDestroy()
    {
        UIController.Action_SetModuleStatus -= SelectModule;
    }

    public override void ActivateModule()
    {
        base.ActivateModule();

        selectingTargetCoroutine = StartCoroutine (SelectingTarget ());

        // Sends the status set by the base activation to the UI, with a zero timer.
        UIController.Action_SetModuleStatus(ShipID, ID,  CurrentStatus, 0);
    }

    void ModuleTargeting(ShipObject target)
    {
        if (target != null)
        {
            // With TargetType.Enemy, both Enemy- and Player-tagged targets lose shield, floored at
            // zero: shield 3 with _damage 5 gives 0, and shield 10 gives 5.
            if ((target.gameObject.tag == "Enemy" && _targetType == TargetType.Enemy) ||
            (target.gameObject.tag == "Player" && _targetType == TargetType.Enemy))
            {
                if (target.Shield - _damage < 0)
                {
                    target.Shield = 0;
                }
                else
                {
                    target.Shield = target.Shield - _damage;
                }
                
                if (effectPrefab)
                {
                    // The hit effect plays at the target and lasts for the longest start lifetime
                    // among its particle systems. The p check skips the null entry that appears
                    // when the root has no ParticleSystem.
                    GameObject effct = Instantiate(effectPrefab, target.transform.position, target.transform.rotation);
                    effct.AddComponent<SoundObject>();
                    List<ParticleSystem> parts = new List<ParticleSystem>();
                    parts.Add(effct.GetComponent<ParticleSystem>());
                    parts.AddRange(effct.GetComponentsInChildren<ParticleSystem>());
                    float time = 0;
                    foreach (ParticleSystem p in parts)
                    {
                        if (p && time < p.main.startLifetime.constantMax)
                        {
                            time = p.main.startLifetime.constantMax;
                        }
                    }

                    Destroy(effct, time);
                }


                // Deactivating after a hit starts the m_ChargingTime charge.
                DeactivateModule();
                return;
            }

            if ((target.gameObject.tag == "Player" && _targetType == TargetType.Ally) ||
           (target.gameObject.tag == "Enemy" && _targetType == TargetType.Ally))
            {
                // An Ally-type module raises shield up to MaxShield for either tag: shield 18,
                // MaxShield 20 and _damage 5 give 20.
                target.Shield = Mathf.Min (target.MaxShield, target.Shield + _damage);
				if (effectPrefab) {
					GameObject effct = Instantiate (effectPrefab, target.transform.position, target.transform.rotation);
                    effct.AddComponent<SoundObject>();
                    // The repair effect's lifetime is the first particle system's duration (the
                    // root's when it has one), not the longest start lifetime.
                    float time = effct.GetComponentInChildren<ParticleSystem> ().main.duration;
					Destroy (effct, time);
				}
                DeactivateModule();
				return;
            }
        }

        // Reached for a null target or a tag that matches neither branch. No shield changes, and
        // ChargingCoroutine runs with false and 0 instead of the normal charge.
        StartCoroutine(ChargingCoroutine(false, 0));
    }

    /// <summary>
    /// Applies the module to whatever occupies the cell. An empty cell returns with nothing
    /// applied, and an occupant without a ShipObject reaches ModuleTargeting as null.
    /// </summary>
    public void DeactivateModule(MapCell_Base cell)
    {
        if (cell.CurrentObject == null) { return; }

        ShipObject target = cell.CurrentObject.GetComponent<ShipObject>();
        ModuleTargeting(target);
        
    }

    public override void DeactivateModule()
    {
        base.DeactivateModule();

        StartCoroutine(ChargingCoroutine(true, m_ChargingTime));
    }

    void UpdateEffect(MapCell_Base cell)
    {
        // Unity's bool conversion treats a null or destroyed cell as false. In that case every
        // marker is hidden and kept for reuse.
        if (cell == false)
        {
            foreach (Transform t in effects)
            {
                t.gameObject.SetActive(false);
            }
            return;
        }

        if (effects.Count == 0)
        {
            // Builds a single marker object with a GameObject_Base and a sprite drawn on the same
            // sorting layer and order as the module's m_Graphics.
            for (int q = 0; q < 1; q++)
            {
                GameObject eff = new GameObject();
                eff.AddComponent<GameObject_Base>();

                SpriteRenderer rend = eff.AddComponent<SpriteRenderer>();
                rend.sprite = DataLoader.LoadSprite(m_TargetImage, AssetBundleType.ships);
                rend.sortingLayerID = m_Graphics.sortingLayerID;
                rend.sortingOrder = m_Graphics.sortingOrder;
                effects.Add(eff.transform);
            }


        }
        cells = GameField.GetMapCellsArroundCell(cell, 0);

        for (int i = 0; i < 1; i++)
        {
            if (i > 1)
            {
                break;
            }

            // If the query for surrounding cells returns nothing, the marker is hidden.
            if (i >= cells.Count)
            {
                effects[i].gameObject.SetActive(false);
            }
            else
            {
                effects[i].gameObject.SetActive(true);

                // The marker follows the cursor's world point at z 5, not the cell position. The
                // first marker spins at 45 degrees per second.
                Vector3 pos = new Vector3(mainCamera.ScreenToWorldPoint(Input.mousePosition).x, mainCamera.ScreenToWorldPoint(Input.mousePosition).y, 5);

                this.effects[i].position = pos;

                if (i == 0)
                {
                    this.effects[i].Rotate(0, 0, 45 * Time.deltaTime);
                }
                else
                {
                    this.effects[i].rotation = effects[0].rotation; 
                }
            }
        }
    }

    public void SelectTarget(Vector3 position)
    {
        // Converts the screen position to the nearest cell. Only an occupied cell ends selection:
        // the loop is stopped, the module is applied through the cell and the marker is hidden.
        // Otherwise selection goes on.
        Vector3 worldTarget = mainCamera.ScreenToWorldPoint(position);
        MapCell_Base cell = GameField.GetNearestCell(worldTarget);

        if (cell != null && cell.CurrentObject != null)
        {
            List<Transform> effects = new List<Transform>();
            effects.AddRange(this.effects);

            if (selectingTargetCoroutine != null)
                StopCoroutine(selectingTargetCoroutine);
            selectingTargetCoroutine = null;

            DeactivateModule(cell);

            UpdateEffect(null);
        }
    }

    public void EffectOnOwnPosition()
    {
        // Loads the self-effect prefab again on every call and plays it at the module's position
        // without a parent.
        GameObject selfEffectPrefab = DataLoader.LoadGameObject(_selfEffect, AssetBundleType.effects);

        if (selfEffectPrefab)
        {
            GameObject effct = Instantiate(selfEffectPrefab, transform.position, transform.rotation);

            effct.transform.position = transform.position;
            effct.AddComponent<SoundObject>();
            List<ParticleSystem> parts = new List<ParticleSystem>();
            parts.Add(effct.GetComponent<ParticleSystem>());
            parts.AddRange(effct.GetComponentsInChildren<ParticleSystem>());
            float time = 0;
            foreach (ParticleSystem p in parts)
            {
                if (p && time < p.main.startLifetime.constantMax)
                {
                    time = p.main.startLifetime.constantMax;
                }
            }

            Destroy(effct, time);
        }
    }

    public void MakeSelfEffect()
    {
        // Uses the prefab cached in Start and parents the effect to the ship's graphics at local
        // zero, so the effect moves with the ship.
        if (selfEffct != null)
        {
            GameObject effct = Instantiate(selfEffct, transform.position, transform.rotation);

            GameObject_Base ship = transform.root.gameObject.GetComponent<GameObject_Base> ();
            SpriteRenderer graphics = ship.GetComponent<SpaceshipBridge_Base>().Graphics.GetComponent<SpriteRenderer>();

            if (ship != null && graphics != null)
            {
                effct.transform.SetParent(graphics.transform);
                effct.transform.localPosition = Vector3.zero;
            }

            effct.AddComponent<SoundObject>();
            List<ParticleSystem> parts = new List<ParticleSystem>();
            parts.Add(effct.GetComponent<ParticleSystem>());
            parts.AddRange(effct.GetComponentsInChildren<ParticleSystem>());
            float time = 0;
            foreach (ParticleSystem p in parts)
            {
                if (p && time < p.main.startLifetime.constantMax)
                {
                    time = p.main.startLifetime.constantMax;
                }
            }

            Destroy(effct, time);
        }
    }
            
    IEnumerator SelectingTarget()
    {
        while (true)
        {

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // A raycast with a zero direction only tests the cursor point, so hit.collider is
            // whatever collider lies under the cursor.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            Vector3 pos = mainCamera.ScreenToWorldPoint(Input.mousePosition);   

            MapCell_Base cell = GameField.GetNearestCell(pos);

            // When no cell is near the cursor, the cell falls back to the one at the coordinates
            // of the ship under the cursor, if there is one.
            if (cell == null && hit.collider != null)
            {
                ShipObject ship = hit.collider.gameObject.GetComponentInParent<ShipObject>();
                Vector2 shipCoordinates = ship.GetComponent<SpaceshipBridge_Base>().CellsCoordinate;
                cell = GameField.GetNearestCell(shipCoordinates);
            }
            // All click handling is inside this check, so a click is ignored on any frame where no
            // cell is found.
            if (cell != null)
            {
                UpdateEffect(cell);

                // First choice: a left click on an occupied cell whose occupant is not a
                // MapObstacle, with a collider under the cursor. The module is applied through the
                // cell.
                if (
                    Input.GetMouseButtonDown(0)
                    && cell.CurrentObject != null
                    && cell.CurrentObject.GetComponent<MapObstacle>() == null
                    && hit.collider != null
                )
                {
                    List<Transform> effects = new List<Transform>();
                    effects.AddRange(this.effects);

                    // The handle is cleared because the break below ends this coroutine.
                    selectingTargetCoroutine = null;

                    DeactivateModule(cell);
                    UpdateEffect(null);
                    MakeSelfEffect();
                    // UsesTime is lowered only while it is positive, so it does not go below zero
                    // here.
                    if (UsesTime > 0)
                    {
                        UsesTime -= 1;
                    }
                    break;
                }

                else if (
                    Input.GetMouseButtonDown(0)
                    && hit.collider != null
                    && hit.collider.gameObject.GetComponentInParent<ShipObject>() != null
                )
                {
                    List<Transform> effects = new List<Transform>();
                    effects.AddRange(this.effects);

                    selectingTargetCoroutine = null;

                    // Second choice: a left click on a ship's collider when the first test failed,
                    // for example over an empty cell. That ShipObject is targeted directly.
                    ModuleTargeting(hit.collider.gameObject.GetComponentInParent<ShipObject>());

                    UpdateEffect(null);
                    MakeSelfEffect();
                    if (UsesTime > 0)
                    {
                        UsesTime -= 1;
                    }
                    break;
                }

                else if (Input.GetMouseButton(1))
                {
                    // Holding the right button cancels selection: the module returns to ready
                    // without charging, and the loop exits.
                    CurrentStatus = ModuleStatus.ready;
                    selectingTargetCoroutine = null;
                    UpdateEffect(null);
                    UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, 0);
                    yield break;
                }
            }
            // Waits one frame before polling the mouse again.
            yield return null;
        }
    }

    private enum TargetType
    {
        Enemy,
        Ally
    }
}
