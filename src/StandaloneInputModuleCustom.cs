/*
 * Exposes two protected pointer-data lookups of Unity's StandaloneInputModule as public methods,
 * passing arguments and results through unchanged.
 */
using UnityEngine.EventSystems;

public class StandaloneInputModuleCustom : StandaloneInputModule
{

    public bool GetPointerDataPublic(int id, out PointerEventData data, bool create)
    {
        // With create true, a missing entry is created, and the result reports whether that
        // happened.
        return GetPointerData(id, out data, create);
    }

    public PointerEventData GetLastPointerEventDataPublic(int id)
    {
        return GetLastPointerEventData(id);
    }
}
