/*
 * Shows the state of one ship module as a button. After the first frame it finds the module whose
 * ship ID and module ID match its settings and loads that module's three sprites, or destroys
 * itself when none matches. Status broadcasts from UIController then switch the sprite, charge
 * fill, timer, ready and empty markers. ActivateModule sends the activate request on the same
 * broadcast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModuleUIButton : MonoBehaviour
{
    [SerializeField] private int m_ShipID;
    [SerializeField] private int m_ModuleID;
    [SerializeField] private Image m_GraphicsImage;
    [SerializeField] private Text m_TimerText;
    [SerializeField] private Image m_ChargingImage;
    [SerializeField] private GameObject m_ReadyObject;
    [SerializeField] private GameObject m_empty;
    [SerializeField] private RectTransform m_BasePanel;

    private Sprite baseSprite;
    private Sprite lounchSprite;
    private Sprite doneSprite;

    private IEnumerator Start()
    {
        // Waiting until the end of the first frame lets the battle set up its players and modules
        // before they are read.
        yield return new WaitForEndOfFrame();
        UIController.Action_SetModuleStatus += SetStatus;
        foreach (PlayerController_Base player in BattleController.Instance.Players)
        {
            if (player.ID != m_ShipID)
                continue;
            
            ShipModulesSlot slot = player.gameObject.GetComponent<ShipModulesSlot>();
            foreach (var module in slot.Modules)
            {
                if (!module)
                    continue;

                if (module.ID == m_ModuleID)
                {

                    baseSprite = DataLoader.LoadSprite(module.UISprite, AssetBundleType.ships);
                    lounchSprite = DataLoader.LoadSprite(module.UILounchSprite, AssetBundleType.ships);
                    doneSprite = DataLoader.LoadSprite(module.UIDoneSprite, AssetBundleType.ships);
                    yield break;
                }
            }

           
            
        }
        // Reached only when no module matched; Destroy is deferred, so the base panel still
        // shrinks by 86 units of width.
        Destroy(gameObject);
        Vector2 size = m_BasePanel.sizeDelta;
        size.x -= 86;
        m_BasePanel.sizeDelta = size;
    }

    private void OnDestroy()
    {
        UIController.Action_SetModuleStatus -= SetStatus;
    }
    
    private void SetStatus(int shipID, int moduleID , ShipModule_Base.ModuleStatus status,float val)
    {
        // Passive updates change nothing, and updates meant for other buttons are skipped.
        if (status == ShipModule_Base.ModuleStatus.passive)
            return;
        
        if (shipID != m_ShipID || moduleID != m_ModuleID)
            return;

        // Each indicator is shown only for its own status, so an activate broadcast, which has no
        // case below, hides all three.
        m_TimerText.gameObject.SetActive(status == ShipModule_Base.ModuleStatus.inAction && val > 0);
        m_ChargingImage.gameObject.SetActive(status == ShipModule_Base.ModuleStatus.charging);
        m_ReadyObject.SetActive(status == ShipModule_Base.ModuleStatus.ready);
        switch (status)
        {
            case ShipModule_Base.ModuleStatus.ready:
                m_GraphicsImage.sprite = baseSprite;
                break;
            case ShipModule_Base.ModuleStatus.charging:
                m_GraphicsImage.sprite = baseSprite;
                // For charging, val is used directly as the fill amount.
                m_ChargingImage.fillAmount = val;
                break;
            case ShipModule_Base.ModuleStatus.inAction:
                if (lounchSprite)
                    m_GraphicsImage.sprite = lounchSprite;
                if (val > 0)
                    m_TimerText.text = val.ToString();
                break;
        
        }

        // A done status with 0.1 or less shows the empty marker; above that the value stays on the
        // timer, so done with 3 reads 3.
        if (val <= 0.1f && status == ShipModule_Base.ModuleStatus.done)
        {
            m_empty.gameObject.SetActive(true);
            m_ChargingImage.gameObject.SetActive(false);
            m_ReadyObject.gameObject.SetActive(false);
        }
        else if (val > 0 && status == ShipModule_Base.ModuleStatus.done)
        {
            m_TimerText.gameObject.SetActive(true);

            m_TimerText.text = val.ToString();


        }
      
    }

    private void Update()
    {
        
    }

    public void ActivateModule()
    {
        // A Select action with no targets is sent before the module is asked to activate with
        // value 0.
        GameInput.Action_GameAction.Invoke(InputController.InputGameAction.Select, null, null, false);
        UIController.Action_SetModuleStatus.Invoke(m_ShipID, m_ModuleID, ShipModule_Base.ModuleStatus.activate,0);
    }
}
