using UnityEngine;

/// <summary>
/// Stands for the piece, missing from the game's code, that hands the map field editor its level:
/// at Start it sets MapFieldEditorController.MapData to the map MapName from the maps bundle.
/// </summary>
public class EditorMapFieldLoader : MonoBehaviour
{
    public string MapName;

    void Start()
    {
        TextAsset file = DataLoader.LoadDataFile(MapName, AssetBundleType.maps);
        MapFieldEditorController.Instance.MapData = JsonBuilder.LoadData(new MapFieldData(), file);
    }
}
