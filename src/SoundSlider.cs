/*
 * Sound effects volume slider: it starts at the saved sound volume and sends each change to
 * SoundController.SoundVolume.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSlider : AudioSliderBase
{
    public override void Init()
    {
        slider.value = Profile.PlayerSettings.SoundVolume;
    }

    public override void changeVolume(float val)
    {
        CreateSingletonGameObject<SoundController>.Instance.SoundVolume(val);
    }
}
