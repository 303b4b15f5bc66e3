/*
 * Shows the mothership or the ship upgrade panel for the selected inventory index, and refreshes
 * it on every character change event.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShopUpgradesPanel : MonoBehaviour
{

    [SerializeField]
    private GameObject m_MotherShipPanel;
    [SerializeField]
    private GameObject m_ShipsPanel;
    [SerializeField]
    private PlayerUpgradeButton[] m_ShipsButtons;


    private void OnEnable()
    {
        // Runs once with the current index so the panels match before any change event arrives.
        OnShipButton(InventoryManager.Instance.CurrentSelectedShipIndex);
        InventoryDataController.Action_ChangeCharacter += OnShipButton;
    }

    private void OnDisable()
    {
        InventoryDataController.Action_ChangeCharacter -= OnShipButton;
    }

    private void OnShipButton(int nm)
    {
        m_MotherShipPanel.SetActive(nm == 0);
        m_ShipsPanel.SetActive(nm != 0);

        // Searched after the panels are toggled, since FindObjectsOfType skips inactive objects.
        List<PlayerUpgradeButton> buttons2Init = FindObjectsOfType<PlayerUpgradeButton>().ToList();
        foreach(PlayerUpgradeButton b in buttons2Init)
        {
            b.InitData();
        }

        // Index 0 means the mothership; any other index is written into each ship button's ID,
        // after InitData has run.
        if (nm == 0)//mothership
            return;

        //ships
        foreach (PlayerUpgradeButton button in m_ShipsButtons)
        {
            button.ID = nm;
        }
    }

}
