/*
 * A toggle button that switches between Ready and Active on each click. Each switch recolours its
 * label and image and reports the change, with the button's event and ID, through
 * UIController.Action_UIButton. Initialize is not a Unity callback, so something must call it
 * before clicks can work: it fetches the Button and attaches the click handler. OnDestroy detaches
 * that handler again. Callers update the reload slider through ReloadSlider, matching by ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Base : MonoBehaviour
{
	public enum ButtonState
	{
		Ready = 0,
		Active = 1,
		Disabled = 2,
		Reload = 3,
		OnCooldown = 4,
	}
	
	public ButtonState currentState;

	[SerializeField] protected UIEvents m_Event;
	[SerializeField] public int m_ID;
	[SerializeField] protected GameObject m_SelectedFrame;

	[Space(10f)]
	[SerializeField] protected Text m_Text;
	[SerializeField] protected string m_ReadyText;
	[SerializeField] protected string m_ActiveText;
	[Space(10f)]
	[SerializeField] protected Slider m_ReloadSlider;

	[Space(10f)]
	[SerializeField] protected Color m_ReadyColor = Color.white;
	[SerializeField] protected Color m_ActiveColor = Color.yellow;
	[SerializeField] protected Color m_ReadyTextColor = Color.blue;
	[SerializeField] protected Color m_ActiveTextColor = Color.white;

	protected Button button;

	public virtual void Initialize()
	{
		button = GetComponent<Button>();
		button.onClick.AddListener(OnButtonClick);

		if (m_SelectedFrame)
			m_SelectedFrame.SetActive(false);

		if (m_Text)
			m_Text.text = m_ReadyText;
	}

    protected void OnDestroy()
    {
        Destroy();
    }

    public virtual void Destroy()
    {
		if (button != null)
			button.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Only Ready and Active react to a click; in Disabled, Reload or OnCooldown the click changes
    /// nothing here.
    /// </summary>
    public virtual void OnButtonClick()
    {
        switch (currentState)
        {
            case ButtonState.Ready:
                currentState = ButtonState.Active;

                SetButtonData(true);
                break;

            case ButtonState.Active:
                currentState = ButtonState.Ready;

                SetButtonData(false);
                break;
        }
    }

	public virtual void SetReady()
	{
		currentState = ButtonState.Ready;
		SetButtonData(false);
	}

	public void OnMouseEnter()
	{
		m_SelectedFrame.SetActive(true);
	}

	public void OnMouseExit()
	{
		m_SelectedFrame.SetActive(false);
	}

	/// <summary>
	/// The event fires first and fires even when no label is assigned. Without m_Text the method
	/// returns before touching the image, so the image also keeps its previous colour.
	/// </summary>
	protected void SetButtonData(bool isActive)
	{
		UIController.Action_UIButton.Invoke(m_Event, isActive, m_ID);

		if (isActive)
        {
			if (!m_Text)
				return;
			 
			m_Text.color = m_ActiveTextColor;
			m_Text.text = m_ActiveText;
			button.image.color = m_ActiveColor; 
        }
        else
        {
			if (!m_Text)
				return;

			m_Text.color = m_ReadyTextColor;
			m_Text.text = m_ReadyText;
			button.image.color = m_ReadyColor;
        }
    }

	/// <summary>
	/// Only the id has to match, so a call with id 2 moves just the slider on the button whose m_ID
	/// is 2.
	/// </summary>
	public virtual void ReloadSlider(int ship, int id, float val)
	{
		if (m_ReloadSlider && id == m_ID)
		{
			m_ReloadSlider.value = val;
		}
	}
}
