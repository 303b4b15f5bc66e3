/// <summary>
/// Maps a name such as "StartBattle" to the matching GlobalEventType and raises it through
/// GlobalEventsController.StartEvent. It then appends the type to the result text and shows it. A
/// name that matches no case raises nothing and shows nothing.
/// </summary>
public class ConsoleCommand_EventType : ConsoleCommandBase
{
    public override void StartCommand(string String)
    {
        switch (String)
        {
            case ("ExitBattle"):
                GlobalEventsController.StartEvent(GlobalEventType.ExitBattle);
                startEvent(GlobalEventType.ExitBattle);
                break;
            case ("ExitMarket"):
                GlobalEventsController.StartEvent(GlobalEventType.ExitMarket);
                startEvent(GlobalEventType.ExitMarket);
                break;          
            case ("ExitSectorMap"):
                GlobalEventsController.StartEvent(GlobalEventType.ExitSectorMap);
                startEvent(GlobalEventType.ExitSectorMap);
                break;
            case ("StartBattle"):
                GlobalEventsController.StartEvent(GlobalEventType.StartBattle);
                startEvent(GlobalEventType.StartBattle);
                break;
            case ("StartMarket"):
                GlobalEventsController.StartEvent(GlobalEventType.StartMarket);
                startEvent(GlobalEventType.StartMarket);
                break;

            case ("StartSectorMap"):
                GlobalEventsController.StartEvent(GlobalEventType.StartSectorMap);
                startEvent(GlobalEventType.StartSectorMap);
                break;
        }
    }
    private void startEvent(GlobalEventType type)
    {
        // Appends rather than replaces, so the output is the opening text plus e.g. "
        // StartBattle". The canvas restores the opening text after printing.
        m_resultText += " " + type;
        DebugConsole.Instance.Action_Console(this);
    }

}
