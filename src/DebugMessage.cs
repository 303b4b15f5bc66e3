/*
 * Shows one text message and destroys its whole object when closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugMessage : MonoBehaviour
{
    [SerializeField] private Text m_Text;

    public void SetMessage(string text)
    {
        m_Text.text = text;
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
