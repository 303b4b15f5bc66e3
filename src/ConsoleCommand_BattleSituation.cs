/// <summary>
/// Appends AI_Commander's current situation to the result text and shows it on the console.
/// </summary>
public class ConsoleCommand_BattleSituation : ConsoleCommandBase
{
    public override void StartCommand()
    {
        m_resultText += AI_Commander.Instance.CurrentSituation;
        DebugConsole.Instance.Action_Console(this);
    }
}
