/*
 * Button sound emitter that plays the first clip on hover and the second on click. It skips
 * playing when the source or its object is inactive, or when that clip is missing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SoundObjectGUIButton : SoundObject, IPointerEnterHandler
{
	public void OnPointerEnter(PointerEventData eventData)
	{
		// Hover resets the volume to the plain sound volume, dropping the m_volume and shared-clip
		// scaling that EnableSound applied.
		audioSource.volume = Profile.PlayerSettings.SoundVolume; 
		playHighlightSound();
	}

	public override void EnableSound()
	{
		base.EnableSound();

		// The listener is added on each enable and removed on each disable, so switching the
		// object on and off does not stack press listeners.
		Button button = GetComponent<Button>();
		if (button)
			button.onClick.AddListener(playPressSound);
	}

	public override void DisableSound()
	{
		Button button = GetComponent<Button>();
		if (button)
			button.onClick.RemoveListener(playPressSound);
	}

	private void playHighlightSound()
	{
		if (audioSource.gameObject.activeSelf == false || audioSource.enabled == false)
		{
			return;
		}

		if (m_AudioClips == null || m_AudioClips.Length == 0)
		{
			return;
		}

		audioSource.clip = m_AudioClips[0];
		audioSource.Play();
	}

	private void playPressSound()
	{
		if (audioSource.gameObject.activeSelf == false || audioSource.enabled == false)
		{
			return;
		}

		if (m_AudioClips == null || m_AudioClips.Length < 2)
		{
			return;
		}

		audioSource.clip = m_AudioClips[1];
		audioSource.Play();
	}
}
