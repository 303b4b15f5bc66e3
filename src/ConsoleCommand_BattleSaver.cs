/*
 * Loads or saves the battle through Profile for the arguments "load" and "save", then reports the
 * result to the console. Any other argument is reported as unsupported.
 */
using UnityEngine;

public class ConsoleCommand_BattleSaver : ConsoleCommandBase
{
    public override void StartCommand(string String)
    {
        if (String == "load")
        {
            // The null-conditional chain prints null instead of throwing when there is no saved
            // battle or map data.
            print(Profile.SaveGameData.SavedBattleData?.MapData?.MapName);
            
            // A load is attempted only when saved battle data exists.
            if (Profile.SaveGameData.SavedBattleData != null)
            {
                Profile.LoadGame();
                m_resultText = "Battle was loaded";

                DebugConsole.Instance.Action_Console(this);
            }
            else
            {
                m_resultText = "Battle was not loaded";
                DebugConsole.Instance.Action_Console(this);
            }
        }
        else if (String == "save")
        {
            Profile.SaveGame(true);
            m_resultText = "Battle was saved";
            DebugConsole.Instance.Action_Console(this);
        }
        else
        {
            m_resultText = "unsupported command";
        DebugConsole.Instance.Action_Console(this);
        }
    }
}
