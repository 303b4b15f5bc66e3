/*
 * Runs global events by their key. Quest keys spawn the quest canvas prefab, and resource and
 * scene keys use the event's command string as the path or scene name. Unknown keys are logged.
 * The public methods are static, so callers need no instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalEventsBuilder : MonoBehaviour {

	public GlobalEventsBuilder()
	{

	}

	#region public methods 

	public static void StartEvent(GlobalEvent _event)
	{
		switch (_event.Key)
		{
		// Continuing resumes at the step index the profile stored for this quest, while starting a
		// quest always begins at index 1.
		case GlobalEventKey.ContinueQuest:
			startQuest (_event.Command, true);
			break;
		case GlobalEventKey.StartQuest:
			startQuest (_event.Command, false);
			break;
	
		// Only prints the item name; nothing is added here.
		case GlobalEventKey.AddInventoryItem:
			print ("Added item " + _event.Command);
			break;
		case GlobalEventKey.LoadResource:
			// The command is a Resources path, and the loaded prefab is instantiated at its
			// default pose.
			var spanwed = Instantiate (Resources.Load (_event.Command) as GameObject);
			break;
		case GlobalEventKey.LoadScene:
			SceneManager.LoadScene (_event.Command);
			break;
		default:
			GameDebug.Message ("Unknown game event - " + _event.Type + " " + _event.Key + " " + _event.Command);
			break;
		}
	}

	/// <summary>
	/// Matches the exact enum name, so "StartBattle" gives StartBattle, while any other text,
	/// including different casing, gives none.
	/// </summary>
	public static GlobalEventType GetEventType(string data)
	{
		var result = GlobalEventType.none;
		var _event = GlobalEventType.ExitBattle.ToString();

		if (_event == data)
			return GlobalEventType.ExitBattle;

		_event = GlobalEventType.StartBattle.ToString();
		if (_event == data)
		{
			return GlobalEventType.StartBattle;
		}

		return result;
	}

	#endregion

	#region private method

	private static void startQuest(string _name, bool isContinue)
	{
		var quest = Instantiate (Resources.Load ("Quests/QuestCanvas") as GameObject);
		var questCanvas = quest.GetComponent<QuestCanvas>();
		
		if (isContinue)
		{
			var index = Profile.GetSuspendedQuestId(_name);
			questCanvas.StartQuest(_name, index);
			return;
		}

		questCanvas.StartQuest (_name, 1);
	}

	#endregion
}
