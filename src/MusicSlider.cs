/*
 * Music volume slider: it starts at the saved music volume and passes each change to
 * SoundController.MusicVolume, which saves it.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicSlider : AudioSliderBase
{
    public override void Init()
    {
        slider.value = Profile.PlayerSettings.MusicVolume;
    }

    public override void changeVolume(float val)
    {
        CreateSingletonGameObject<SoundController>.Instance.MusicVolume(val);
    }
}
