/*
 * Runs the settings window. Awake records the current volumes and shows them on the scrollbars and
 * as 0–100 labels. It links the scrollbars so each move sets the SoundController volume at once,
 * and marks the button of the current language. Close restores the recorded volumes, which fires
 * the scrollbar listeners and reapplies them. It then stores the fullscreen toggle and destroys
 * the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SettingsController : MonoBehaviour {

    [SerializeField] private Scrollbar _musicScrollBar;
    [SerializeField] private Scrollbar _soundScrollBar;
    [SerializeField] private Button _closeBtn;
    [SerializeField] private Button _applyBtn;
    [SerializeField] private Text _musicValue;
    [SerializeField] private Text _soundalue;

    private BattleController _battleController;

    /// <summary>
    /// The volumes as they were on opening; CancelSettings puts them back.
    /// </summary>
    private float _previousMusicValue;
    private float _previousSoundValue;

    public Button ENGBtn;
    public Button RUSBtn;

    public Sprite Disabled;
    public Sprite Highlighted;
    public Sprite Pressed;

    void Awake() {
        _closeBtn.onClick.AddListener(() => {
            CancelSettings();
        });

        _previousMusicValue = Profile.PlayerSettings.MusicVolume;
        _previousSoundValue = Profile.PlayerSettings.SoundVolume;

        // The listeners are added only after these assignments, so showing the saved values does
        // not push them to SoundController again.
        _musicScrollBar.value = _previousMusicValue;
        _soundScrollBar.value = _previousSoundValue;

        // The cast truncates: 0.756 shows as 75.
        _soundalue.text = ((int)(_soundScrollBar.value * 100)).ToString();
        _musicValue.text = ((int)(_musicScrollBar.value * 100)).ToString();

        _musicScrollBar.onValueChanged.AddListener((value) => { ChangeMusicLevel(value); });
        _soundScrollBar.onValueChanged.AddListener((value) => { ChangeSoundLevel(value); });

        ENGBtn.onClick.AddListener(SelectButtonEng);
        RUSBtn.onClick.AddListener(SelectButtonRus);

        // Only the main language marks ENG; any other language marks RUS.
        if (LocalizationManager.Instance.MainLanguage == LocalizationManager.Instance._mainLanguage) {
            SelectButtonEng();
        } else {
            SelectButtonRus();
        }


    }

    void SelectButtonEng() {
        ENGBtn.image.sprite = Pressed;
        RUSBtn.image.sprite = Disabled;
    }

    void SelectButtonRus() {
        ENGBtn.image.sprite = Disabled;
        RUSBtn.image.sprite = Pressed;
    }

    public void OnEngEnter() {
        ENGBtn.image.sprite = Highlighted;
    }

    /// <summary>
    /// On hover exit the sprite returns to the current language state: pressed if this language is
    /// selected, otherwise disabled.
    /// </summary>
    public void EngExit() {
        if (LocalizationManager.Instance.MainLanguage == LocalizationManager.Instance._mainLanguage) {
            ENGBtn.image.sprite = Pressed;
        } else {
            ENGBtn.image.sprite = Disabled;
        }
    }

    public void OnRusEnter() {
        RUSBtn.image.sprite = Highlighted;
    }

    public void RusExit() {
        if (LocalizationManager.Instance.MainLanguage != LocalizationManager.Instance._mainLanguage) {
            RUSBtn.image.sprite = Pressed;
        } else {
            RUSBtn.image.sprite = Disabled;
        }
    }

    public void ChangeMusicLevel(float value) {
        CreateSingletonGameObject<SoundController>.Instance.MusicVolume(value);
        _musicValue.text = ((int)(_musicScrollBar.value * 100)).ToString();
    }

    public void ChangeSoundLevel(float value) {
        CreateSingletonGameObject<SoundController>.Instance.SoundVolume(value);
        _soundalue.text = ((int)(_soundScrollBar.value * 100)).ToString();
    }

    public void CancelSettings() {
        // Setting a different Scrollbar.value raises onValueChanged, which runs ChangeMusicLevel
        // and ChangeSoundLevel with the old values.
        _musicScrollBar.value = _previousMusicValue;
        _soundScrollBar.value = _previousSoundValue;
        CloseWindow();
    }

    public void SetLanguageRU() {
        // Only the language changes here; the button sprites are not touched.
        LocalizationManager.Instance.MainLanguage = LocalizationManager.Instance._secondLanguage;
    }

    public void SetLanguageENG() {
        LocalizationManager.Instance.MainLanguage = LocalizationManager.Instance._mainLanguage;
    }

    public void CloseWindow() {
        // Without a UIScreenSizeChanger in the scene, CurrentFullScreen is left as it was.
        var ssc = FindObjectOfType<UIScreenSizeChanger>();
        if (ssc) {
            LocalizationManager.Instance.CurrentFullScreen = ssc._toggle.isOn;
        }

        Destroy(gameObject);
    }

    public void Update() {
        if (LocalizationManager.Instance != null) {
            if (LocalizationManager.Instance.MainLanguage == LocalizationManager.Instance._secondLanguage) {

            } else if (LocalizationManager.Instance.MainLanguage == LocalizationManager.Instance._mainLanguage) {
            }
        }
    }

}
