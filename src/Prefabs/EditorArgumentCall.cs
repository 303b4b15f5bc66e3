using System.Reflection;
using UnityEngine;

/// <summary>
/// Stands for a scene file's persistent call that passes an argument (an object such as a Text, or
/// a bool or a string), which the engine stand-in's events cannot hold: a Button's onClick (Call) or a
/// Dropdown's onValueChanged (CallOnValue) calls Method on Target with the argument. Its fields
/// are copied by Instantiate, so a cloned button calls with its own Text.
/// </summary>
public class EditorArgumentCall : MonoBehaviour
{
    public Object Target;
    public string Method;
    public Object Argument;
    public bool BoolArgument;
    public string StringArgument;

    public void Call()
    {
        foreach (MethodInfo m in Target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
        {
            ParameterInfo[] p = m.GetParameters();
            if (m.Name != Method || p.Length != 1) continue;
            if (p[0].ParameterType == typeof(bool)) { m.Invoke(Target, new object[] { BoolArgument }); return; }
            if (p[0].ParameterType == typeof(string)) { m.Invoke(Target, new object[] { StringArgument }); return; }
            if (Argument != null && p[0].ParameterType.IsInstanceOfType(Argument)) { m.Invoke(Target, new object[] { Argument }); return; }
        }
    }

    public void CallOnValue(int value)
    {
        Call();
    }
}
