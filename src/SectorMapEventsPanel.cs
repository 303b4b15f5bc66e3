/*
 * Shows a text command string and runs it: the first space-separated word picks the action and the
 * second word is its argument. StartQuest creates a quest canvas from Resources. StartMarket opens
 * a market and marks the current travel point as a market. Instance points to the most recently
 * awoken panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SectorMapEventsPanel : MonoBehaviour
{
    public static SectorMapEventsPanel Instance;

    [SerializeField]
    private Text m_textField;

    private void Awake()
    {
        Instance = this;
    }

    public bool StartEvent(string _event)
    {
        m_textField.text = _event;
        // Both commands read split[1], so an event string without a space throws an index
        // exception for them.
        var split = _event.Split(' ');
        switch (split[0])
        {
            case "StartQuest":

                GameObject questGO = Instantiate<GameObject>(Resources.Load("Quests/QuestCanvas") as GameObject);
                QuestCanvas questCanvas = questGO.GetComponent<QuestCanvas>();
                questCanvas.StartQuest(split[1], 1);

                // Returns true only for a market; a quest or an unknown command returns false.
                return false;
            case "StartMarket":
                StarMapController.Action_OnMarket(true, split[1]);
                ShipTravelController.Instance.CurrentPoint.Status = PointStatus.Market;
                return true;
            default:
                print("Unknown command " + _event);
                break;
        }
        return false;
    }
}
