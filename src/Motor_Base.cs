/*
 * Moves a ship between map cells in two coroutine phases and reports each phase to its bridge.
 * MoveTo cancels any running routine and starts MovementRoutine, which lerps toward the target
 * with rising acceleration, covers 80% of the way and then calls bridge.StopMovement(false). Stop
 * starts StopRoutine, which lerps from the current position to a given point with falling
 * acceleration and calls bridge.StopMovement(true). Both phases share currentAcceleration, which
 * is reset only when StopRoutine ends. Start caches the bridge graphics' local position for
 * Rotate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Motor_Base : MonoBehaviour {

	#region Characteristics

	[SerializeField] public float m_Speed = 1f;
    [HideInInspector] public List<int> SpeedBoost = new List<int>();

    [HideInInspector] [Saved] public float SpeedPenalty;
    
    [SerializeField] protected float m_Acceleration = 1f;
	[SerializeField] protected float m_Deceleration = 0.25f;
	[Saved] protected float currentAcceleration = 0;

	[SerializeField] protected float m_MaxRotationAngle = 8f;
	[SerializeField] protected float m_RotationSpeed = 0.5f;
	[SerializeField] protected bool m_UpSideRotation = false;

	public virtual float Speed
	{
		get
		{
            // The penalty is a fraction and the boosts are percentages. Example: m_Speed 2,
            // penalty 0.25 and boosts [10, 20] give 1.5, then 1.5 + 0.45 = 1.95.
            float res = m_Speed * (1 - SpeedPenalty);
            float boost = SpeedBoost.Sum() / 100f;
            res += res * boost;            
            return res;
		}
	}

	[Saved] protected  bool isMove = false;
	public bool IsMove{get{return isMove;}}
    protected Coroutine rotationCoroutine;
    Vector3 baseGraphicsPosition;

	#endregion

	public void GetShipData(out float speed, out float accel, out float decel, out float maxRotAngle, out float rotSpeed) 
	{	
		speed = m_Speed;
		accel = m_Acceleration;
		decel = m_Deceleration;
		maxRotAngle = m_MaxRotationAngle;
		rotSpeed = m_RotationSpeed;
	}

	public void SetShipData(float speed, float accel, float decel, float maxRotAngle, float rotSpeed) 
	{
		m_Speed = speed;
		m_Acceleration = accel;
		m_Deceleration = decel;
		m_MaxRotationAngle = maxRotAngle;
		m_RotationSpeed = rotSpeed;
	}

    protected void Start()
    {        
        baseGraphicsPosition = GetComponent<SpaceshipBridge_Base>().Graphics.transform.localPosition;
    }

    public virtual void MoveTo(MapCell_Base cell, Transform graphics, SpaceshipBridge_Base bridge)
	{
		StopAllCoroutines();
        // Only the cell's index-0 position is used as the target.
        StartCoroutine(MovementRoutine(cell.GetCellPosition(0), graphics, bridge));
    }

	public virtual void Rotate(Vector2 rotationMask)
	{
        RotateShipBehaviour rotation = GetComponent<RotateShipBehaviour>();
        if (rotation)
            Destroy(rotation);

        // Any running rotation component is replaced by a new one.
        rotation = gameObject.AddComponent<RotateShipBehaviour>();
        rotation.StartRotation(baseGraphicsPosition, m_RotationSpeed, rotationMask);
    }

	public virtual void Stop(Vector2 target, Transform graphics, SpaceshipBridge_Base bridge)
	{
        StartCoroutine(StopRoutine(target, graphics, bridge));
    }

    protected IEnumerator MovementRoutine(Vector2 target, Transform graphics, SpaceshipBridge_Base bridge)
    {
        isMove = true;
        Vector2 startPoint = transform.position;
        float linearDistance = 0;

        // Covers 80% of the way to the target. Acceleration builds from its current value, so a
        // move that follows another without StopRoutine in between starts faster.
        while (linearDistance < .8f)
        {
            // Progress is frozen while timeScale is 0.
            if (Time.timeScale > 0)
            {
                currentAcceleration += Time.deltaTime * m_Acceleration;
                currentAcceleration = Mathf.Clamp01(currentAcceleration);
                linearDistance += Time.deltaTime * Speed * currentAcceleration;
                linearDistance = Mathf.Clamp01(linearDistance);

                transform.position = Vector2.Lerp(startPoint, target, linearDistance);
            }
            yield return null;
        }

        isMove = false;
        if (bridge)
            bridge.StopMovement(false);
    }

    protected IEnumerator StopRoutine(Vector2 target, Transform graphics, SpaceshipBridge_Base bridge)
    {
        Vector2 startPoint = transform.position;
        float linearDistance = 0;

        while (linearDistance < 1f)
        {
            // Deceleration uses a tenth of m_Acceleration. The 0.3 floor keeps progress going, so
            // even at the floor the lerp finishes in about 3.3 s.
            currentAcceleration -= Time.deltaTime * m_Acceleration * 0.1f;
            currentAcceleration = Mathf.Clamp(currentAcceleration, 0.3f, 1f);
            linearDistance += Time.deltaTime * currentAcceleration;
            linearDistance = Mathf.Clamp01(linearDistance);
            transform.position = Vector2.Lerp(startPoint, target, linearDistance);                     
            yield return null;
        }
        currentAcceleration = 0;        
        if (bridge)
            bridge.StopMovement(true);        
    }

	protected Quaternion GetRotation(Vector2 velocity)
	{
		// The tilt is chosen from velocity: (0, -1) tilts by -m_MaxRotationAngle, (1, 0) levels to
		// 0, and anything else, such as (0, 1), tilts by +m_MaxRotationAngle.
		Quaternion res = Quaternion.Euler(0, 0, m_MaxRotationAngle);

        if (velocity.y < -0.25f)
            res = Quaternion.Euler(0, 0, -m_MaxRotationAngle);
        
        if (Mathf.Abs(velocity.y) < 0.25f && Mathf.Abs(velocity.x) > 0.25f)
            res = Quaternion.Euler(0, 0, 0);
		
        return res;
	}
}
