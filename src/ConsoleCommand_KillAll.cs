/// <summary>
/// Deals 99999 HP, shield and crew damage to each GameObject_Base on BattleController's enemies,
/// players or both. With no argument both sides are hit. "enemies" or "players" picks one side, and
/// any other word reports unsupported. The result is shown before the damage is applied.
/// </summary>
public class ConsoleCommand_KillAll : ConsoleCommandBase
{
    public override void StartCommand()
    {
        DebugConsole.Instance.Action_Console(this);
        killAll(true, true);
    }

    public override void StartCommand(string String)
    {
        var isEnemyTarget = false;
        var isPlayerTarget = false;
        if (String == "enemies")
        {
            // The argument is appended to the opening text, e.g. " enemies".
            m_resultText += " " + String;
            isEnemyTarget = true;
        }
        if (String == "players")
        {
            m_resultText += " " + String;
            isPlayerTarget = true;
        }

        if (!isEnemyTarget && !isPlayerTarget)
        {
            m_resultText = "Not supported command";
            DebugConsole.Instance.Action_Console(this);
            return;
        }


        DebugConsole.Instance.Action_Console(this);

        killAll(isEnemyTarget, isPlayerTarget);
    }

    private void killAll(bool enemies, bool players)
    {
        if (enemies)
        {
            foreach (var enemy in BattleController.Instance.Enemies)
            {
                // Entries without a GameObject_Base are skipped.
                var target = enemy.GetComponent<GameObject_Base>();
                if (target)
                {
                    target.SetDamage(99999, 99999, 99999);
                }
            }
        }
        if (players)
        {
            foreach (var player in BattleController.Instance.Players)
            {
                var target = player.GetComponent<GameObject_Base>();
                if (target)
                {
                    target.SetDamage(99999, 99999, 99999);
                }
            }
        }
    }

}
