/*
 * Base for sound toggles: Start subscribes SetSound to the Toggle's changes and calls Init, both
 * empty for subclasses to override; without a Toggle the component removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
public class AudioToggleBase : MonoBehaviour
{
    protected Toggle toggle;

    protected void Start()
    {
        toggle = GetComponent<Toggle>();

        if (toggle)
        {
            toggle.onValueChanged.AddListener(SetSound);
            Init();
        }
        else
        {
            Destroy(this);
        }
    }

    public virtual void Init()
    {
    }

    /// <summary>
    /// Drops the listener that Start added, so a destroyed component is no longer called.
    /// </summary>
    void OnDestroy()
    {
        if (toggle)
        {
            toggle.onValueChanged.RemoveListener(SetSound);
        }
    }

    public virtual void SetSound(bool isOn)
    {
    }
}
