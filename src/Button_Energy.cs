/*
 * Lets the player raise or lower one generator type by clicking: a left click sends +1 and a right
 * click sends -1 through PlayerGenerator.Action_SetGeneratorValue. The display changes only when
 * the PlayerGenerator.Action_GeneratorChanged event fires. Initialize subscribes to that event and
 * Destroy removes the subscription, so the two calls must be paired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Button_Energy : Button_Base, IPointerClickHandler {
    static public Dictionary<GeneratorType, int> _energy = new Dictionary<GeneratorType, int>();
    
    [SerializeField] public GeneratorType m_Type;
	[SerializeField] private GameObject m_OverheatObject;
    [SerializeField] private GameObject m_OverheadPossibleObject;

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Left) {
            SetEnergy(m_Type, 1);
        } else if (eventData.button == PointerEventData.InputButton.Right) {
            SetEnergy(m_Type, -1);
        }
    }

    override public void Initialize() {
		m_SelectedFrame.SetActive(false);
        m_OverheadPossibleObject.SetActive(false);
        PlayerGenerator.Action_GeneratorChanged += ChangeValue;
	}

    private void Update() {
        if (Input.GetKeyDown(KeyCode.H)) {

        }
        if (Input.GetKeyDown(KeyCode.J)) {

        }
        // Reapplies m_ReadyColor to the slider fill every frame.
        m_ReloadSlider.fillRect.GetComponent<Image>().color = m_ReadyColor;
    }

    public override void Destroy() {
		PlayerGenerator.Action_GeneratorChanged -= ChangeValue;
    }

	void SetEnergy(GeneratorType type, int val) {
        if (type == m_Type) {
            PlayerGenerator.Action_SetGeneratorValue(type, val);
        }
	}

    /// <summary>
    /// Events for other generator types are ignored. Traced: val 6 and not over shows the warning
    /// and hides overheat; val 6 and over hides the warning and shows overheat; val 5 or less
    /// always hides the warning.
    /// </summary>
    void ChangeValue(GeneratorType type, int val, int free, bool over) {
        if (type == m_Type) {
            m_Text.text = val.ToString();
            ReloadSlider(val, over);
            if (val > 5) { m_OverheadPossibleObject.SetActive(!over); } else { m_OverheadPossibleObject.SetActive(false); }
            m_OverheatObject.SetActive(over);
        }
    }

    void ReloadSlider(float val, bool over) {
        m_ReloadSlider.value = val;

        if (over) {
            m_OverheatObject.SetActive(true);
        }
    }
}
