/*
 * Saves and loads the fleet's galaxy-map position as a JSON file under Application.dataPath. The
 * parameterless SaveMap reads the current point from GalaxyMapController and stores it with
 * ShipOnGalaxyMap set to false. LoadMap reads the file and passes the stored id to
 * SetAsCurrentPoint, so the controller's Instance must exist first.
 */
using System.IO;
using SyroLio.Common.JsonModels;
using UnityEngine;

public class GalaxyMapLoader : MonoBehaviour
{
    public static GalaxyMapLoader Instance;

    public static string CurrentGalaxyMapFileName
    {
        get
        {
            return Path.Combine(Application.dataPath, "CurrentGalaxyMap.json");
        }
    }

    private void Awake()
    {
        Instance = this;
    }

    public bool StoredMapIsExists()
    {
        return (File.Exists(CurrentGalaxyMapFileName));
    }

    public void SaveMap()
    {
        var currentPoint = GalaxyMapController.Instance.CurrentPoint;

        SaveMap(currentPoint.Id, false);
    }

    public void SaveMap(int currentPosition, bool onGalaxyMap)
    {
        // Only the position and the flag are written; AvialableMapsNames is left unset.
        var savedLocation = new GalaxyMapJson()
        {
            GalaxyMapPositionId = currentPosition,
            ShipOnGalaxyMap = onGalaxyMap
        };

        JsonBuilder.SaveData(savedLocation, CurrentGalaxyMapFileName);
    }

    public void LoadMap()
    {
        var loadedMap = JsonBuilder.LoadData(new GalaxyMapJson(), CurrentGalaxyMapFileName);
        GalaxyMapController.Instance.SetAsCurrentPoint(loadedMap.GalaxyMapPositionId);
    }
}
