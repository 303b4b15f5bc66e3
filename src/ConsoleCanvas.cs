/*
 * Shows the debug console: an input field, a list of command results with the newest first, and a
 * panel of game statistics. On Start it subscribes ViewConsole and UpdateStatistics to the two
 * actions on the DebugConsole singleton, and OnDestroy removes them. Commands raise those actions
 * to report back. EnterCommand passes this canvas to DebugConsole.ReadConsole.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ConsoleCanvas : MonoBehaviour
{
    [SerializeField]
    public InputField m_InputField = null;

    public InputField InputField => m_InputField;

    [SerializeField]
    Text m_ResultText = null;

    [SerializeField]
    Text m_GameStatisticText = null;

    private List<string> gameStatistics;

    // Start is called before the first frame update
    void Start()
    {
        DebugConsole.Instance.Action_Console += ViewConsole;
        DebugConsole.Instance.Action_UpdateGameStatictic += UpdateStatistics;
    }

    private void OnDestroy()
    {
        DebugConsole.Instance.Action_Console -= ViewConsole;
        DebugConsole.Instance.Action_UpdateGameStatictic -= UpdateStatistics;
    }

    public void EnterCommand()
    {
        DebugConsole.Instance.ReadConsole(this);
    }

    public void PrintResult(string text)
    {
        // Prepending puts the newest result on top, so "B" after "A" reads "B\nA".
        m_ResultText.text = text + "\n" + m_ResultText.text;
    }

    private void ViewConsole(ConsoleCommandBase command)
    {
        if (command)
        {
            PrintResult(command.m_resultText);
            // The command's next result starts again from its opening text.
            command.m_resultText = command.OpeningText;
        }
        // Every report flips the input field and result text between shown and hidden, so each
        // command result toggles the console.
        m_InputField.gameObject.SetActive(!m_InputField.gameObject.activeSelf);
        m_ResultText.enabled = !m_ResultText.enabled;
        m_InputField.text = "Enter command...";
    }

    private void UpdateStatistics(string newStat, bool isClear)
    {
        // A null or empty stat hides the panel instead of adding a line.
        if (string.IsNullOrEmpty(newStat))
        {
            m_GameStatisticText.gameObject.SetActive(false);
            return;
        }

        m_GameStatisticText.gameObject.SetActive(true);
        // Clearing replaces the list, so with isClear true the panel shows only newStat.
        if (isClear)
        {
            gameStatistics = new List<string>();
        }

        gameStatistics.Add(newStat);

        // Keeps at most 20 entries: the 21st add drops the oldest.
        if (gameStatistics.Count > 20)
        {
            gameStatistics.RemoveAt(0);
        }

        m_GameStatisticText.text = string.Empty;
        foreach (var stat in gameStatistics)
        {
            m_GameStatisticText.text += stat + "\n";
        }
    }

}
