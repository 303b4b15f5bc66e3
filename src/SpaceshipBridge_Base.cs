/*
 * Bridge component that links a ship to the grid, its motor, its weapons and its radar. Start
 * calls InitializeBridge, which snaps the ship to its nearest cell and caches the radar, ship and
 * weapon components. Move dispatches one cell at a time, and StopMovement drops the reached cell
 * and calls Move again, so a route is walked cell by cell; a route given mid-move is queued in
 * NewRoute. Shoot filters targets by range and line of sight, and Rotate only succeeds when the
 * square footprint around the current cell is free.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpaceshipBridge_Base : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// When true, Shoot does nothing.
    /// </summary>
    [HideInInspector, Saved] public bool isWeaponStuned;

    [SerializeField] private string m_shipName = "Ship Name";
    
    /// <summary>
    /// This is the footprint in cells for horizontal orientation, read through CellsCoordinate.
    /// </summary>
    [SerializeField] protected Vector2 m_CellsCoordinates;

    public int quadSteps = 0;

    [SerializeField] protected bool[] m_CellsMask;

    [SerializeField] protected ShipRadar_Base radar;
    [SerializeField] protected ShipObject m_ship;
    [SerializeField] public WeaponSlots_Base weapon;

    [SerializeField] protected Transform m_CenterOfMass;

    [SerializeField] protected GameObject m_Graphics;
    [SerializeField] protected Motor_Base m_Motor;
    protected MapCell_Base currentCell;
    protected List<CellId> route = new List<CellId>();
    /// <summary>
    /// This holds a route requested while the motor is moving; StopMovement swaps it in at the next
    /// stop.
    /// </summary>
    protected List<CellId> NewRoute = new List<CellId>();
    [SerializeField, Saved] protected bool isHorizontalRotation = true;
    [Saved] protected bool isRotated = false;
    public Vector2 CellsCoordinate
    {
        get
        {
            // While rotating, the footprint is a square of the larger side, so (3,1) becomes
            // (3,3); vertically the sides are swapped, so (3,1) becomes (1,3).
            var res = m_CellsCoordinates;
            if (isRotated)
            {
                if (res.x > res.y)
                    res.y = res.x;
                res.x = res.y;
                return res;
            }
            if (!isHorizontalRotation)
            {
                res.x = m_CellsCoordinates.y;
                res.y = m_CellsCoordinates.x;
            }
            return res;
        }
        set { m_CellsCoordinates = value; }
    }
    public bool[] CellsMask
    {
        get { return m_CellsMask; }
        set { m_CellsMask = value; }
    }
    public string ShipName
    {
        get { return m_shipName; }
        set { m_shipName = value; }
    }
    public ShipObject Ship
    {
        get { return m_ship; }
        set { m_ship = value; }
    }
    public float ShipRange
    {
        get { return m_ship.Range; }

    }
    public int WeaponCount
    {
        get { return weapon.Weapon.Count; }
    }

    public Transform CenterOfMass
    {
        get { return m_CenterOfMass; }
        set { m_CenterOfMass = value; }
    }
    public GameObject Graphics
    {
        get { return m_Graphics; }
        set { m_Graphics = value; }
    }
    public Motor_Base Motor
    {
        get { return m_Motor; }
        set { m_Motor = value; }
    }
    public virtual MapCell_Base CurrentCell
    {
        get { return currentCell; }
        set { currentCell = value; }
    }
    public List<CellId> Route
    {
        get { return route; }
        set { route = value; }
    }
    public bool IsHorizontalRotation
    {
        get { return isHorizontalRotation; }
        set { isHorizontalRotation = value; }
    }
    public bool IsRotated
    {
        get { return isRotated; }
        set { isRotated = value; }
    }
    #endregion

    protected void Start()
    {
        InitializeBridge();
    }


    public virtual void InitializeBridge()
    {
        CurrentCell = GameField.GetNearestCell(transform.position);
		
        // The ship snaps to the cell only if CheckMovement accepts it staying there.
        if (CheckingMovement.CheckMovement(currentCell, currentCell, this.CellsCoordinate, this.gameObject))
            transform.position = currentCell.GetCellPosition();

        radar = GetComponent<ShipRadar_Base>();
        m_ship = GetComponent<ShipObject>();
        weapon = GetComponent<WeaponSlots_Base>();
        SelectEffect(false);
    }

    public virtual void Move(List<CellId> route, bool ignoreObstacles = false)
    {
		
		// With no crew or no speed, nothing moves and the route is left as it is.
		if (Ship.Crew <= 0 || Motor.Speed <= 0)
			return;

		if (m_Motor.IsMove)
        {
            NewRoute = new List<CellId>();
            // The current cell is prepended because StopMovement removes the first entry on
            // arrival, which leaves the requested route's first cell as the next step.
            NewRoute.Add(CurrentCell.Id);
            NewRoute.AddRange(route);
        }
        if (!m_Motor.IsMove && route.Count > 0)
        { 
			Route = route;
			var nextCell = GameField.GetCell(route[0]);
			// A missing or blocked next cell stops the ship and clears the route.
			if (nextCell!=null && CheckingMovement.CheckMovement(nextCell, currentCell, this.CellsCoordinate, this.gameObject, ignoreObstacles))
			{
				m_Motor.MoveTo(nextCell , m_Graphics.transform, this);
				// CurrentCell points at the destination as soon as the step starts.
				CurrentCell = nextCell;
			}
			else 
				StopMovement(true);
        }  
    }

    public virtual void StopMovement(bool isBreack = false)
    {
        if (NewRoute.Count > 0)
        {
            Route = NewRoute;
            NewRoute = new List<CellId>();
        }
        // A break stops the ship at the current cell and discards the remaining route.
        if (isBreack)
        {
            Motor.Stop(currentCell.GetCell().transform.position, m_Graphics.transform, this);
            Route = new List<CellId>();
            return;
        }
        if (Route.Count>1)
        {
            Route.RemoveAt(0);
            // ignoreObstacles is not passed on, so every step after the first is checked for
            // obstacles.
            this.Move(route);
        }
        else
        {
            if (Route.Count > 0)
            {
                Motor.Stop(currentCell.GetCell().transform.position, m_Graphics.transform, this);
                Route = new List<CellId>();
            }
        }
    }

    public virtual void Shoot(GameObject_Base target, int accuracyBonus = 0, int rangeBonus = 0)
    {
        // A null target passes this guard, but every weapon then skips it.
        if (target && target.IsNotTarget || isWeaponStuned)
            return;

        foreach (var weaponItem in weapon.Weapon)
        {
            if (!weaponItem || !weaponItem.IsReady() || !target)
                continue;

            // These weapons fire with a guaranteed hit, bypassing the range and line-of-sight
            // checks.
            if (weaponItem.WeaponData.IsAnyTarget && !weaponItem.WeaponData.CheckTarget)
            {
                weaponItem.Shoot(target, true);
                continue;
            }
            else if (!IsTargetIsPossible(target, rangeBonus))
                continue;

            weaponItem.Shoot(target, CheckHit(target, accuracyBonus));
        }
    }

    public virtual List<GameObject> GetTargets(bool isPlayer)
    {
        var res = new List<GameObject>();

        if (CurrentCell != null)
        {
            res = radar.GetTargetsInRange(CurrentCell.Id, isPlayer, m_ship.Range);
        }
        return res;
    }

    public virtual void SelectEffect(bool isActive)
    { }

    #region Check
    public virtual bool IsTargetIsPossible(GameObject_Base target, int bonusRange = 0)
    {
		// bonusRange is a percentage: Range 4 with a bonus of 50 gives 4 + 200/100 = 6.
		bool inRange = radar.IsTargetInRange(this, target, m_ship.Range + m_ship.Range * bonusRange/100);
		
		if (!inRange)
			return false;

        Vector3 dir = (target.transform.position - transform.position).normalized;
        float distance = Vector3.Distance(target.transform.position, transform.position);

        // Any 2D collider between the two positions, other than the shooter or the target, blocks
        // the shot.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, dir, distance);

        foreach (RaycastHit2D hitObject in hits)
        {
            GameObject ship = hitObject.transform.gameObject;
            if (ship != this.gameObject && ship != target.gameObject)
                return false;
        }
        return true;
    }
    protected bool CheckHit(GameObject_Base target, float accuracyBonus = 0)
    {
        // A miss is possible only when evasion exceeds accuracy, with the difference as the
        // percent chance: evasion 30 against accuracy 10 misses on a roll up to 20.
        float hitProbability = target.Evasion - m_ship.Accuracy;
        float rand = UnityEngine.Random.Range(0f, 100f);
        if (hitProbability > 0 && rand <= hitProbability)
            return false;

        return true;
    }
    #endregion

    #region Ram
    public virtual void Ram(GameObject target, Direction dir)
    {
        // This is a one-cell step toward the target with obstacles ignored, so the rammer can
        // enter; RamBehaviour.Ram then receives the target and the direction.
        route = new List<CellId>();
        route.Add(currentCell.GetCell(dir).Id);
        Move(route, true);
        RamBehaviour ram = gameObject.AddComponent<RamBehaviour>();
        ram.Ram(target, dir);
    }
    public virtual void Rammed(Direction dir)
    {
        // The ship is pushed one cell in dir, with obstacles checked as usual.
        route = new List<CellId>();
        route.Add(currentCell.GetCell(dir).Id);
        Move(route);
    }
    #endregion

    #region Rotate
    /// <summary>
    /// This is empty in this class, so Rotate's cell updates have no effect here.
    /// </summary>
    public virtual void UpdateCells(bool isActive, MapCell_Base startCell, bool isReset = false)
    { }

    public virtual void Rotate(bool isHorizontal)
    {
        if (IsHorizontalRotation == isHorizontal)
            return;
        // This is set before the check so CellsCoordinate reports the square footprint, and it is
        // reset if the rotation is refused.
        isRotated = true;
        UpdateCells(false, null, false);
        UpdateCells(true, currentCell);

        var cellCoord = this.CellsCoordinate;
        if (cellCoord.x > cellCoord.y)
            cellCoord.y = cellCoord.x;

        cellCoord.x = cellCoord.y;
        List<MapCell_Base> checkTmpCells = GameField.GetShipMapCells(CurrentCell.Id, cellCoord);
        // A 3x1 ship needs 3x3 = 9 cells; fewer returned cells refuse the rotation.
        if (checkTmpCells.Count < cellCoord.x * cellCoord.y)
        {
            IsRotated = false;
            return;
        }
        foreach (var mc in checkTmpCells)
        {
            if (mc.CurrentObject && mc.CurrentObject != gameObject)
            {
                IsRotated = false;
                return;
            }
        }

        // The orientation flips only after the footprint is found free, and the motor is given the
        // square size.
        IsHorizontalRotation = !isHorizontalRotation;
        Motor.Rotate(cellCoord);
    }

    #endregion
}
