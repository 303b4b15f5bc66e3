using UnityEngine;
using UnityEngine.UI;
using static BattleScenes;

/// <summary>
/// The debug console's prefabs: ConsoleCanvas (the panel, with one child per command), the log
/// view (ConsoleLogCanvas) and the debug message popup (DebugMessageCanvas).
/// </summary>
public static class ConsolePrefabs
{
    public static void Register()
    {
        Resources.RegisterPrefab("ConsoleCanvas", ConsoleCanvas);
        Resources.RegisterPrefab("ConsoleLogCanvas", ConsoleLogCanvas);
        Resources.RegisterPrefab("DebugMessageCanvas", DebugMessageCanvas);
    }

    /// <summary>
    /// The panel, closed: its input field hidden, its result text disabled, its statistics block
    /// hidden. The field's onEndEdit calls EnterCommand. Each command child has its name (the word
    /// typed) and the text its result starts from.
    /// </summary>
    static void ConsoleCanvas(GameObject go)
    {
        go.AddComponent<RectTransform>();
        go.AddComponent<Canvas>();
        var console = go.AddComponent<ConsoleCanvas>();

        var fieldGo = Ui("ConsoleInputField", go.transform);
        fieldGo.AddComponent<Image>();
        var field = fieldGo.AddComponent<InputField>();
        field.textComponent = Label("ConsoleInputText", fieldGo.transform);
        var endEdit = fieldGo.AddComponent<ConsoleEndEditCall>();
        endEdit.Console = console;
        field.onEndEdit.AddListener(endEdit.EndEdit);
        fieldGo.SetActive(false);

        var result = Label("ConsoleResultText", go.transform);
        result.enabled = false;
        var statistic = Label("ConsoleStatisticText", go.transform);
        statistic.gameObject.SetActive(false);

        console.m_InputField = field;
        Set(console, "m_ResultText", result);
        Set(console, "m_GameStatisticText", statistic);

        Command<ConsoleCommand_AddShip>(go, "addship", "");
        Command<ConsoleCommand_BattleSaver>(go, "battlesaver", "");
        Command<ConsoleCommand_BattleSituation>(go, "battlesituation", "Battle situation ");
        Command<ConsoleCommand_Damage>(go, "damage", "");
        Command<ConsoleCommand_EventType>(go, "eventtype", "Event");
        Command<ConsoleCommand_KillAll>(go, "killall", "Kill all");
        Command<ConsoleCommand_LoadMap>(go, "loadmap", "");
        Command<ConsoleCommand_QuitGame>(go, "quitgame", "Quit game ");
        Command<ConsoleCommand_StartMood>(go, "startmood", "Mood");
        Command<ConsoleCommand_Statistics>(go, "statistics", "");
        Command<ConsoleCommand_Surrender>(go, "surrender", "");
        Command<ConsoleCommand_QuestStart>(go, "queststart", "Quest");
        Command<ConsoleCommand_QuestContinue>(go, "questcontinue", "Quest continue");
        Command<ConsoleCommand_SetAIType>(go, "setaitype", "AI type");
        Command<ConsoleCommand_SetAiDefenceTarget>(go, "setaidefencetarget", "Defence target ");
    }

    static void Command<T>(GameObject console, string name, string resultText) where T : ConsoleCommandBase
    {
        var command = Child(typeof(T).Name, console.transform).AddComponent<T>();
        command.m_name = name;
        command.m_resultText = resultText;
    }

    static void ConsoleLogCanvas(GameObject go)
    {
        go.AddComponent<RectTransform>();
        go.AddComponent<Canvas>();
        Set(go.AddComponent<ConsoleLogUI>(), "m_LogText", Label("ConsoleLogText", go.transform));
    }

    static void DebugMessageCanvas(GameObject go)
    {
        go.AddComponent<RectTransform>();
        go.AddComponent<Canvas>();
        var message = go.AddComponent<DebugMessage>();
        Set(message, "m_Text", Label("DebugMessageText", go.transform));
        Btn("Close", go.transform, "CLOSE").onClick.AddListener(message.Close);
    }
}

/// <summary>
/// Stands for the scene file's call from the console field's onEndEdit to ConsoleCanvas.EnterCommand
/// (a call without the event's text, which the engine stand-in's events cannot hold). Its field is
/// copied by Instantiate, so a cloned field calls its own panel.
/// </summary>
public class ConsoleEndEditCall : MonoBehaviour
{
    public ConsoleCanvas Console;

    public void EndEdit(string text)
    {
        Console.EnterCommand();
    }
}
