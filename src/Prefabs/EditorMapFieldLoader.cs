using System.IO;
using UnityEngine;

/// <summary>
/// Stands for the piece, missing from the game's code, that hands the map field editor its level:
/// at Start it sets MapFieldEditorController.MapData to the map MapName from the maps bundle. It
/// takes the edited level back as the Unity editor keeps an edited asset: when the editor scene
/// closes (or the program quits) it writes the editor's state into MapData
/// (MapFieldEditorBuilder.UpdateData) and MapData to the level's file in the maps bundle.
/// </summary>
public class EditorMapFieldLoader : MonoBehaviour
{
    public string MapName;

    MapFieldData mapData;

    void Start()
    {
        TextAsset file = DataLoader.LoadDataFile(MapName, AssetBundleType.maps);
        mapData = JsonBuilder.LoadData(new MapFieldData(), file);
        MapFieldEditorController.Instance.MapData = mapData;
    }

    // On quit the engine stand-in sends OnApplicationQuit only; Unity destroys the scene as well.
    void OnApplicationQuit() { OnDestroy(); }

    void OnDestroy()
    {
        MapFieldEditorBuilder.UpdateData(mapData);
        JsonBuilder.SaveData(mapData, Path.Combine(Application.dataPath + "/Data/gamedata/maps", MapName + ".json"));
    }
}
