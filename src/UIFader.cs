/*
 * Fades a CanvasGroup's alpha over _lerpTime seconds, activating the object to fade in and
 * deactivating it when a fade to zero finishes.
 */
using System.Collections;
using UnityEngine;

public class UIFader : MonoBehaviour
{

    public CanvasGroup uiElement;
    /// <summary>
    /// Fade duration in seconds; Init replaces the default 0.5.
    /// </summary>
    float _lerpTime = 0.5f;

    public void Init(float value)
    {
        _lerpTime = value;
    }

    void Awake()
    {
        if (uiElement == null)
        {
            uiElement = GetComponent<CanvasGroup>();
        }
    }

    public void FadeIn()
    {
        // A fade-out still running is stopped, so it cannot hide the object after this fade-in.
        StopAllCoroutines();
        gameObject.SetActive(true);
        // An inactive parent keeps the object inactive in the hierarchy, and a coroutine cannot
        // start then.
        if (gameObject.activeInHierarchy)
            StartCoroutine(FadeCanvasGroup(uiElement, uiElement.alpha, 1f, _lerpTime));
    }


    public void FadeOut()
    {
        gameObject.SetActive(true);
        if (gameObject.activeInHierarchy)
            StartCoroutine(FadeCanvasGroup(uiElement, uiElement.alpha, 0f, _lerpTime));
    }

    public IEnumerator FadeCanvasGroup(CanvasGroup cg, float start, float end, float lerpTime = 1)
    {

        float _timeStartedLerping = Time.time;
        float timeSinceStarted = Time.time - _timeStartedLerping;
        float percentageComplete = timeSinceStarted / lerpTime;

        while (true)
        {
            timeSinceStarted = Time.time - _timeStartedLerping;
            percentageComplete = timeSinceStarted / lerpTime;

            // Progress is elapsed Time.time over lerpTime, so it follows the time scale; with 0.5
            // s, after 0.25 s alpha sits halfway between start and end.
            float currentValue = Mathf.Lerp(start, end, percentageComplete);

            cg.alpha = currentValue;

            // Mathf.Lerp clamps progress at 1, so the last step sets alpha exactly to end.
            if (percentageComplete >= 1)
                break;

            yield return new WaitForFixedUpdate();
        }

        if (end == 0)
            this.gameObject.SetActive(false);

    }
}
