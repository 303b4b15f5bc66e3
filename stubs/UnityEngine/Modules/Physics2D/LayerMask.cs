// Stand-in for the Unity engine: UnityEngine.LayerMask, with a fixed table of layer names.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        // The project's layers: Unity's built-in ones.
        static readonly string[] names = new string[32];
        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }
}
