/*
 * Drives one weapon slot button (m_ID) of one ship (m_ShipID, where 0 is the mothership and other
 * ships count from 1) through the Disabled, Ready and Active states. Initialize subscribes to
 * UIController and GameInput events, loads the weapon sprite from save or tutorial data, and sets
 * the hotkey label. Destroy removes the same subscriptions. Every handler checks the ship and slot
 * pair, so one broadcast reaches all buttons but changes only the matching one. Selection
 * broadcasts also move any other Active button back to Ready.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/*
Кнопка оружия
*/
public class Button_Weapon : Button_Base, IPointerClickHandler
{
    //Компонент анимации
    private Animator animator;
    //Спрайт оружия
    private string spriteName = string.Empty;
    //Название корабля
    private string name_of_Ship = string.Empty;
    //Номер корабля
    [SerializeField]
    private int m_ShipID;
    //Графика оружия
    [SerializeField]
    private Image m_Graphics;
    //Текст горячих клавишь
    [SerializeField]
    private Text m_HotkeyText;

    //Инициализация
    public override void Initialize()
    {
        base.Initialize();
        animator = GetComponent<Animator>();
        // The animator stays off until AnimateButton enables it.
        animator.enabled = false;
        button = GetComponent<Button>();
        m_SelectedFrame.SetActive(false);
        m_Text.text = m_ReadyText;

        UIController.Action_ReloadWeapon += ReloadSlider;

        m_ReloadSlider.value = 0f;
        // Every button starts Disabled. A non-mothership button with a valid slot is moved to
        // Ready further down by its own activation event.
        currentState = ButtonState.Disabled;
        UIController.Action_SetWeaponSelection += ChangeState;
        // Mothership slots listen to a separate activation event, so Action_ActivateWeapon
        // broadcasts never reach their Activate.
        if (m_ShipID == 0)
        {
            UIController.Action_ActivatMotherShipWeapon += Activate;
        }else
        {
            UIController.Action_ActivateWeapon += Activate;
        }
        GameInput.Action_KeyboardNumber += ChangeStateKey;
        GameInput.Action_GameAction += OnAnyClick;

        #region Sprite
        if (m_ShipID == 0)
        {
            // Tutorial data replaces the save profile as the source of the ship and weapon names.
            if(TutorialShipData.Instance.IsThisTutorial)
            { 
                // A slot index past the ship's weapon count leaves spriteName empty, so no sprite
                // is loaded and the prefab image stays.
                if (m_ID < TutorialShipData.Instance.Mothership.weapons.Length)
                {
                    name_of_Ship = TutorialShipData.Instance.Mothership.ShipName;
                    spriteName = TutorialShipData.Instance.Mothership.weapons[m_ID].WeaponName;
                }
            }
            else if (m_ID < Profile.SaveGameData.PlayerShipsData.MotherShip.weapons.Length)
            {
                name_of_Ship = Profile.SaveGameData.PlayerShipsData.MotherShip.ShipName;
                spriteName = Profile.SaveGameData.PlayerShipsData.MotherShip.weapons[m_ID].WeaponName;
            }

        }
        else
        {
            // A ship whose saved HP is zero or below loses its button. ShipsHP is indexed from 0,
            // hence m_ShipID - 1.
            if (Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[m_ShipID - 1] <= 0)
            {
                Destroy(gameObject);
                return;
            }
            if (TutorialShipData.Instance.IsThisTutorial)
            {
                if (m_ID < TutorialShipData.Instance.ShipsList()[m_ShipID - 1].weapons.Length)
                {
                    name_of_Ship = TutorialShipData.Instance.ShipsList()[m_ShipID - 1].ShipName;
                    spriteName = TutorialShipData.Instance.ShipsList()[m_ShipID - 1].weapons[m_ID].WeaponName;
                    // Raising the event here reaches this button's own Activate, subscribed above,
                    // which sets Ready and the active color. The slider is then filled.
                    UIController.Action_ActivateWeapon(m_ShipID, m_ID, true, false);
                    m_ReloadSlider.value = 1f;
                }
            }
            else if (m_ID < Profile.SaveGameData.PlayerShipsData.Ships[m_ShipID - 1].weapons.Length)
            {

                name_of_Ship = Profile.SaveGameData.PlayerShipsData.Ships[m_ShipID - 1].ShipName;
                spriteName = Profile.SaveGameData.PlayerShipsData.Ships[m_ShipID - 1].weapons[m_ID].WeaponName;
                UIController.Action_ActivateWeapon(m_ShipID, m_ID, true, false);
                m_ReloadSlider.value = 1f;
            }
        }
        if (!string.IsNullOrEmpty(spriteName))
        {
            // If LoadSprite returns null, the current image is left untouched.
            Sprite s = DataLoader.LoadSprite(spriteName, AssetBundleType.ships);

            if (s)
            {
                m_Graphics.sprite = s;
            }
        }
        if (m_Graphics.sprite != null)
        {
            // If the image still shows the sprite named AlphaSquare, Disaling shuts the slot down
            // after 0.25 s. Invoke finds the method by its name string, so renaming the method
            // breaks this call.
            if (m_Graphics.sprite.name == "AlphaSquare")
            {
                Invoke("Disaling", 0.25f);
            }
        }
        #endregion
        // For example, ship 1, slot 2 gives the label 7.
        m_HotkeyText.text = getHotkeyNm();
    }

    /*Выключение графики при отсутствии оружия*/
    private void Disaling()
    {
        // RightClick resets the state and the slider and broadcasts deactivation before the
        // graphic is hidden.
        RightClick();

        m_ReloadSlider.value = 0f;
        m_Graphics.gameObject.SetActive(false);
        GetComponent<Button>().interactable = false;
        Destroy(GetComponent<EventTrigger>());
        // These resolve to UnityEngine.Object.Destroy on components. Destroy(this) removes this
        // script and is not the parameterless Destroy override below.
        Destroy(this);
    }

    /*Уничтожение*/
    public override void Destroy()
    {
        // Undoes each subscription made in Initialize, choosing the same activation event by
        // m_ShipID.
        UIController.Action_ReloadWeapon -= ReloadSlider;
        UIController.Action_SetWeaponSelection -= ChangeState;
        if (m_ShipID == 0)
        {
            UIController.Action_ActivatMotherShipWeapon -= Activate;
        }
        else
        {
            UIController.Action_ActivateWeapon -= Activate;
        }
        
        GameInput.Action_KeyboardNumber -= ChangeStateKey;
        GameInput.Action_GameAction -= OnAnyClick;
    }

    /*Нажатие левой кнопкой*/
    public override void OnButtonClick()
    {
        switch (currentState)
        {
            case ButtonState.Disabled:
                // A disabled button only requests activation here. Its own state changes when
                // Activate receives a matching call.
                UIController.Action_ActivateWeapon(m_ShipID, m_ID, true, false);
                break;
            case ButtonState.Ready:
                // The state becomes Active before the broadcast. The broadcast also calls
                // ChangeState on this button, which re-enters OnButtonClick and hits the empty
                // Active case instead of repeating the Ready case endlessly.
                currentState = ButtonState.Active;
                UIController.Action_SetWeaponSelection(m_ShipID, m_ID);
                break;
            case ButtonState.Active:
                break;
            case ButtonState.OnCooldown:
                break;
            default:
                break;
        }
    }

    /*Нажатие горячих клавишь*/
    public void OnButtonClickKey()
    {
        switch (currentState)
        {
            case ButtonState.Disabled:
                UIController.Action_ActivateWeapon(m_ShipID, m_ID, true, false);
                break;
            case ButtonState.Ready:
                // A hotkey on a ready weapon does not select it. The state passes through Active
                // to Disabled, the slider empties, and the same deactivation event as RightClick
                // is raised with its last flag true.
                currentState = ButtonState.Active;
                AnimateButton(false);
                SetButtonData(false);
                currentState = ButtonState.Disabled;
                m_ReloadSlider.value = 0f;
                UIController.Action_ActivateWeapon(m_ShipID, m_ID, false, true);
                break;
            case ButtonState.Active:
                break;
            case ButtonState.OnCooldown:
                break;
            default:
                break;
        }
    }

    /*Нажатие любой кнопки*/
    public void OnAnyClick(InputController.InputGameAction action, MapCell_Base cell, GameObject obj, bool isHorizontal)
    {
        
        // Only the Select action matters, and only while this button is Active. It returns the
        // button to Ready with the active color and the animation off.
        if (action == InputController.InputGameAction.Select)
        {
            if (currentState==ButtonState.Active)
            {
                currentState = ButtonState.Ready;
                ActivateGraphisc(true);
                AnimateButton(false);
            }
        }
    }

    /*Активация кнопки*/
    private void Activate(int ship, int nm, bool isActive, bool ruturnEnergy)
    {
        // The fourth argument is not read here. isActive alone picks between Ready with the active
        // color and Disabled with an empty slider and the ready color.
        if (ship==m_ShipID && nm == m_ID)
        {
            if(isActive)
            {
                currentState = ButtonState.Ready;
                ActivateGraphisc(true);
                SetButtonData(true);
            }
            else
            {
                currentState = ButtonState.Disabled;
                m_ReloadSlider.value = 0f;
                ActivateGraphisc(false);
                SetButtonData(false);
            }
        }      
    }

    /*Нажатие мышью*/
    public void OnPointerClick(PointerEventData eventData)
    {
        // A left click takes the same path as the selection event, and a right click resets the
        // button to Disabled.
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            LeftClick();
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            RightClick();
        }
    }

    /*Нажатие левой кнопкой мыши*/
    public void LeftClick()
    {
        ChangeState(m_ShipID, m_ID);
    }
    /*Нажатие правой кнопкой мыши*/
    public void RightClick()
    {

        AnimateButton(false);
        SetButtonData(false);
        currentState = ButtonState.Disabled;
        m_ReloadSlider.value = 0f;
        UIController.Action_ActivateWeapon(m_ShipID, m_ID, false, true);
    }

    /*Изменение состояния мышью*/
    private void ChangeState(int ship, int nm)
    {
        if(ship ==m_ShipID && nm == m_ID)
        {
            OnButtonClick();
        }else
        {
            // Another button was selected, so this one drops back to Ready if it was Active.
            if (currentState == ButtonState.Active)
            {
                AnimateButton(false);
                currentState = ButtonState.Ready;
                SetButtonData(true);
            }
        }
    }

    /*Изменение состояния клавиатурой*/
    private void ChangeStateKey(int ship, int nm)
    {
        if (ship == m_ShipID && nm == m_ID)
        {
            // A matching hotkey runs OnButtonClickKey. Any other number key moves this button from
            // Active back to Ready.
            OnButtonClickKey();
        }
        else
        {
            if (currentState == ButtonState.Active)
            {
                AnimateButton(false);
                currentState = ButtonState.Ready;
                SetButtonData(true);
            }
        }
    }

    /*Анимация кнопки*/
    public void AnimateButton(bool isActive)
    {
        animator.enabled = isActive;
        animator.SetBool("IsActive", isActive);
    }

    /*Активация подсветки*/
    public void ActivateGraphisc(bool isActive)
    {
        if (isActive)
        {
            button.image.color = m_ActiveColor;
        }else
        {
            button.image.color = m_ReadyColor;
        }
    }

    /*Обновления слайдера перезарядки*/
    public override void ReloadSlider(int ship, int id, float val)
    {
        // Buttons without a slider ignore reload updates, and updates for other ship and slot
        // pairs are skipped.
        if (m_ReloadSlider && ship == m_ShipID && id == m_ID)
        {
            m_ReloadSlider.value = val;
        }
    }

    /*Получение имени кнопки*/
    private string getHotkeyNm()
    {
        // Four slots per ship map onto the number row. Ship 0, slots 0-3 give 1-4. Ship 2, slot 1
        // gives 10, shown as 0; slot 2 gives 11, shown as "-"; slot 3 gives 12, shown as "=".
        // Larger values print as plain numbers.
        int key = m_ShipID * 4 + m_ID + 1;
        if (key == 10)
        {
            key = 0;
        }
        if (key == 11)
        {
            return "-";
        }
        if (key == 12)
        {
            return "=";
        }
        return key.ToString();
    }
}
