/*
 * Builds a map by name, "TestMap" by default. addMap loads the file from the maps asset bundle
 * through DataLoader, parses it into MapFieldData with JsonBuilder and passes it to
 * MapBuilder.LoadMap.
 */
using UnityEngine;

public class ConsoleCommand_LoadMap : ConsoleCommandBase
{
    public override void StartCommand()
    {
        // The success text is set first, and addMap replaces it only when the file or its data
        // cannot be loaded.
        m_resultText = "Test map builded";
        addMap("TestMap");
        DebugConsole.Instance.Action_Console(this);
    }

    public override void StartCommand(string String)
    {
        m_resultText = String + " builded";
        addMap(String);
        DebugConsole.Instance.Action_Console(this);
    }

    private void addMap(string _name)
    {
        var file = DataLoader.LoadDataFile(_name, AssetBundleType.maps);
        if (!file)
        {
            m_resultText = "Map not founded";
            return;
        }

        MapFieldData mapdata = null;
        mapdata = JsonBuilder.LoadData<MapFieldData>(mapdata, file);

        if (mapdata == null)
        {
            m_resultText = "Map Data not loaded";
            return;
        }

        MapBuilder.LoadMap(mapdata);
    }

}
