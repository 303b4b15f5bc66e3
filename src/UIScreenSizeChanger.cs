/*
 * Ties a full-screen toggle and a resolution dropdown to Unity's Screen. Start lists each
 * Screen.resolutions entry as WIDTHxHEIGHT and selects the index kept in
 * LocalizationManager.Instance.CurrentResolution before adding the listener, so that first
 * selection never runs SetResolution. SetResolution stores the picked index there and applies it
 * with the toggle's full-screen state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The settings window's screen size choice (a resolution list) and full-screen toggle.
/// </summary>
public class UIScreenSizeChanger : MonoBehaviour
{
    public Toggle _toggle;
    [SerializeField] private Dropdown _resolutions;

    private void Start()
    {
        _toggle.isOn = Screen.fullScreen;
        _toggle.onValueChanged.AddListener(isOn => Screen.fullScreen = isOn);

        var options = new List<string>();
        foreach (var resolution in Screen.resolutions)
            options.Add(resolution.width + "x" + resolution.height);
        _resolutions.ClearOptions();
        _resolutions.AddOptions(options);
        _resolutions.value = LocalizationManager.Instance.CurrentResolution;
        _resolutions.onValueChanged.AddListener(SetResolution);
    }

    private void SetResolution(int index)
    {
        LocalizationManager.Instance.CurrentResolution = index;
        var resolution = Screen.resolutions[index];
        Screen.SetResolution(resolution.width, resolution.height, _toggle.isOn);
    }
}
