/*
 * Represents a path between two star points. Every instance joins a static list on Awake, which
 * callers walk to find or redraw lines, and leaves it on destroy. Two visuals are built from the
 * point positions, one for available and one for discovered. The status only decides which of the
 * two child objects is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarWayLine : MonoBehaviour
{
	public static List<StarWayLine> Lines = new List<StarWayLine>();
	
	[SerializeField]
	private LineRenderer m_avialableLineRenderer;
	[SerializeField]
	private LineRenderer m_knownLineRenderer;

	[SerializeField]
	private Color m_AvailableColor = Color.white;
	[SerializeField]
	private Color m_KnowColor = Color.white;
	[SerializeField]
	private float m_WightScale = 0.04f;

	public LineStatus Status;

	public StarPoint Point1;
	public StarPoint Point2;

	/// <summary>
	/// Matches by point id, so either end of a line can match.
	/// </summary>
	public static List<StarWayLine> GetLinesWithPoint(StarPoint point)
	{
		var list = new List<StarWayLine>();
		for (int i = 0; i < Lines.Count; i++)
		{
			if (Lines[i].Point1.Id == point.Id || Lines[i].Point2.Id == point.Id)
			{
				list.Add(Lines[i]);
			}
		}
		return list;
	}

	public static void DestroyAllLines()
	{
		for (var i = 0; i < Lines.Count; i++)
		{
			Destroy(Lines[i].gameObject);
		}
		Lines = new List<StarWayLine>();
	}

	void Awake()
	{
		Lines.Add(this);
		// A new line starts with both visuals hidden until its status is set.
		SetStatus(LineStatus.Undiscovered);
	}

	void OnDestroy()
	{
		Lines.Remove(this);
	}

	private void MakeUndiscovered()		//Hide
	{
		m_avialableLineRenderer.gameObject.SetActive(false);
		m_knownLineRenderer.gameObject.SetActive(false);
	}

	private void MakeDiscovered()		//Know
	{
		m_avialableLineRenderer.gameObject.SetActive(false);
        m_knownLineRenderer.gameObject.SetActive(true);
	}

	/// <summary>
	/// When a current point is given and is not Point1, the ends are swapped so that Point1 is the
	/// current point. The available visual is then built again. With no current point, only the
	/// active objects change.
	/// </summary>
	private void MakeAvailable(StarPoint currentPoint)	//Avail
	{
		m_avialableLineRenderer.gameObject.SetActive(true);
        m_knownLineRenderer.gameObject.SetActive(false);
		if (currentPoint != null)
		{
			if(Point1 != currentPoint)
			{
				//Swap Points
				ReplacePoints();
				DrawLine(m_avialableLineRenderer, m_AvailableColor);
			}
		}

	}

	private void ReplacePoints()
	{
		var tempPoint = Point1;
		Point1 = Point2;
		Point2 = tempPoint;
	}

	private void DrawLine(LineRenderer lineRenderer, Color color)
	{
		var position1 = Point1.transform.position;
	    var position2 = Point2.transform.position;
		var dirVec = position1 - position2;
		position1 -= dirVec.normalized * ShipTravelController.Instance.StarWayLineCoef;
		position2 += dirVec.normalized * ShipTravelController.Instance.StarWayLineCoef;
		var lineObj = SimpleLine.BuildLine(position1, position2, color, 0.03f);

		lineObj.transform.parent = lineRenderer.transform;
		lineRenderer.enabled = false;
	}

	public void DrawAllLines()
	{
		DrawLine(m_avialableLineRenderer, m_AvailableColor);
		DrawLine(m_knownLineRenderer, m_KnowColor);
	}

	/// <summary>
	/// None updates only the stored status and leaves the visuals as they were.
	/// </summary>
	public void SetStatus(LineStatus status, StarPoint currentPoint = null)
	{
		Status = status;
		switch (status)
		{
			case LineStatus.Undiscovered:
				MakeUndiscovered();
				break;
			case LineStatus.Discovered:
				MakeDiscovered();
				break;
			case LineStatus.Available:
				MakeAvailable(currentPoint);
				break;
			case LineStatus.None:
				break;
		}
	}
}
