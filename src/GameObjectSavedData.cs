using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saved state of one battle object, matched back to a live object by GameObjectName.
/// </summary>
[System.Serializable]
public class GameObjectSavedData
{
    public string GameObjectName;
    public List<ScriptSavedData> ScriptsData = new List<ScriptSavedData>();
    public Vector3 Position;
    /// <summary>Local euler angles of the object's graphics.</summary>
    public Vector3 Rotation;
    public Vector2 Velocity;
    /// <summary>Route cells stored as numbers; read back through (CellId)(byte).</summary>
    public List<int> Route = new List<int>();
    /// <summary>Names of target objects, one per weapon for player ships.</summary>
    public List<string> Targets = new List<string>();
    /// <summary>Extra value; for player ships the current shield.</summary>
    public int Param1;
}
