/*
 * Moves an asteroid across the grid field and keeps the field's cell occupancy in step with it.
 * InitializeObject snaps it to the nearest cell, StartAsteroid gives its Rigidbody2D a velocity
 * and direction, and each Update checks whether it has passed its current cell's position; when it
 * has, it steps to the neighbouring cell in its direction. SetCurrentCells clears and re-marks the
 * cells, and OnEnable/OnDisable use it so a disabled asteroid holds no cells.
 */
using UnityEngine;

public class Asteroid : MapObstacle
{

    string dataName;
    MapCell_Base currentCell;

    [SerializeField]
	Debris[] m_Debris;
	[SerializeField]
	Transform m_GraphicsTransfrom;

	/// <summary>
	/// Squared distance to the current cell's position on the previous frame; Update compares
	/// against it to detect when the asteroid starts moving away.
	/// </summary>
	[Saved]
    float prevSqrDistance;
    [Saved]
    Direction direction;

    public string DataName
    {
        get
        {
            return dataName;
        }
        set
        {
            dataName = value;
        }
    }

    public Direction AsteroidDirection
    {
        get
        {
            return direction;
        }
        set
        {
            direction = value;
        }
    }

    public override void InitializeObject()
    {
        base.InitializeObject();

        currentCell = GameField.GetNearestCell(transform.position);
        SetCurrentCells(currentCell);

        prevSqrDistance = ((Vector2)transform.position - currentCell.GetCellPosition(0)).sqrMagnitude;

        foreach (Debris D in m_Debris) 
        {
            D.gameObject.SetActive (false);
        }
    }

    void OnEnable()
    {
        // Before InitializeObject has run, currentCell is null, so this only clears cells.
        SetCurrentCells(currentCell);
    }

    void OnDisable()
    {
        SetCurrentCells(null);
    }

    public void StartAsteroid(Vector2 vel, Direction dir)
    {
        AsteroidDirection = dir;
        Rigidbody2D rb = GetComponent<Rigidbody2D>();
        rb.velocity = vel;
    }

    /// <summary>
    /// При движении к заданной ячейке, установка занятости ячеек, занятых астероидом.
    /// </summary>
    /// <param name="targetCell"></param>
    void SetCurrentCells(MapCell_Base targetCell)
    {
        
        GameField.ClearCells(gameObject);

        if (!targetCell) return;

        GameField.SetObjectCells(targetCell.Id, Cells, gameObject, true);
        GameField.SetRoutedCells(targetCell.Id, Cells, gameObject, direction, 5);
    }
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag != "shipBound")
        {
            Component comp = other.gameObject.GetComponentInParent(typeof(Rigidbody2D));

            if (!comp) { return; }

            GameObject otherObject = comp.gameObject;
            GameObject_Base go = otherObject.GetComponent<GameObject_Base>();

            if (go != null)
            {
                // Taken before the asteroid's own SetDamage, so the other object receives the
                // asteroid's HP plus Shield from before the hit.
                int health = HP + Shield; 
		        SetDamage(0, go.Shield + go.HP, 0, false); 
		        go.SetDamage(0, health, 0, false); 
            }
        }
    }

    public override void Update()
    {
        base.Update();
        
        if (currentCell != null)
        {
            float curSqrDist = ((Vector2)transform.position - currentCell.GetCellPosition(0)).sqrMagnitude;
            // A growing distance means the cell position was passed. For example, 0.25 followed by
            // 0.4 steps to the next cell in AsteroidDirection. A null neighbour leaves currentCell
            // null and stops tracking.
            if ((curSqrDist > prevSqrDistance))
            {
                SetCurrentCells(null);
                currentCell = currentCell.GetCell(AsteroidDirection);

                SetCurrentCells(currentCell);
            }
            if (currentCell != null)
            {
                prevSqrDistance = ((Vector2)transform.position - currentCell.GetCellPosition(0)).sqrMagnitude;
            }
        }
    }
}
