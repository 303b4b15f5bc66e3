/*
 * Writes a speed multiplier into the Animator's Speed float, once at Start and afterwards on
 * request.
 */
using UnityEngine;
using UnityEngine.UI;
public class SetAnimatorSpeed : MonoBehaviour
{
    [SerializeField]
    private bool m_DestroyAtStart = true;

    [SerializeField]
    private float m_SpeedMultiplayer = 1;

    public float SpeedMultiplayer
    {
        get
        {
            return m_SpeedMultiplayer;
        }
        set
        {
            m_SpeedMultiplayer = value;
        }
    }

    void Start()
    {
        GetComponent<Animator>().SetFloat("Speed", m_SpeedMultiplayer);

        // By default the component removes itself after applying the value once.
        if (m_DestroyAtStart)
        {
            Destroy(this);
        }
    }

    public void SetSpeedMultiplayer(float val)
    {
        SpeedMultiplayer = val;
        GetComponent<Animator>().SetFloat("Speed", m_SpeedMultiplayer);
    }

    public void SetSpeedMultiplayer(Slider slider)
    {
        // A slider value within 0.01 of zero disables the Animator outright; the speed is still
        // stored and sent.
        GetComponent<Animator>().enabled = Mathf.Abs(slider.value) > 0.01f;

        SetSpeedMultiplayer(slider.value);
    }
}
