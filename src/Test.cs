/*
 * Shows debug text in a UI Text component found by the "Test" tag. Value always keeps the latest
 * text, but the text reaches the screen only while visibility is on, and it starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Test
{
    private static Text textField;
    private static string buffer;

    public static string Value
    {
        get => buffer; 
        set
        {
            buffer = value;
            // The tag search repeats on each set until a tagged object exists.
            if (textField == null)
            {
                InitializeTextField();
            }
            if (!isHide && textField != null)
            {
                textField.text = buffer;
            }
        }
    }

    static bool isHide = true;

    public static void ChangeVisibility()
    {
        isHide = !isHide;
        if (textField != null)
        {
            // Hiding clears the field; showing restores the last buffered text.
            textField.text = isHide ? string.Empty : buffer;
        }
    }
    
    private static void InitializeTextField()
    {
        GameObject testObject = GameObject.FindGameObjectWithTag("Test");
        if (testObject != null)
        {
            textField = testObject.GetComponent<Text>();
        }
    }
}
