/*
 * Opens a quest by name on a new instance of the "Quests/QuestCanvas" prefab. QuestStart passes 1
 * as the id, while QuestContinue passes the id that Profile.GetSuspendedQuestId returns for that
 * name. Each command appends the name to its result and reports it after the canvas is created.
 */
using UnityEngine;

public class ConsoleCommand_QuestStart : ConsoleCommandBase
{
    public override void StartCommand(string String)
    {
        m_resultText += " " + String + " started";
        startQuest(String);
        DebugConsole.Instance.Action_Console(this);
    }

    private void startQuest(string name)
    {
        // Each call creates a fresh canvas, and earlier ones are not reused.
        var canvas = GameObject.Instantiate(Resources.Load("Quests/QuestCanvas") as GameObject);
        var quest = canvas.GetComponent<QuestCanvas>();
        quest.StartQuest(name,1);
    }
}

public class ConsoleCommand_QuestContinue : ConsoleCommandBase
{
    public override void StartCommand(string String)
    {
        m_resultText += " " + String;
        startQuest(String);
        DebugConsole.Instance.Action_Console(this);
    }

    private void startQuest(string name)
    {
        var canvas = GameObject.Instantiate(Resources.Load("Quests/QuestCanvas") as GameObject);
        var quest = canvas.GetComponent<QuestCanvas>();
        var questId = Profile.GetSuspendedQuestId(name);
        quest.StartQuest(name, questId);
    }
}
