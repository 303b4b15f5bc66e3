/*
 * Spawns an enemy ship through MapBuilder.BuildEnemyShip, by default "TestShip" at cell 50, and
 * reports the outcome. Each overload sets the success text before calling addShip, and addShip
 * overwrites it only when building fails.
 */
using UnityEngine;

public class ConsoleCommand_AddShip : ConsoleCommandBase
{
    public override void StartCommand() 
    {
        m_resultText = "TestShip added";
        addShip("TestShip");
        DebugConsole.Instance.Action_Console(this);
    }

    public override void StartCommand(string String)
    {
        m_resultText = String + " added";
        addShip(String);
        DebugConsole.Instance.Action_Console(this);
    }

    public override void StartCommand(string firstStr, string secondStr)
    {
        int cell = 0;
        // A non-numeric cell such as "abc" builds nothing and reports unsupported.
        if (int.TryParse(secondStr, out cell))
        {
            m_resultText = firstStr + " added at " + secondStr + " cell";
            addShip(firstStr, cell);
        }
        else
        {
            m_resultText = "Not supported command";
        }
        DebugConsole.Instance.Action_Console(this);
    }

    private void addShip(string _name, int cellNm=50)
    {
        GameObject ship;
        // The int is cast directly to CellId. A true return leaves the success text that the
        // caller set.
        if (MapBuilder.BuildEnemyShip(_name, (CellId)cellNm, 0, AI_BaseBehaviourClass.standard, out ship, null))
        {
            return;
        }
     
        m_resultText = "Not supported command";
    }

}
