/*
 * Works like the block launcher, but with m_MarkerCount markers and a single shared circle. The
 * circle is drawn with the weapon's radius around each marker as the markers are placed. Because
 * it is re-parented to every placed marker in turn, it ends up attached to the last one.
 * Activation, the charge-module check, the coroutine guard, firing and cancelling follow the same
 * path and state rules as the block launcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Like the block launcher but with m_MarkerCount markers, each showing a circle of the weapon's range
/// around its cell.
/// </summary>
public class ShipModule_PhotonLauncher : ShipModule_Base
{
    [SerializeField] float m_ShotInterval = 0.25f;
    [SerializeField][Header("Louncher properties")] string m_TargetImage;
    [SerializeField] float m_ChargingTime = 80f;
    [SerializeField] int m_MarkerCount = 9;

    private Weapon_Base Weapon;
    private Coroutine shootCoroutine;
    private Camera mainCamera;
    private List<MapCell_Base> cells = new List<MapCell_Base>();
    public List<Transform> effects = new List<Transform>();
    private GameObject lineObject;
    private ShipObject _baseShipObject;

    void Awake()
    {
        _baseShipObject = GetComponentInParent<ShipObject>();
    }

    IEnumerator Start () {
        UIController.Action_SetModuleStatus += SelectModule;
        UIController.Action_SetModuleStatus += Refresh;
        // One circle object is created per module, hidden until the first marker is placed.
        lineObject = Instantiate(Resources.Load("Obstacles/ObstacleExplosionRadius") as GameObject);
        lineObject.SetActive(false);
        Weapon = GetComponent<Weapon_Base>();
        mainCamera = Camera.main;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.02f);
        if (ShipModuleChargeModules.IsCharged(transform))
            CurrentStatus = ModuleStatus.ready;
        else
            DeactivateModule();
        shootCoroutine = null;
        UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, 0f);
    }

    void OnDestroy () {
        UIController.Action_SetModuleStatus -= SelectModule;
        UIController.Action_SetModuleStatus -= Refresh;
    }

    void Refresh(int shipID, int moduleID, ModuleStatus status, float val)
    {
        if (shipID == ShipID && moduleID == ID && status == ModuleStatus.ready)
            shootCoroutine = null;
    }

    public override void ActivateModule()
    {
        if (shootCoroutine != null)
            return;
        base.ActivateModule();
        shootCoroutine = StartCoroutine(ShootCoroutine());
        UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, 0f);
    }

    /// <summary>
    /// Unlike the block launcher's version, this entry point does not check remaining uses before
    /// starting.
    /// </summary>
    public void ActivateModule(MapCell_Base cell)
    {
        if (shootCoroutine != null)
            return;
        base.ActivateModule();
        shootCoroutine = StartCoroutine(ShootCoroutine(cell));
        UIController.Action_SetModuleStatus(ShipID, ID, CurrentStatus, 0f);
    }

    public override void DeactivateModule()
    {
        base.DeactivateModule();
        StartCoroutine(ChargingCoroutine(true, m_ChargingTime));
    }

    public void UpdateEffect (MapCell_Base cell)
    {   
        if (! cell)
        {
            foreach (var item in effects)
            {
                item.gameObject.SetActive(false);
            }
            return;
        }
        // Markers are created once; changing m_MarkerCount later leaves effects at its old size and can
        // index past it.
        if (effects.Count == 0)
        {
            for (int i = 0; i < m_MarkerCount; i++)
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
        // Markers past the returned cell count are hidden. A returned count above m_MarkerCount
        // leaves the extra cells without markers.
        cells = GameField.GetMapCellsArroundCell(cell, 2);
        for (int i = 0; i < m_MarkerCount; i++)
        {
            if (i >= cells.Count)
            {
                effects[i].gameObject.SetActive(false);
                continue;
            }
            else
                effects[i].gameObject.SetActive(true);
            var temp = cells[i].GetCellPosition(Direction.Current);
            effects[i].position = temp;
            // Each call moves the shared circle to this marker and re-parents it there. Hiding the
            // markers later also hides the circle through its parent.
            BuildRadius(temp, effects[i]);
            if (i == 0)
            {
                effects[i].Rotate(0f, 0f, 45f * Time.deltaTime);
            }
            else
                effects[i].rotation = effects[0].rotation;
        }
    }

    private void BuildRadius(Vector3 pos, Transform parent)
    {
        // The circle's object sits at z 5, and its points are drawn at a local z of -7.
        pos = new Vector3(pos.x, pos.y, 5f);
        lineObject.SetActive(true);
        lineObject.transform.position = pos;
        lineObject.transform.SetParent(parent);
        var lineRenderer = lineObject.GetComponent<LineRenderer>();
        if (!lineRenderer)
            return;

        // 181 points, 2 degrees apart, run from 0 to 360 degrees, so the last point closes the
        // ring onto the first.
        lineRenderer.positionCount = 181;
        lineRenderer.useWorldSpace = false;

        // The radius is read from the weapon data each time, so for a radius of 3 the point at i =
        // 45 (90 degrees) is at local (0, 3).
        for (int i = 0; i <= 180; i++)
        {
            float x = Weapon.WeaponData.Radius * Mathf.Cos(i * 2 * Mathf.Deg2Rad);
            float y = Weapon.WeaponData.Radius * Mathf.Sin(i * 2 * Mathf.Deg2Rad);

            lineRenderer.SetPosition(i, new Vector3(x,y, -7f));
        }
    }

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

            if (Input.GetMouseButtonDown(0) || _baseShipObject.tag == "Enemy")
            {
                if (UsesTime > 0)
                    UsesTime--;
                var points = new List<Transform>();
                // Places the markers on the current target cells again and hides the spare ones
                // before firing; only the placed markers are shot at.
                for (int i = 0; i < m_MarkerCount; i++)
                {
                    if (i >= cells.Count)
                    {
                        effects[i].gameObject.SetActive(false);
                        continue;
                    }
                    var temp = cells[i].GetCellPosition(Direction.Current);
                    effects[i].position = temp;
                }
                // Capping at the effects count keeps GetRange inside the list when more cells are
                // returned than markers exist. For 12 cells and 9 markers, 9 shots are fired.
                points.AddRange(effects.GetRange(0, Mathf.Min(cells.Count, effects.Count)));
                UpdateEffect(null);
                shootCoroutine = null;
                DeactivateModule();
                var bridge = transform.root.GetComponent<SpaceshipBridge_Base>();
                Weapon.ShootPoint.transform.position = bridge.Graphics.transform.position;
                Weapon.ShootPoint.transform.parent = bridge.Graphics.transform;
                Weapon.ShootPoint.transform.localEulerAngles = new Vector3(0f, 0f, -90f);
                while (points.Count > 0)
                {
                    int nm = Random.Range(0, points.Count);
                    Weapon.Shoot(points[nm].GetComponent<GameObject_Base>(), true);
                    points.RemoveAt(nm);
                    Weapon.ShootPoint.transform.Rotate(0f, 0f, 180f);
                    Weapon.ShootPoint.transform.Translate(Weapon.ShootPoint.right * -0.1f);
                    yield return new WaitForSeconds(m_ShotInterval);
                }
                break;
            }
            else if (Input.GetMouseButton(1))
            {
                // On cancel the circle is hidden directly, and the markers are hidden through
                // UpdateEffect below.
                lineObject.SetActive(false);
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
