/*
 * Sound on/off toggle that also locks the music toggle while sound is off before forwarding the
 * change to SoundController.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundToggle : AudioToggleBase
{
	[SerializeField]
	private Toggle m_MusicToggle;

	public override void Init()
	{
		toggle.isOn = Profile.PlayerSettings.isSound;
	}

	public override void SetSound(bool isOn)
	{
		// The music toggle is reset to the stored isMusic value, not to the new sound state.
		if (m_MusicToggle)
		{
			m_MusicToggle.interactable = isOn;
			m_MusicToggle.isOn = Profile.PlayerSettings.isMusic;
		}

		CreateSingletonGameObject<SoundController>.Instance.ToggleSound(isOn);
	}
}
