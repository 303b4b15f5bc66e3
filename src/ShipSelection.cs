/*
 * Sizes a ship's selection frame and button to the bridge's cell footprint, and turns clicks and
 * hovers into select and highlight game actions.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipSelection : MonoBehaviour
{
	[SerializeField]
	private GameObject m_SelectionObject;
	[SerializeField]
	private Button m_SelectionButton;

	private void Start()
	{
		var bridge = GetComponent<SpaceshipBridge_Base>();

		// Footprint in world units: a bridge of 3 by 2 cells gives CellSize×3 by CellSize×2.
		var sizeDelta = new Vector2(GameConstants.CellSize * bridge.CellsCoordinate.x, GameConstants.CellSize * bridge.CellsCoordinate.y);

		if (m_SelectionObject)
		{
			(m_SelectionObject.transform as RectTransform).sizeDelta = sizeDelta;
		}

		if (m_SelectionButton)
		{
			(m_SelectionButton.transform as RectTransform).sizeDelta = sizeDelta;
		}
	}

	public void SelectShip()
	{
		GameInput.Action_GameAction(InputController.InputGameAction.Select, null, gameObject, false);
	}

	public void HightlightShip(bool isHightlight)
	{
		// Leaving the highlight passes null instead of this ship.
		var go = isHightlight ? gameObject : null;
		GameInput.Action_GameAction(InputController.InputGameAction.Highlight, null, go, false);
	}

	public void Destroy()
	{
		// Only the selection visuals are removed; the ship object itself stays.
		Destroy(m_SelectionButton.gameObject);
		Destroy(m_SelectionObject);
	}
}
