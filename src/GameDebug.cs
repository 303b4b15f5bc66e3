/*
 * Shows a debug message by instantiating the DebugMessageCanvas resource and passing the text to
 * its DebugMessage component.
 */
using UnityEngine;

public class GameDebug : MonoBehaviour
{
    public static void Message(string text)
    {
        GameObject message = Instantiate(Resources.Load("DebugMessageCanvas") as GameObject);
        DebugMessage mes = message.GetComponent<DebugMessage>();
        mes.SetMessage(text);
    }
}
