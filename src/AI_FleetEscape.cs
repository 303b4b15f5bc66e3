using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the "EscapeCanvas" made by AI_CommanderRetreat. Counts Timer down on screen, then the
/// whole enemy fleet jumps out; with no enemies left, BattleController ends the battle.
/// </summary>
public class AI_FleetEscape : MonoBehaviour
{
    [SerializeField] private Text m_TimerText;

    /// <summary>
    /// Seconds left before the fleet jumps. Set to FleetEscapeTime in Awake, which runs inside
    /// Instantiate, so a restored battle can overwrite it with the time that was left before the
    /// countdown starts. The canvas is named "EscapeCanvas" so a battle save can find it and read
    /// this value.
    /// </summary>
    [HideInInspector] public float Timer;

    private void Awake()
    {
        Timer = GameConstants.FleetEscapeTime;
    }

    private void Start()
    {
        StartCoroutine(EscapeRoutine());
    }

    /// <summary>
    /// Uses scaled time, so the countdown halts while the game is paused. If the fleet is wiped
    /// out first, the battle ends the usual way and no jump happens.
    /// </summary>
    private IEnumerator EscapeRoutine()
    {
        while (Timer > 0)
        {
            if (BattleController.Instance && BattleController.Instance.Enemies.Count == 0)
            {
                SetTimerVisible(false);
                yield break;
            }

            ShowTimer();
            Timer -= Time.deltaTime;
            yield return null;
        }

        Timer = 0;
        ShowTimer();
        Escape();
    }

    /// <summary>
    /// The jumper runs on this canvas, so the canvas stays until the jump has destroyed the
    /// enemies; only the countdown is hidden.
    /// </summary>
    private void Escape()
    {
        SetTimerVisible(false);

        if (!BattleController.Instance || BattleController.Instance.Enemies.Count == 0)
        {
            return;
        }

        var jumper = gameObject.AddComponent<FleetJumperBehaviour>();
        jumper.JumpEnemies();
    }

    /// <summary>
    /// Whole seconds, rounded up, so 0.4 s left still shows 1.
    /// </summary>
    private void ShowTimer()
    {
        if (m_TimerText)
        {
            m_TimerText.text = Mathf.CeilToInt(Timer).ToString();
        }
    }

    private void SetTimerVisible(bool isVisible)
    {
        if (m_TimerText)
        {
            m_TimerText.gameObject.SetActive(isVisible);
        }
    }
}
