/*
 * A button that switches the inventory to one ship: index 0 is the mothership and index n is fleet
 * ship n - 1. The button is disabled while that fleet ship has zero or less HP, and this is
 * rechecked on each ships update. On every character change, it highlights its selection objects
 * only when it is the chosen index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShipButton : MonoBehaviour
{
    [SerializeField] private int m_characterIndex = 0;
    [SerializeField] private GameObject[] m_SelectionObjects;
    [SerializeField] private Color m_DisabledColor;

    private Button button;

    void Start()
    {
        button = GetComponent<Button>();

        // The mothership button is never disabled.
        if (m_characterIndex > 0 && Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[m_characterIndex - 1] <= 0)
        {
            button.interactable = false;
        }
        else
        {
            button.interactable = true;
        }

        InventoryDataController.Action_ChangeCharacter += SetSelectionObjects;
        InventoryDataController.Action_UpdateShips += UpdateShips;
    }

    void OnDestroy()
    {
        InventoryDataController.Action_ChangeCharacter -= SetSelectionObjects;
        InventoryDataController.Action_UpdateShips -= UpdateShips;
    }

    public void SetShip()
    {
        // Raises the change only when a different ship is chosen. The delegate is invoked
        // directly, and this button's own handler, attached in Start, keeps it non-null.
        if (InventoryManager.Instance.CurrentSelectedShipIndex != m_characterIndex)
        {
            InventoryDataController.Action_ChangeCharacter.Invoke(m_characterIndex);
        }
    }

    public void SetShipOnDrag()
    {
        // Switches only while the left mouse button is held, that is, during a drag.
        if (InventoryManager.Instance.CurrentSelectedShipIndex != m_characterIndex && Input.GetMouseButton(0))
        {
            if (DraggableInventoryItemObject.CurrentDraggedObject != null)
            {
                DraggableInventoryItemObject.CurrentDraggedObject.PanelWorking(false);
            }

            InventoryDataController.Action_ChangeCharacter.Invoke(m_characterIndex);
        }

    }

    void SetSelectionObjects(int nm)
    {
        for (int i = 0; i < m_SelectionObjects.Length; i++)
        {
            Text textObj = m_SelectionObjects[i].GetComponent<Text>();

            // A Text is tinted, not hidden; the other selection objects are shown or hidden.
            if(textObj)
            {
                Color color = m_DisabledColor;

                if(nm == m_characterIndex)
                {
                    // The chosen button's texts turn white, and the other buttons' texts take
                    // m_DisabledColor.
                    color = Color.white;
                }
                textObj.color = color;

                continue;
            }

            // Non-text objects are shown only on the chosen button.
            m_SelectionObjects[i].SetActive(nm == m_characterIndex);
        }
    }

    void UpdateShips(bool isCloseShop)
    {
        // Same rule as in Start, rechecked after the ships change.
        if (m_characterIndex > 0 && Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[m_characterIndex - 1] <= 0)
        {
            button.interactable = false;
        }
        else
        {
            button.interactable = true;
        }
    }
}
