/*
 * Destroys its own GameObject after a delay or on the first release of the right mouse button.
 */
using System.Collections;
using UnityEngine;

public class ObjectDestroyer : MonoBehaviour
{
    public enum DestroyTarget
    {
        RightClick,
        Timer
    }

    public void Destroy(DestroyTarget target, float timer = 0)
    {
        switch (target)
        {
            case DestroyTarget.RightClick:
                StartCoroutine(waitRightClick());
                break;

            case DestroyTarget.Timer:
                Destroy(gameObject, timer);
                break;

            default:
                break;
        }
    }

    private IEnumerator waitRightClick()
    {
        while (true)
        {
            // Mouse button 1 is the right button. It is polled once per frame until the release
            // arrives.
            if (Input.GetMouseButtonUp(1))
            {
                Destroy(gameObject);
                break;
            }

            yield return null;
        }
    }
}
