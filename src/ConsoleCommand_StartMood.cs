/// <summary>
/// Runs a mood command through MoodCommands.ExecuteMoodCommands and reports it. The array overload
/// does this once per element, raising Action_Console each time.
/// </summary>
public class ConsoleCommand_StartMood : ConsoleCommandBase
{
    public override void StartCommand(string String)
    {

        MoodCommands.ExecuteMoodCommands(String, 0);
        m_resultText += " " + String; 

        DebugConsole.Instance.Action_Console(this);
    }

    public override void StartCommand(string[] commands)
    {
        foreach (var command in commands)
        {
            StartCommand(command);
        }
    }
}
