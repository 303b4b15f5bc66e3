/*
 * Quits the application at once or, given a number, after that many seconds. Both numeric forms go
 * through quitRoutine.
 */
using System.Collections;
using UnityEngine;

public class ConsoleCommand_QuitGame : ConsoleCommandBase
{
    public override void StartCommand()
    {
        DebugConsole.Instance.Action_Console(this);
        Application.Quit();
    }

    public override void StartCommand(int nm)
    {
        // Appended to the opening text, e.g. "at 5 seconds".
        m_resultText += "at "+ nm+ " seconds";
        DebugConsole.Instance.Action_Console(this);

        StartCoroutine(quitRoutine(nm));
    }

    public override void StartCommand(float nmFloat)
    {
        m_resultText += "at " + nmFloat + " seconds";
        DebugConsole.Instance.Action_Console(this);

        StartCoroutine(quitRoutine(nmFloat));
    }

    private IEnumerator quitRoutine(float timer)
    {
        // WaitForSeconds follows scaled time, so a lowered Time.timeScale stretches the delay.
        yield return new WaitForSeconds(timer);
        Application.Quit();
    }
}
