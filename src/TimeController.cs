/*
 * Drives battle speed and pause from four buttons and from the P, [ and ] keys, which select
 * normal, double and triple speed. Clicks and keys go through SetTimeScale or SetPause, which set
 * Time.timeScale or raise GameInput.Action_BattlePause and mark the chosen button with its pressed
 * sprite. Every frame Update also re-derives the button sprites from Time.timeScale.
 * PauseSpriteChanger, subscribed to Action_BattlePause, sets the pause sprite from
 * GlobalGameController's game state. Subscriptions made in Awake are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TimeController : MonoBehaviour
{
    /// <summary>
    /// Time scales for triple and double speed, set in the inspector; Update compares
    /// Time.timeScale with them exactly.
    /// </summary>
    [SerializeField] private float _tripleTime;
    [SerializeField] private float _doubleTime;
    [SerializeField] private Button _settings;
    [SerializeField] private Button _time_triple;
    [SerializeField] private Button _time_double;
    [SerializeField] private Button _time_regular;
    [SerializeField] private Button _pause;

    /// <summary>
    /// Looked up lazily in Update, then kept, so shortcuts can be ignored while the console's input
    /// field is open.
    /// </summary>
    ConsoleCanvas _console; //hotfix for console calls

    void Awake()
    {
        _time_regular.image.sprite = _time_regular.spriteState.pressedSprite;

        _time_triple.onClick.AddListener(() => { SetTimeScale(_tripleTime, _time_triple); });
        _time_double.onClick.AddListener(() => { SetTimeScale(_doubleTime, _time_double); });
        _time_regular.onClick.AddListener(() => { SetTimeScale(1f, _time_regular); });
        _pause.onClick.AddListener(() => { SetPause(); });

        if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);

        GameInput.Action_BattlePause += PauseSpriteChanger;
    }

    public void Pause()
    {
        GameInput.Action_EscapePause();
    }

    void Update()
    {
        if (_console == null) _console = FindObjectOfType<ConsoleCanvas>();
        // Each shortcut applies only when the console input field is not active in the hierarchy
        // and no CrowdedCargoUI instance exists.
        if (Input.GetKeyDown(KeyCode.P))
            if ((_console == null || !_console.InputField.gameObject.activeInHierarchy) && CrowdedCargoUI.Instance == null)
                SetTimeScale(1f, _time_regular);
        if (Input.GetKeyDown(KeyCode.LeftBracket))
            if ((_console == null || !_console.InputField.gameObject.activeInHierarchy) && CrowdedCargoUI.Instance == null)
                SetTimeScale(_doubleTime, _time_double);
        if (Input.GetKeyDown(KeyCode.RightBracket))
            if ((_console == null || !_console.InputField.gameObject.activeInHierarchy) && CrowdedCargoUI.Instance == null)
                SetTimeScale(_tripleTime, _time_triple);


        // Branches are checked in order, so a _doubleTime of 1 shows as normal speed, and a scale
        // matching none of them leaves the sprites as they are.
        if (Time.timeScale == 0f)
        {
            _time_triple.image.sprite = _time_triple.spriteState.disabledSprite;
            _time_double.image.sprite = _time_double.spriteState.disabledSprite;
            _time_regular.image.sprite = _time_regular.spriteState.disabledSprite;
            _pause.image.sprite = _pause.spriteState.pressedSprite;
        }
        else if (Time.timeScale == 1f)
        {
            _time_triple.image.sprite = _time_triple.spriteState.disabledSprite;
            _time_double.image.sprite = _time_double.spriteState.disabledSprite;
            _time_regular.image.sprite = _time_regular.spriteState.pressedSprite;
            _pause.image.sprite = _pause.spriteState.disabledSprite;
        }
        else if (Time.timeScale == _doubleTime)
        {
            _time_triple.image.sprite = _time_triple.spriteState.disabledSprite;
            _time_double.image.sprite = _time_double.spriteState.pressedSprite;
            _time_regular.image.sprite = _time_regular.spriteState.disabledSprite;
            _pause.image.sprite = _pause.spriteState.disabledSprite;
        }
        else if (Time.timeScale == _tripleTime)
        {
            _time_triple.image.sprite = _time_triple.spriteState.pressedSprite;
            _time_double.image.sprite = _time_double.spriteState.disabledSprite;
            _time_regular.image.sprite = _time_regular.spriteState.disabledSprite;
            _pause.image.sprite = _pause.spriteState.disabledSprite;
        }
    }

    /// <summary>
    /// Listeners and the static subscription go with the object, so later clicks and events no
    /// longer reach it.
    /// </summary>
    void OnDestroy()
    {
        _time_triple.onClick.RemoveAllListeners();
        _time_double.onClick.RemoveAllListeners();
        _time_regular.onClick.RemoveAllListeners();
        _pause.onClick.RemoveAllListeners();
        GameInput.Action_BattlePause -= PauseSpriteChanger;
    }

    void PauseSpriteChanger()
    {
        // Any of the three pause states marks the pause button pressed; any other state clears it.
        if (GlobalGameController.Instance.GameState == GameState.BattlePause ||
            GlobalGameController.Instance.GameState == GameState.BattleAndGamePaused ||
            GlobalGameController.Instance.GameState == GameState.GamePause)
        {
            _pause.image.sprite = _pause.spriteState.pressedSprite;
        }
        else
        {
            _pause.image.sprite = _pause.spriteState.disabledSprite;
        }
    }
    void SetPause()
    {
        // When the game state is already one of the pause states the click is ignored and the
        // event is not raised.
        if (GlobalGameController.Instance.GameState == GameState.BattlePause ||
            GlobalGameController.Instance.GameState == GameState.BattleAndGamePaused ||
            GlobalGameController.Instance.GameState == GameState.GamePause)
            return;

        _time_triple.image.sprite = _time_triple.spriteState.disabledSprite;
        _time_double.image.sprite = _time_double.spriteState.disabledSprite;
        _time_regular.image.sprite = _time_regular.spriteState.disabledSprite;
        _pause.image.sprite = _pause.spriteState.pressedSprite;
        // Clearing the selection keeps the clicked button from staying selected in the
        // EventSystem.
        EventSystem.current.SetSelectedGameObject(null);
        // Raising the event also runs PauseSpriteChanger through the subscription made in Awake.
        GameInput.Action_BattlePause();
    }
    void SetTimeScale(float value, Button selectedButton)
    {
        // In a pause state the event is raised before the new scale is set; pressing [ while
        // paused raises Action_BattlePause and then sets Time.timeScale to _doubleTime.
        if (GlobalGameController.Instance.GameState == GameState.BattlePause ||
            GlobalGameController.Instance.GameState == GameState.BattleAndGamePaused ||
            GlobalGameController.Instance.GameState == GameState.GamePause)
        {
             GameInput.Action_BattlePause();
        }
        Time.timeScale = value;
        _time_triple.image.sprite = _time_triple.spriteState.disabledSprite;
        _time_double.image.sprite = _time_double.spriteState.disabledSprite;
        _time_regular.image.sprite = _time_regular.spriteState.disabledSprite;
        _pause.image.sprite = _pause.spriteState.disabledSprite;
        // Only the chosen button ends pressed; the others, pause included, show disabled.
        selectedButton.image.sprite = selectedButton.spriteState.pressedSprite;
        EventSystem.current.SetSelectedGameObject(null);
    }
}
