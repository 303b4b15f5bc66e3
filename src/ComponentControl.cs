/*
 * Destroys the component on target that is found by the string from component.ToString(), for
 * example a Type's name.
 */
using UnityEngine;

public class ComponentControl : MonoBehaviour
{
    public static void DestroyComponent<T>(GameObject target, T component)
    {
        Destroy(target.GetComponent(component.ToString()));
    }
}
