/*
 * Base for console commands. On Start each instance adds itself to DebugConsole.Instance.Commands
 * and keeps its starting m_resultText as OpeningText. Every StartCommand overload writes a result
 * text and raises Action_Console with the command itself. The canvas prints that text and then
 * resets it to OpeningText. Subclasses override only the overloads they support.
 */
using UnityEngine;

public class ConsoleCommandBase : MonoBehaviour
{
    public string m_name = "command key";
    public string m_resultText = "result text";

    public string CommandName => m_name;
    public string OpeningText { get; private set; }

    protected void Start()
    {
        // Captured before any command runs, so the canvas can restore it after each printed
        // result.
        OpeningText = m_resultText;
        DebugConsole.Instance.Commands.Add(this);
    }

    public virtual void StartCommand()
    {
        m_resultText = "Not supported command ";
        DebugConsole.Instance.Action_Console(this);
    }
    public virtual void StartCommand(int Nm)
    {
        m_resultText = "Not supported command " + Nm;
        DebugConsole.Instance.Action_Console(this);
    }

    public virtual void StartCommand(float NmFloat)
    {
        m_resultText = "Not supported command " + NmFloat;
        DebugConsole.Instance.Action_Console(this);
    }

    public virtual void StartCommand(string String)
    {
        m_resultText = "Not supported command " + String;
        DebugConsole.Instance.Action_Console(this);
    }

    public virtual void StartCommand(string firstStr, string secondStr)
    {
        m_resultText = "Not supported command " + firstStr + " " + secondStr;
        DebugConsole.Instance.Action_Console(this);
    }

    public virtual void StartCommand(string[] commands)
    {
        var commandLine = string.Empty;
        foreach (var command in commands)
        {
            // Each word gets a leading space, so {"a","b"} yields " a b".
            commandLine = commandLine + " " + command;
        }
        m_resultText = "Try to run commands " + commandLine;
        DebugConsole.Instance.Action_Console(this);
    }

}
