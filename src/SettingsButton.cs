/*
 * Opens a new settings window by instantiating the SettingsController prefab each time the Button
 * on this same object is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SettingsButton : MonoBehaviour {
    [SerializeField] private SettingsController _settingsControllerPrefab;

    private Button _btn;

    void Awake() {
        _btn = GetComponent<Button>();

        _btn.onClick.AddListener(() => {
            Invoke();
        });
    }
    public void Invoke() {
        Instantiate(_settingsControllerPrefab);
    }
}
