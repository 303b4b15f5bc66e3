/*
 * Turns input events into orders for one player ship, identified by ID. InitializeShip subscribes
 * four handlers to GameInput.Action_GameAction and one to UIController.Action_UIButton, and
 * OnDestroy removes the same five, so the two lists must stay in step. Most handlers act only when
 * the global controller's selected player equals this ID, and they pass routes, targets and
 * rotations to the SpaceshipBridge_Player. A control coroutine asks the bridge to fire at the
 * current target every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PlayerController_Base : MonoBehaviour
{
    /// <summary>
    /// Set when this ship is clicked. It is shared by all instances and is never cleared here.
    /// </summary>
    public static PlayerController_Base CurrentController;
    #region Characteristics

    protected SpaceshipBridge_Player playerBridge;    
    /// <summary>
    /// Looked up on first use and cached.
    /// </summary>
    public SpaceshipBridge_Player Bridge { get { if (!playerBridge) playerBridge = GetComponent<SpaceshipBridge_Player>(); return playerBridge; } private set { playerBridge = value; } }

	[SerializeField] protected int m_ID;
	public int ID { get { return m_ID; } set { m_ID = value; } }
    #endregion

    protected GameObject_Base currentTarget;
    protected GameObject rotationEffect;
    
	#region Unity Events

	protected void Start () 
    {
        InitializeShip();
	}

    #endregion
	
	#region Action Initialize

	public virtual void InitializeShip()
	{
		GameInput.Action_GameAction += SetRoute;
		GameInput.Action_GameAction += PlayerSelection;
		GameInput.Action_GameAction += SelectCells;
		GameInput.Action_GameAction += SetShipOrientation;
        UIController.Action_UIButton += SetSelectedFromUI;

		gameObject.tag = "Player";
		StartCoroutine(PlayerControlRoutine());
	}

	protected void OnDestroy()
	{
		GameInput.Action_GameAction -= SetRoute;
		GameInput.Action_GameAction -= PlayerSelection;
		GameInput.Action_GameAction -= SelectCells;
		GameInput.Action_GameAction -= SetShipOrientation;
        UIController.Action_UIButton -= SetSelectedFromUI;
	}

	#endregion

	#region Routines

	public virtual IEnumerator PlayerControlRoutine()
	{
        // After a short delay, Shoot is called once per frame while a PlayerGenerator exists, with
        // the accuracy upgrade derived from the sensor generator value.
        yield return new WaitForSeconds(0.25f);
		while (true)
		{		
			if(PlayerGenerator.Instance)
                Bridge.Shoot(currentTarget, PlayerUpgrade.GetSensorAccuracyUpgrade(PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.sensor)), 0);

			yield return null;
		}
	}

	#endregion
	
	#region Actions

	protected void SetRoute(InputController.InputGameAction act, MapCell_Base cell, GameObject obj, bool isHorizontal)
	{       
		// Routes are issued only on RightUp and only for the selected ship.
		if (act != InputController.InputGameAction.RightUp)
			return;

		if (cell && CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer == ID)
		{	
			CellId startId = Bridge.CurrentCell.Id;
			CellId endId = cell.Id;
			List<CellId> route = Router.GetBestRoute(startId, endId, Bridge.CellsCoordinate, gameObject);		

            // The destination marker moves to the route's last cell. An empty route leaves the
            // marker where it was but is still passed to Move.
            if (route.Count >= 1)
            {
                Bridge.DestignationEffect.SetActive(true);
                Bridge.DestignationEffect.transform.position = GameField.GetCell(route[route.Count - 1]).GetCellPosition(Direction.Current);
            }
            
            Bridge.Move(route);
		}
	}

	public virtual void SelectCells(InputController.InputGameAction act, MapCell_Base cell, GameObject target, bool isHorizontal)
	{
		if (CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer != ID)
		{
			// Ships that are not selected clear their area on every input event.
			Bridge.UpdateCells(false, null); //Расчет площади возможного перемешения
			return;
		}
        
        // Whether the action is RightBrake is passed as the last flag.
        Bridge.UpdateCells(true, cell, act == InputController.InputGameAction.RightBrake);
    }

    public virtual void PlayerSelection(InputController.InputGameAction act, MapCell_Base cell, GameObject target, bool isHorizontal)
    {
        if (act != InputController.InputGameAction.Select)
            return;

        // Clicking this ship makes it the current one and shows its selection effect; the target
        // stays as it is.
        if (target == gameObject)
        {
            CurrentController = this;
            Bridge.SelectEffect(true);
            return;
        }

		// Only enemies and non-gift obstacles count as targets, and only for the selected ship.
		// Any other click hides the selection effect.
		bool isValidTarget = false;

		if (target && CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer == ID)
		{
			EnemyController enemyTarget = target.GetComponent<EnemyController>();
            MapObstacle obstacle = target.GetComponent<MapObstacle>();
            if (enemyTarget)
			    isValidTarget = true;
            else if(obstacle && obstacle.ObstacleType != MapObstacleType.gift)
                isValidTarget = true;           
        }

		if(isValidTarget)
		{
			// While a weapon is selected in the UI, the auto-fire target stays unchanged.
			if(UIController.CurrentSelectedWeapon == null && !target.GetComponent<PlayerController_Base>())//Если не были выбраны оружия задаем цель для автоматического огня
			{				
				currentTarget = target.GetComponent<GameObject_Base>();
				Bridge.ForceTarget(currentTarget);
			}

		}
		else
			Bridge.SelectEffect(false);
	}

    public virtual void SetShipOrientation(InputController.InputGameAction act, MapCell_Base cell, GameObject target, bool isHorizontal)
	{
		if (CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer != ID)
			return;

		if (act == InputController.InputGameAction.RotateTo)
		{		
			// RotateTo flips the current orientation.
			Bridge.Rotate(!Bridge.IsHorizontalRotation);
            return;
		}

		if (act == InputController.InputGameAction.RotateBase)
		{
			// The arrow is created once and reused. ObjectDestroyer removes it on right click, and
			// the next RotateBase then makes a new one.
			if(!rotationEffect)
			{
                rotationEffect = Instantiate(Resources.Load("Ships/UI_RotateArrow") as GameObject);
                rotationEffect.transform.position = transform.position;
                rotationEffect.transform.parent = transform;
                ObjectDestroyer destroyer = rotationEffect.AddComponent<ObjectDestroyer>();
                destroyer.Destroy(ObjectDestroyer.DestroyTarget.RightClick);
            }

            // 0 degrees for horizontal, 90 for vertical.
            Vector3 rot = new Vector3(0, 0, isHorizontal ? 0 : 90);
            rotationEffect.transform.localEulerAngles = rot;

            Bridge.Rotate(isHorizontal);
		}
	}

    public virtual void SetSelectedFromUI(UIEvents _event, bool isActive, int id)
    {
        // Re-raises a Select action through GameInput, so a UI selection reaches the same handlers
        // as a click: this ship as target when activated, null to deselect. Every subscribed ship
        // receives it.
        if(_event == UIEvents.SelectShip && id == m_ID)
        {
            if (isActive)
                GameInput.Action_GameAction(InputController.InputGameAction.Select, null, gameObject, false);
            else
                GameInput.Action_GameAction(InputController.InputGameAction.Select, null, null, false);
        }
    }

	public virtual void GoRam(InputController.InputGameAction act, MapCell_Base cell, GameObject target, bool isHorizontal)
	{
	}

	#endregion
}
