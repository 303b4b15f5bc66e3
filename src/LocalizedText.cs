/*
 * Keeps a UI Text showing the localized string for its key, refreshing whenever
 * LocalizationController's ChangeLocalization fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    public Text text;
    public string key;

    public Text Text
    {
        get { return text; }
        set
        {
            text = value;
        }
    }

    public string Key
    {
        get { return key; }
        set { key = value; }
    }

    void Awake()
    {
        // With no key set, the Text component's starting text becomes the key. With a key set,
        // GetComponent is skipped, so the text field must already be assigned.
        if (string.IsNullOrEmpty(key))
        {
            text = GetComponent<Text>();

            if (text)
            {
                key = text.text;
            }
        }

        LocalizationController.ChangeLocalization += ChangeLocalization;
    }

    private void Start() => text.text = LocalizationController.GetLocalizedText(key);

    /// <summary>
    /// Unsubscribing stops ChangeLocalization from calling back into a destroyed object.
    /// </summary>
    private void OnDestroy() => LocalizationController.ChangeLocalization -= ChangeLocalization;

    public void ChangeLocalization(string loc) => text.text = LocalizationController.GetLocalizedText(key);
}
