/*
 * Turns off vsync so the inspector's target frame rate applies, then loads constants.
 */
using UnityEngine;

public class GameInitialization : MonoBehaviour {

    public int _targetFrameRate;

    void Awake() {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = _targetFrameRate;
        GameConstants.LoadSettings();
    }
}
