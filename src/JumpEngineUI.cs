/*
 * Drives the jump engine panel while fuel remains. A coroutine adds the engine's charge rate plus
 * every value in ChargeBoost once per second until the total reaches
 * GameConstants.EngineUpgradeJumperMaxCount, filling the slider as it goes, and then switches to
 * the ready look. The ready look is the only state that makes the jump button clickable. Engine
 * changes reported by PlayerGenerator reset the rate and can halt or restart the charging.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JumpEngineUI : MonoBehaviour
{
    [SerializeField] private Text m_CapacityText;
    [SerializeField] private Button m_JumpButton;
    [SerializeField] private Image m_Background;
    [SerializeField] private Image m_SliderImage;
    [SerializeField] private Text m_HeaderText;
    [SerializeField] private Text m_StatusText;
    [SerializeField] private Color m_OffBackgroundColor;
    [SerializeField] private Color m_OnBackgroundColor;
    [SerializeField] private Color m_SliderColor;
    [SerializeField] private Color m_ReadySliderColor;
    [SerializeField] private Color m_OffTextColor;
    [SerializeField] private Color m_OnTextColor;
    [SerializeField] private Color m_ReadyTextColor;

    private int currentCharge;
    /// <summary>
    /// Charge added per tick; the 3 set in Start is kept only when no PlayerGenerator instance
    /// exists, otherwise GetEngineUpgrade overwrites it.
    /// </summary>
    private int charge;
    private Coroutine upgradeCoroutine;
    public static JumpEngineUI Instance;

    /// <summary>
    /// Extra charge per tick from other code; the coroutine sums the list on every tick, so changes
    /// take effect on the next second, and an empty list adds 0.
    /// </summary>
    [HideInInspector]
    public List<int> ChargeBoost = new List<int>();

    private void Start()
    {
        Instance = this;
        PlayerGenerator.Action_GeneratorChanged += ChangeEngineValue;

        currentCharge = 0;
        charge = 3;
        m_SliderImage.fillAmount = 0f;
        m_CapacityText.text = "FUEL " + Profile.SaveGameData.Fuel;

        // With no fuel the panel is shown off and only this component is removed, before the
        // coroutine starts; OnDestroy still drops the event subscription made above.
        if (Profile.SaveGameData.Fuel <= 0)
        {
            DisableStatus();
            Destroy(this);
            return;
        }
        else
        {
            EnableStatus();
        }

        if (PlayerGenerator.Instance)
        {
            int evasion;
            float speed;
            PlayerUpgrade.GetEngineUpgrade(PlayerGenerator.Instance.GetGeneratorValue(GeneratorType.engine), out charge, out evasion, out speed);
        }

        upgradeCoroutine = StartCoroutine(ReloadRoutine());
    }

    private void OnDestroy()
    {
        PlayerGenerator.Action_GeneratorChanged -= ChangeEngineValue;
    }

    public void Jump()
    {
        if (!BattleController.Instance.IsPossibleToPlayerJump)
        {
            return;
        }

        var jumper = gameObject.AddComponent<FleetJumperBehaviour>();
        jumper.JumpPlayers();
    }

    private void ChangeEngineValue(GeneratorType type, int val, int free, bool isOver)
    {
        if (type != GeneratorType.engine)
        {
            return;
        }

        // After charging completes, engine changes are ignored, so the panel stays ready even if
        // the engine is later set to 0.
        if (currentCharge >= GameConstants.EngineUpgradeJumperMaxCount)
        {
            return;
        }

        int evasion;
        float speed;
        PlayerUpgrade.GetEngineUpgrade(val, out charge, out evasion, out speed);

        // A zero engine value or an empty tank halts charging but keeps the charge gathered so
        // far; a later nonzero value restarts the routine from that total.
        if (val == 0 || Profile.SaveGameData.Fuel <= 0)
        {
            StopAllCoroutines();
            upgradeCoroutine = null;
            DisableStatus();
        }
        else if (upgradeCoroutine == null)
        {
            upgradeCoroutine = StartCoroutine(ReloadRoutine());
            EnableStatus();
        }
    }

    private IEnumerator ReloadRoutine()
    {
        while (currentCharge < GameConstants.EngineUpgradeJumperMaxCount)
        {
            // With charge 3, no boosts and a maximum of 10, the fill goes 0.3, 0.6, 0.9, 1.2; the
            // loop test then fails and the panel turns ready after the fourth one-second wait.
            currentCharge += charge;
            currentCharge += ChargeBoost.Sum();

            m_SliderImage.fillAmount = (float)currentCharge / (float)GameConstants.EngineUpgradeJumperMaxCount;
            yield return new WaitForSeconds(1f);
        }
        ReadyStatus();
    }

    private void DisableStatus()
    {
        m_Background.color = m_OffBackgroundColor;
        m_SliderImage.color = m_SliderColor;
        m_StatusText.text = "OFF";
        m_HeaderText.color = m_OffTextColor;
        m_StatusText.color = m_OffTextColor;
        m_JumpButton.interactable = false;
    }

    private void EnableStatus()
    {
        m_Background.color = m_OnBackgroundColor;
        m_SliderImage.color = m_SliderColor;
        m_StatusText.text = "CHARGING";
        m_HeaderText.color = m_OnTextColor;
        m_StatusText.color = m_OnTextColor;
        m_JumpButton.interactable = false;
    }

    private void ReadyStatus()
    {
        m_Background.color = m_OnBackgroundColor;
        m_SliderImage.color = m_ReadySliderColor;
        m_StatusText.text = "READY";
        m_HeaderText.color = m_ReadyTextColor;
        m_StatusText.color = m_ReadyTextColor;
        m_JumpButton.interactable = true;
    }
}
