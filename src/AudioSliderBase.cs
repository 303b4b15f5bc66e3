/*
 * Base for volume sliders: Start routes the Slider's value changes to changeVolume and calls Init,
 * both empty for subclasses to fill; without a Slider the component removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
public class AudioSliderBase : MonoBehaviour
{
    protected Slider slider;

    void Start()
    {
        slider = GetComponent<Slider>();
        
        if (slider)
        {
            slider.onValueChanged.AddListener(changeVolume);
            Init();
        }
        else
        {
            Destroy(this);
        }
    }

    public virtual void Init()
    {
    }

    public virtual void changeVolume(float val)
    {
    }
}
