/*
 * Holds a serialized list of ship modules and exposes it directly; the setter replaces the whole
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipModulesSlot : MonoBehaviour
{
    [SerializeField]
    List<ShipModule_Base> m_modules = new List<ShipModule_Base>();

    public List<ShipModule_Base> Modules
    {
        get {
            return m_modules;
        }
        set {
            m_modules = value;
        }
    }
}
