using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The star map panel that shows the money paid for surrendered ships after a battle.
/// </summary>
public class UI_AfterBattleRewardPanel : MonoBehaviour
{
    public static UI_AfterBattleRewardPanel Instance;

    [SerializeField] private GameObject _panel;
    public Text Money;

    private void Awake()
    {
        Instance = this;
    }

    public void SetVisibility(bool isVisible)
    {
        _panel.SetActive(isVisible);
    }
}
