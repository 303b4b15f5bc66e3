/*
 * Displays ConsoleLog's text on a canvas created from the "ConsoleLogCanvas" resource the first
 * time Instance is read. Init starts a coroutine that copies the full log into the text every
 * frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ConsoleLogUI : MonoBehaviour
{
    [SerializeField]
    Text m_LogText = null;

    Coroutine logCoroutine;

    static ConsoleLogUI s_instance;


    public static ConsoleLogUI Instance
    {
        get
        {
            // Unity's destroyed-object check also recreates the canvas if the earlier one was
            // destroyed.
            if (!s_instance)
            {
                var console = Resources.Load("ConsoleLogCanvas") as GameObject;
                var consoleObj = Instantiate(console);
                s_instance = consoleObj.GetComponent<ConsoleLogUI>();
            }
            return s_instance;
        }
    }

    public void Init()
    {
        // The handle guards against starting a second copy loop.
        if (logCoroutine == null)
        {
            logCoroutine = StartCoroutine(updateLog());
        }
    }

    private void OnEnable()
    {
        // Coroutines stop when the object is deactivated, so clearing the handle on re-enable lets
        // Init start a new loop.
        logCoroutine = null;
    }

    private IEnumerator updateLog()
    {
        while(true)
        {
            yield return null;
            m_LogText.text = ConsoleLog.GetLogString();
        }
    }
}
