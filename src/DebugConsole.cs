/*
 * Runs a text console for debug commands. A lazily created singleton loads the ConsoleCanvas
 * prefab. ReadConsole echoes each typed line and sends it to the first registered
 * ConsoleCommandBase whose name matches the first word. The shape of the arguments picks the
 * StartCommand overload: '#' segments, none, one int, float or string, or two strings. The input
 * field is then cleared and refocused.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugConsole : MonoBehaviour
{
    static private DebugConsole s_instance = null;

    /// <summary>
    /// The default handler flips InputController.isActive for any non-null command.
    /// </summary>
    public Action<ConsoleCommandBase> Action_Console = delegate (ConsoleCommandBase command)
    {
        if (command != null) { InputController.isActive = !InputController.isActive; }
    };
    /// <summary>
    /// The empty default delegate lets the action be invoked with no subscriber attached.
    /// </summary>
    public Action<string, bool> Action_UpdateGameStatictic = delegate (string command, bool isClear)
    {

    };

    [HideInInspector]
    public List<ConsoleCommandBase> Commands = new List<ConsoleCommandBase>();

    static public DebugConsole Instance
    {
        get
        {
            // The first access instantiates the prefab and adds this component to it; later
            // accesses return the same instance.
            if (s_instance == null)
            {
                var console = Instantiate(Resources.Load("ConsoleCanvas", typeof(GameObject))) as GameObject;

                s_instance = console.AddComponent<DebugConsole>();
            }
            return s_instance;
        }
    }

    public void ReadConsole(ConsoleCanvas consoleCanvas)
    {
        if (consoleCanvas != null)
        {
            var inputField = consoleCanvas.InputField;
            ConsoleCommand(consoleCanvas, inputField.text);

            inputField.text = string.Empty;
            inputField.ActivateInputField();
        }
    }

    private void ConsoleCommand(ConsoleCanvas consoleCanvas, string line)
    {
        // Splitting on single spaces keeps empty entries, so "cmd  5" has three words and takes
        // the two-argument path.
        var words = line.Split(' ');

        PrintCommand(consoleCanvas, line);

        if (line.Contains(","))
        {
            PrintCommand(consoleCanvas, "Incorrect command. You can't use ','");
            return;
        }

        // A lone "?" lists the command names instead of running a command.
        if (words[0] == "?" && words.Length == 1)
        {
            ShowAvailableCommands(consoleCanvas);
            return;
        }

        // A matching name with four or more words runs nothing and ends with "Incorrect command!".
        foreach (var c in Commands)
        {
            if (words[0] == c.CommandName)
            {
                // Segments that are empty or, spaces aside, equal to "startmood" are dropped; the rest
                // get their '#' prefix back, so "cmd #a #b" gives ["#cmd ", "#a ", "#b"].
                if (line.Contains("#"))
                {
                    var _strSplit = line.Split('#');
                    List<string> _strResult = new List<string>();
                    foreach (var str in _strSplit)
                    {
                        if (string.IsNullOrEmpty(str) || str.Trim() == "startmood") { continue; }
                        _strResult.Add("#" + str);
                    }

                    c.StartCommand(_strResult.ToArray());
                    return;
                }

                if (words.Length == 1)
                {
                    c.StartCommand();
                    return;
                }

                if (words.Length == 2)
                {
                    int intTemp = 0;
                    // "5" runs the int overload. "2.5" runs the float overload when the current
                    // culture reads '.' as the decimal point. Anything else, such as "abc", is
                    // passed on as a string.
                    if (int.TryParse(words[1], out intTemp) && !line.Contains("."))
                    {
                        c.StartCommand(intTemp);
                        return;
                    }

                    float floatTemp = 0;
                    if (float.TryParse(words[1], out floatTemp) && line.Contains("."))
                    {
                        c.StartCommand(floatTemp);
                        return;
                    }

                    c.StartCommand(words[1]);
                    return;
                }

                if (words.Length == 3)
                {
                    c.StartCommand(words[1], words[2]);
                    return;
                }
            }
        }

        PrintCommand(consoleCanvas, "Incorrect command!");
    }

    void ShowAvailableCommands(ConsoleCanvas consoleCanvas)
    {
        var text = "Available Commands:";

        for (int i = 0; i < Commands.Count; i++)
        { text = text + '\n' + Commands[i].CommandName; }

        PrintCommand(consoleCanvas, text);
    }

    public void PrintCommand(ConsoleCanvas consoleCanvas, string text)
    {
        // consoleCanvas must not be null; ReadConsole checks it before dispatching.
        consoleCanvas.PrintResult(text);
    }
}
