using System.IO;
using DyingSpace.MapEditor.MapLoader;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands for the editor's "save as" dialog, missing from the game's code: writes the json that
/// MapLoader.SaveMapAs builds into a new file, named by NameField, in the folder MapLoader.SaveMap
/// writes to.
/// </summary>
public class EditorStarMapSaveAs : MonoBehaviour
{
    public const string MapFolder = "Assets/Data_Game/StarMaps/";

    public MapLoader Loader;
    public InputField NameField;

    public void SaveAs()
    {
        if (string.IsNullOrEmpty(NameField.text)) return;
        File.WriteAllText(Path.Combine(MapFolder, NameField.text + ".json"), Loader.SaveMapAs());
    }
}
