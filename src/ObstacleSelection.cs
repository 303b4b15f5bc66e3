/*
 * Fits a selection button over a map obstacle and forwards clicks and hovers as Select and
 * Highlight game actions carrying this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObstacleSelection : MonoBehaviour
{
    [SerializeField]
    private Button m_SelectionButton;

    [SerializeField]
    private Transform m_CanvasTransform;

	// Use this for initialization
	void Start ()
    {
        MapObstacle mo = GetComponent<MapObstacle>();
        // The button covers the obstacle's cells: 2 by 3 cells make a box of 2 and 3 cell sizes.
        Vector2 containterSize = new Vector2(GameConstants.CellSize * mo.Cells.x, GameConstants.CellSize * mo.Cells.y);

        if (m_SelectionButton)
            (m_SelectionButton.transform as RectTransform).sizeDelta = containterSize;

        if (m_CanvasTransform)
            m_CanvasTransform.position = mo.Graphics.transform.position;
    }

    public void SelectObstacle()
    {
        GameInput.Action_GameAction.Invoke(InputController.InputGameAction.Select, null, gameObject, false);
    }

    public void HightlightObstacle(bool isHightlight)
    {
        // Ending a highlight sends null as the target.
        var obj = isHightlight ? gameObject : null;
        GameInput.Action_GameAction.Invoke(InputController.InputGameAction.Highlight, null, obj, false);
    }

    public void Destroy()
    {
        // Only the button object is removed; this component and its object stay.
        Destroy(m_SelectionButton.gameObject);
    }
}
