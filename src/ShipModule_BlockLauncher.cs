/*
 * A targeted barrage module. Activation starts a coroutine that, each frame, aims at a cell and
 * shows up to nine markers on the cells GameField returns around it. A player ship aims at the
 * cell nearest the mouse; an enemy ship uses the cell it was given. A left click, or any enemy
 * frame, spends a use and hides the markers. It then starts recharging and fires one shot per
 * marker, in random order, spaced by m_ShotInterval. A right click cancels back to ready. The
 * coroutine handle guards against overlapping activations and is cleared on fire, on cancel, and
 * on any ready broadcast for this module.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShipModule_BlockLauncher : ShipModule_Base
{
    [SerializeField] float m_ShotInterval = 0.25f;
    [SerializeField][Header("Louncher properties")] string m_TargetImage;
    [SerializeField] float m_ChargingTime = 80f;

    Weapon_Base Weapon;
    Coroutine shootCoroutine;
    
    Camera mainCamera;
    List<MapCell_Base> cells = new List<MapCell_Base>();
    List<Transform> effects = new List<Transform>();
    ShipObject _baseShipObject;

    void Awake()
    {
        _baseShipObject = GetComponentInParent<ShipObject>();
    }

    IEnumerator Start () {
        UIController.Action_SetModuleStatus += SelectModule;
        // Refresh runs on every status broadcast, from any ship, and clears the aim handle
        // when this module reports ready.
        UIController.Action_SetModuleStatus += Refresh;
        Weapon = GetComponent<Weapon_Base>();
        mainCamera = Camera.main;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);
        // Starts ready only when a charge module is on the same root ship; otherwise it begins an
        // 80-second recharge.
        if (ShipModuleChargeModules.IsCharged(transform))
            CurrentStatus = ModuleStatus.ready;
        else
            DeactivateModule();
        shootCoroutine = null;
        UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, 0f);
    }

    void Refresh(int shipID, int moduleID, ModuleStatus status, float val)
    {
        if (shipID == ShipID && moduleID == ID && status == ModuleStatus.ready)
            shootCoroutine = null;
    }

    void OnDestroy () {
        UIController.Action_SetModuleStatus -= SelectModule;
        UIController.Action_SetModuleStatus -= Refresh;
    }

    public override void ActivateModule()
    {
        if (shootCoroutine != null)
        {
            return;
        }
        base.ActivateModule();
        shootCoroutine = StartCoroutine(ShootCoroutine());
        UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, 0f);
    }

    /// <summary>
    /// Entry point that passes in a target cell, used for non-player ships. Unlike the
    /// parameterless version it refuses when no uses remain.
    /// </summary>
    public void ActivateModule(MapCell_Base cell)
    {
        if (UsesTime <= 0 )
        {
            return;
        }
        if (shootCoroutine != null)
        {
            Debug.Log("Looks im here");
            return;
        }
        base.ActivateModule();
        shootCoroutine = StartCoroutine(ShootCoroutine(cell));
        UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, 0f);
    }

    public override void DeactivateModule()
    {
        base.DeactivateModule();
        StartCoroutine(ChargingCoroutine(true, m_ChargingTime));
    }

    /// <summary>
    /// A null cell hides every marker. Otherwise nine marker objects are created on first use, each
    /// with the target sprite and this module's sorting settings. They are then moved onto the
    /// cells around the target, and any markers beyond the returned cell count are hidden.
    /// </summary>
    void UpdateEffect (MapCell_Base cell)
    {   
        if (! cell)
        {
            foreach (var item in effects)
            {
                item.gameObject.SetActive(false);
            }
            return;
        }
        if (effects.Count == 0)
        {
            for (int i = 0; i < 9; i++)
            {
                var item = new GameObject();
                item.AddComponent<GameObject_Base>();
                var spr = item.AddComponent<SpriteRenderer>();
                spr.sprite = DataLoader.LoadSprite(m_TargetImage, AssetBundleType.ships);
                spr.sortingLayerID = m_Graphics.sortingLayerID;
                spr.sortingOrder = m_Graphics.sortingOrder;
                effects.Add(item.transform);
            }
        }
        cells = GameField.GetMapCellsArroundCell(cell, 2);
        for (int i = 0; i < 9; i++)
        {
            if (i >= cells.Count)
            {
                effects[i].gameObject.SetActive(false);
                continue;
            }
            else
                effects[i].gameObject.SetActive(true);
            // Marker 0 spins at 45 degrees per second of frame time, and every other marker copies
            // its rotation so all stay aligned.
            effects[i].position = cells[i].GetCellPosition(Direction.Current);
            if (i == 0)
            {
                effects[i].Rotate(0f, 0f, 45f * Time.deltaTime);
            }
            else
                effects[i].rotation = effects[0].rotation;
        }
    }

    /// <summary>
    /// For an enemy, the loop passes the given cell straight to UpdateEffect and fires on its first
    /// iteration, without waiting for input.
    /// </summary>
    IEnumerator ShootCoroutine(MapCell_Base cell = null)
    {   
        Vector2 pos = new Vector2();
        while (true) 
        {
            if (_baseShipObject.tag != "Enemy")
            {
                pos = mainCamera.ScreenToWorldPoint(Input.mousePosition);
                cell = GameField.GetNearestCell(pos);
                UpdateEffect(cell);
            }
            else if (_baseShipObject.tag == "Enemy")
            {
                UpdateEffect(cell);
            }

            // Any frame with the left mouse button pressed fires; enemy ships fire immediately.
            if (Input.GetMouseButtonDown(0) || _baseShipObject.tag == "Enemy")
            {
                if (UsesTime > 0)
                    UsesTime--;
                // The markers on the aimed cells are copied out before being hidden; they still
                // serve as shot targets through their GameObject_Base.
                var points = new List<Transform>();
                // Uses the cell count from the last UpdateEffect call, so the number of shots
                // equals the number of shown markers.
                points.AddRange(effects.GetRange(0, cells.Count));
                UpdateEffect(null);
                shootCoroutine = null;
                // Recharging starts before the shots, so the charge timer runs while the volley is
                // still firing.
                DeactivateModule();
                var bridge = transform.root.GetComponent<SpaceshipBridge_Base>();
                // The shoot point is moved under the bridge graphics and faced at -90 degrees, so
                // shots leave from the ship's body.
                Weapon.ShootPoint.transform.position = bridge.Graphics.transform.position;
                Weapon.ShootPoint.transform.parent = bridge.Graphics.transform;
                Weapon.ShootPoint.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                while (points.Count > 0)
                {
                    int nm = Random.Range(0, points.Count);
                    Weapon.Shoot(points[nm].GetComponent<GameObject_Base>(), true);
                    points.RemoveAt(nm);
                    // After each shot the shoot point flips 180 degrees and shifts by 0.1 units,
                    // so successive shots alternate sides.
                    Weapon.ShootPoint.transform.Rotate(0f, 0f, 180f);
                    Weapon.ShootPoint.transform.Translate(Weapon.ShootPoint.right * -0.1f);
                    yield return new WaitForSeconds(m_ShotInterval);
                }
                break;
            }
            else if (Input.GetMouseButton(1))
            {
                CurrentStatus = ModuleStatus.ready;
                shootCoroutine = null;
                UpdateEffect(null);
                UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, 0f);
                yield break;
            }
            yield return null;
        }
    }
}
