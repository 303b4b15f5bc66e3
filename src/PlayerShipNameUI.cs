/*
 * Sets this Text to the name of one player ship: slot 0 is the mothership and slots 1–2 are fleet
 * ships, read from the tutorial data during the tutorial and from the save otherwise.
 */
#pragma warning disable CS1591

using UnityEngine;
using UnityEngine.UI;

public class PlayerShipNameUI : MonoBehaviour
{
    [SerializeField]
    private int m_ShipID;

    private void Start()
    {
        // Slots outside 0..2 keep their existing text.
        if (m_ShipID < 0 || m_ShipID > 2)
        {
            return;
        }

        if (m_ShipID == 0 && !TutorialShipData.Instance.IsThisTutorial)
        {
            GetComponent<Text>().text = Profile.SaveGameData.PlayerShipsData.MotherShip.ShipName;
        }
        else if (m_ShipID == 0 && TutorialShipData.Instance.IsThisTutorial)
        {
            GetComponent<Text>().text = TutorialShipData.Instance.Mothership.ShipName;
        }
        else if (!TutorialShipData.Instance.IsThisTutorial)
        {
            // Fleet slots are 1-based, so slot 1 reads Ships[0].
            GetComponent<Text>().text = Profile.SaveGameData.PlayerShipsData.Ships[m_ShipID - 1].ShipName;
        }
        else
        {
            GetComponent<Text>().text = TutorialShipData.Instance.ShipsList()[m_ShipID - 1].ShipName;
        }
    }
}
