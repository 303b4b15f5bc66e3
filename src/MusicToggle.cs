/*
 * Music on/off toggle that starts from the saved flag and hands each change to
 * SoundController.ToggleMusic.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicToggle : AudioToggleBase
{
	public override void Init()
	{
		toggle.isOn = Profile.PlayerSettings.isMusic;
	}

	public override void SetSound(bool isOn)
	{
		CreateSingletonGameObject<SoundController>.Instance.ToggleMusic(isOn);
	}
}
