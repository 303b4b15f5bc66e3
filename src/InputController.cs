using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Battle mouse and keyboard. Turns raw input into GameInput actions: cells and objects under the
/// mouse, right-click moves, right-hold rotation, left-click selection, weapon hotkeys, the two
/// pauses and the debug console key. Listeners decide what each action means for them.
/// </summary>
public class InputController : MonoBehaviour
{
    /// <summary>
    /// Select: left click (the clicked object, or null for empty space). Highlight: what is under
    /// the mouse, sent every frame. RightUp: a right click released on a cell. RightBrake: a right
    /// press that did not end as a click. RotateTo: flip the selected ship. RotateBase: a right
    /// hold dragged to a side; isHorizontal gives the side.
    /// </summary>
    public enum InputGameAction
    {
        Select,
        Highlight,
        RightUp,
        RightBrake,
        RotateTo,
        RotateBase
    }

    /// <summary>
    /// Which mouse buttons are down, or were let go this frame.
    /// </summary>
    public enum MouseCombo
    {
        none,
        left,
        right,
        leftAndRight
    }

    /// <summary>
    /// False while the debug console has the keyboard; DebugConsole flips it when a command runs,
    /// and every controller sets it again each frame from the console's input field.
    /// </summary>
    public static bool isActive = true;

    /// <summary>
    /// Read from the mouse itself, so it also answers in scenes without a controller, e.g. on a
    /// pointer up it still reports the button that was just let go.
    /// </summary>
    public static MouseCombo CurrentMouseCombo
    {
        get
        {
            bool left = Input.GetMouseButton(0) || Input.GetMouseButtonUp(0);
            bool right = Input.GetMouseButton(1) || Input.GetMouseButtonUp(1);

            if (left && right)
                return MouseCombo.leftAndRight;
            if (left)
                return MouseCombo.left;
            if (right)
                return MouseCombo.right;
            return MouseCombo.none;
        }
    }

    #region Characteristics

    [SerializeField]
    private KeyCode m_ConsoleKey = KeyCode.BackQuote;
    [SerializeField]
    private KeyCode m_RotateKey = KeyCode.R;

    /// <summary>
    /// Hotkeys in slot order: 1-9, 0, '-' and '='. Key k (from 1) is ship (k - 1) / 4, slot
    /// (k - 1) % 4, matching the labels Button_Weapon shows.
    /// </summary>
    private static readonly KeyCode[] weaponKeys =
    {
        KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4,
        KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8,
        KeyCode.Alpha9, KeyCode.Alpha0, KeyCode.Minus, KeyCode.Equals
    };
    private const int weaponsPerShip = 4;

    private ConsoleCanvas console;
    private bool isSwitchingConsole;

    private int screenWidth, screenHeight;

    // Right button: press time (unscaled, so it also works in a battle pause), press point in
    // world space, and whether the hold has turned into a rotation.
    private bool isRightPressed;
    private float rightPressTime;
    private Vector2 rightPressPoint;
    private bool isRotating;
    private bool lastRotationHorizontal;

    #endregion

    #region Unity Events

    private void Start()
    {
        isActive = true;
        FitCamera();
    }

    private void Update()
    {
        // While the console is being switched the routine holds isActive.
        if (!isSwitchingConsole)
        {
            isActive = !IsConsoleOpen();
        }

        if (Input.GetKeyDown(m_ConsoleKey))
        {
            SwitchConsole();
            CancelRightPress();
            return;
        }

        if (Screen.width != screenWidth || Screen.height != screenHeight)
        {
            FitCamera();
        }

        // The crowded cargo window stops the game and takes the mouse; the console takes the
        // keyboard.
        if (!isActive || CrowdedCargoUI.Instance)
        {
            CancelRightPress();
            return;
        }

        ReadKeyboard();

        if (IsBattleInput())
        {
            ReadMouse();
        }
        else
        {
            CancelRightPress();
        }
    }

    private void OnDisable()
    {
        isRightPressed = false;
        isRotating = false;
    }

    #endregion

    #region Camera

    /// <summary>
    /// Orthographic size for the current screen aspect: MaxCameraSize at MinScreenAspect (narrow
    /// screens see more height, so the field still fits in width) down to MinCameraSize at
    /// MaxScreenAspect, linear in between and clamped outside. For example, at the midpoint aspect
    /// of 1.51 the size is 6.6.
    /// </summary>
    public static float CalculateCameraSize()
    {
        if (Screen.height <= 0)
            return GameConstants.MaxCameraSize;

        float aspect = (float)Screen.width / Screen.height;
        float t = Mathf.InverseLerp(GameConstants.MinScreenAspect, GameConstants.MaxScreenAspect, aspect);
        return Mathf.Lerp(GameConstants.MaxCameraSize, GameConstants.MinCameraSize, t);
    }

    /// <summary>
    /// Fits Camera.main to the screen aspect at start and whenever the screen size changes.
    /// </summary>
    private void FitCamera()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        Camera camera = Camera.main;
        if (camera)
        {
            camera.orthographicSize = CalculateCameraSize();
        }
    }

    #endregion

    #region Keyboard

    private void ReadKeyboard()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GameInput.Action_BattlePause();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GameInput.Action_EscapePause();
        }

        // Weapon hotkeys and rotation act on the battle only.
        if (!IsBattleInput())
            return;

        for (int i = 0; i < weaponKeys.Length; i++)
        {
            if (Input.GetKeyDown(weaponKeys[i]))
            {
                GameInput.Action_KeyboardNumber(i / weaponsPerShip, i % weaponsPerShip);
            }
        }

        if (Input.GetKeyDown(m_RotateKey))
        {
            GameInput.Action_GameAction(InputGameAction.RotateTo, null, null, false);
        }
    }

    #endregion

    #region Mouse

    /// <summary>
    /// Presses that start over UI (ship and obstacle buttons, the weapons panel) are left to the
    /// UI, which sends its own Select and Highlight.
    /// </summary>
    private void ReadMouse()
    {
        Camera camera = Camera.main;
        if (!camera)
            return;

        Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
        Vector2 mousePoint = new Vector2(worldPoint.x, worldPoint.y);
        bool isOverUI = IsPointerOverUI();

        MapCell_Base cell;
        GameObject obj;
        GetUnderMouse(mousePoint, out cell, out obj);

        // Left button: select what was clicked, or nothing.
        if (Input.GetMouseButtonDown(0) && !isOverUI)
        {
            GameInput.Action_GameAction(InputGameAction.Select, null, obj, false);
        }

        // Right button: a short click moves, a hold dragged to a side rotates.
        if (Input.GetMouseButtonDown(1) && !isOverUI)
        {
            isRightPressed = true;
            isRotating = false;
            rightPressTime = Time.unscaledTime;
            rightPressPoint = mousePoint;
        }

        if (isRightPressed)
        {
            if (Input.GetMouseButtonUp(1) || !Input.GetMouseButton(1))
            {
                ReleaseRight(cell, obj);
            }
            else
            {
                UpdateRotation(mousePoint);
            }
        }

        // The route preview follows the mouse, except while the hold is choosing a rotation.
        if (!isRotating && !isOverUI)
        {
            GameInput.Action_GameAction(InputGameAction.Highlight, cell, obj, false);
        }
    }

    /// <summary>
    /// After RightMouseHold the press becomes a rotation once the mouse has moved half a cell
    /// from where it was pressed; the side with the longer drag wins. RotateBase is sent again
    /// only when the side changes.
    /// </summary>
    private void UpdateRotation(Vector2 mousePoint)
    {
        if (Time.unscaledTime - rightPressTime < GameConstants.RightMouseHold)
            return;

        Vector2 drag = mousePoint - rightPressPoint;
        if (!isRotating && drag.magnitude < GameConstants.CellSize * 0.5f)
            return;

        bool isHorizontal = Mathf.Abs(drag.x) >= Mathf.Abs(drag.y);
        if (isRotating && isHorizontal == lastRotationHorizontal)
            return;

        isRotating = true;
        lastRotationHorizontal = isHorizontal;
        GameInput.Action_GameAction(InputGameAction.RotateBase, null, null, isHorizontal);
    }

    /// <summary>
    /// A release within RightMouseClick over a cell is a move order; anything else (a longer
    /// hold, a rotation, a release off the field) cancels, so the preview goes back to the route.
    /// </summary>
    private void ReleaseRight(MapCell_Base cell, GameObject obj)
    {
        bool isClick = !isRotating && Time.unscaledTime - rightPressTime <= GameConstants.RightMouseClick;

        isRightPressed = false;
        isRotating = false;

        if (isClick && cell)
        {
            GameInput.Action_GameAction(InputGameAction.RightUp, cell, obj, false);
        }
        else
        {
            GameInput.Action_GameAction(InputGameAction.RightBrake, null, null, false);
        }
    }

    private void CancelRightPress()
    {
        if (!isRightPressed)
            return;

        isRightPressed = false;
        isRotating = false;
        GameInput.Action_GameAction(InputGameAction.RightBrake, null, null, false);
    }

    /// <summary>
    /// The cell and the field object (ship, obstacle, asteroid: anything with GameObject_Base)
    /// under the point; either may be null. Cells lie on the Ignore Raycast layer, which the
    /// ray passes through, so they are found by position, each covering CellSize around its centre.
    /// </summary>
    private void GetUnderMouse(Vector2 point, out MapCell_Base cell, out GameObject obj)
    {
        cell = null;
        obj = null;

        RaycastHit2D[] hits = Physics2D.RaycastAll(point, Vector2.zero);
        foreach (RaycastHit2D hit in hits)
        {
            if (!hit.collider)
                continue;

            if (!cell)
            {
                cell = hit.collider.GetComponentInParent<MapCell_Base>();
            }
            if (!obj)
            {
                GameObject_Base fieldObject = hit.collider.GetComponentInParent<GameObject_Base>();
                if (fieldObject)
                {
                    obj = fieldObject.gameObject;
                }
            }
        }

        if (!cell)
        {
            cell = GetCellAtPoint(point);
        }
    }

    private MapCell_Base GetCellAtPoint(Vector2 point)
    {
        float half = GameConstants.CellSize * 0.5f;
        foreach (MapCell_Base mapCell in GameField.Cells)
        {
            if (!mapCell)
                continue;

            Vector3 position = mapCell.transform.position;
            if (Mathf.Abs(point.x - position.x) <= half && Mathf.Abs(point.y - position.y) <= half)
            {
                return mapCell;
            }
        }
        return null;
    }

    private bool IsPointerOverUI()
    {
        return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }

    /// <summary>
    /// Field orders are taken in a running or battle-paused battle, not under the pause menu.
    /// </summary>
    private bool IsBattleInput()
    {
        GlobalGameController controller = CreateSingletonGameObject<GlobalGameController>.Instance;
        if (controller == null)
            return false;

        return controller.GameState == GameState.Battle || controller.GameState == GameState.BattlePause;
    }

    #endregion

    #region Console

    /// <summary>
    /// The console is open while its panel shows the input field.
    /// </summary>
    private bool IsConsoleOpen()
    {
        if (!console)
        {
            console = FindObjectOfType<ConsoleCanvas>();
        }
        return console && console.InputField && console.InputField.gameObject.activeInHierarchy;
    }

    private void SwitchConsole()
    {
        if (isSwitchingConsole)
            return;

        StartCoroutine(SwitchConsoleRoutine(!IsConsoleOpen()));
    }

    /// <summary>
    /// DebugConsole.Instance builds the "ConsoleCanvas" panel when there is none. A panel made
    /// now subscribes to the console in its Start, so the field is switched a frame later, through
    /// Action_Console(null), which only toggles the field.
    /// </summary>
    private IEnumerator SwitchConsoleRoutine(bool open)
    {
        isSwitchingConsole = true;
        isActive = !open;

        DebugConsole debugConsole = DebugConsole.Instance;
        console = FindObjectOfType<ConsoleCanvas>();

        yield return null;

        if (console && console.InputField && debugConsole)
        {
            if (console.InputField.gameObject.activeSelf != open)
            {
                debugConsole.Action_Console(null);
            }

            if (open)
            {
                if (EventSystem.current != null)
                {
                    EventSystem.current.SetSelectedGameObject(console.InputField.gameObject);
                }
                console.InputField.ActivateInputField();
            }
        }

        isActive = !IsConsoleOpen();
        isSwitchingConsole = false;
    }

    #endregion
}
