using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The speed bonus, in percent of the base speed, that each accelerator module gives.
/// </summary>
public class AcceleratorModuleTable : MonoBehaviour
{
    public static AcceleratorModuleTable Instance;

    [System.Serializable]
    public class AcceleratorModule
    {
        public string ModuleName;
        public int Percent;
    }

    public List<AcceleratorModule> Modules = new List<AcceleratorModule>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// 0 for a module that gives no speed.
    /// </summary>
    public int GetPercentValue(string moduleName)
    {
        var module = Modules.Find(m => m.ModuleName == moduleName);
        return module == null ? 0 : module.Percent;
    }
}
