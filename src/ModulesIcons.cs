using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The icons shown on the battle life bars for ship modules, by module name.
/// </summary>
public class ModulesIcons : MonoBehaviour
{
    public static ModulesIcons Instance;

    public List<MouduleIconItem> Icons = new List<MouduleIconItem>();

    private void Awake()
    {
        Instance = this;
    }
}

[System.Serializable]
public class MouduleIconItem
{
    public string ModuleName;
    public string ModuleIcon;
}
