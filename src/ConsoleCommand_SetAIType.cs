/// <summary>
/// Sets AI_Commander's behaviour type from a name ("calm", "aggressor", "defender" or "chicken")
/// and appends the type to the result. Any other name reports unsupported. Either way, the result
/// is shown once at the end.
/// </summary>
public class ConsoleCommand_SetAIType : ConsoleCommandBase
{
    public override void StartCommand(string typeNmae)
    {
        switch (typeNmae)
        {
            case ("calm"):
                setCommand(AI_BaseBehaviourType.calm);
                break;
            case ("aggressor"):
                setCommand(AI_BaseBehaviourType.aggressor);
                break;
            case ("defender"):
                setCommand(AI_BaseBehaviourType.defender);
                break;
            case ("chicken"):
                setCommand(AI_BaseBehaviourType.chicken);
                break;
            default:
                m_resultText = "Not supported command";
                break;
        }
        DebugConsole.Instance.Action_Console(this);
    }

    private void setCommand(AI_BaseBehaviourType type)
    {
        AI_Commander.Instance.AItype = type;
        m_resultText += " " + type;
    }
}

/// <summary>
/// Points every enemy in BattleController at the object standing in the given cell. Each enemy gets
/// that object as its DefenceTarget, loses its current Target and switches to the FollowTarget
/// state.
/// </summary>
public class ConsoleCommand_SetAiDefenceTarget : ConsoleCommandBase
{
    public override void StartCommand(int cellNumber)
    {
        var cell = GameField.GetCell((CellId)cellNumber);
        // An empty cell changes no enemy, and only the opening text is reported.
        if (cell.CurrentObject)
        {
            foreach (var character in BattleController.Instance.Enemies)
            {
                character.DefenceTarget = cell.CurrentObject;
                character.Target = null;

                character.ChangeState(AIState.FollowTarget);
            }
            // The object's name is appended with no separating space.
            m_resultText += cell.CurrentObject.name;
        }

        DebugConsole.Instance.Action_Console(this);
    }

    private void setCommand(AI_BaseBehaviourType type)
    {
        AI_Commander.Instance.AItype = type;
        m_resultText += " " + type;
    }
}
