/*
 * Keeps one player-ship button in step with the game's Select and Highlight actions: a Select
 * shows the active image only while the global selected player equals this button's ID, and a
 * Highlight on that player's object drives the button's hover state. The subscription is added in
 * Start and removed in OnDestroy.
 */
#pragma warning disable CS1591

using UnityEngine;

public class PlayerShipUiSelection : MonoBehaviour
{
    [SerializeField]
    private int m_ID;

    [SerializeField]
    private GameObject m_BaseImage, m_ActiveObject;

    private Button_Base buttonBase;
    private bool isSelected;

    private void Start()
    {
        buttonBase = GetComponent<Button_Base>();

        GameInput.Action_GameAction += setSelection;
    }

    private void OnDestroy()
    {
        GameInput.Action_GameAction -= setSelection;
    }

    private void setSelection(InputController.InputGameAction act, MapCell_Base cell, GameObject obj, bool isHorizontal)
    {
        if (act == InputController.InputGameAction.Select)
        {
            // Both images are set from the same comparison, so exactly one of them is shown.
            m_BaseImage.SetActive(!(CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer == m_ID));
            m_ActiveObject.SetActive(CreateSingletonGameObject<GlobalGameController>.Instance
                .                                                   CurrentSelectedPlayer == m_ID);
        }
        else if (act == InputController.InputGameAction.Highlight)
        {
            if (obj)
            {
                var player = obj.GetComponent<PlayerController_Base>();

                if (player && player.ID == m_ID)
                {
                    // isSelected records that hover was entered here, so the exit below fires once
                    // and only for a hover this handler started.
                    buttonBase.OnMouseEnter();
                    isSelected = true;
                    return;
                }
            }

            // Any other Highlight, including one with no object, ends a hover this button entered.
            if (isSelected)
            {
                isSelected = false;
                buttonBase.OnMouseExit();
            }
        }
    }
}
