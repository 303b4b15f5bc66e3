/*
 * Chooses which star map to play. On first use it gathers the loader, the travel controller and
 * the list of map names from its parent's children. Each new map is drawn at random from the
 * remaining names and removed, so a name is not drawn twice until the list is replaced. The
 * remaining list is saved with the map and restored from it through SetMapsNames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StarMapPlay : MonoBehaviour
{
	#region Singleton

	public static StarMapPlay Instance;

	private bool isInitialized = false;
	private System.Random _random;
	private StarMapLoader _loader;
	public ShipTravelController _traveler;
	public List<string> _maps;

	void Awake()
	{
		Instance = this;
		// The seed is the current tick count cast to int.
		_random = new System.Random((int)System.DateTime.Now.Ticks);
	}

	private void Jump()
	{
		StarMapController.Instance.NextSector();
	}

	#endregion

    /// <summary>
    /// Runs once. It throws when no map names exist and copies the names into a new list that draws
    /// can shrink. It hooks LoadNextMap to the traveler's finish action, so finishing a map loads
    /// the next one.
    /// </summary>
    private void InitializeComponentsOnDemand()
    {
        if(this.isInitialized)
        {
            return;
        }

        isInitialized = true;
        _loader = this.transform.parent.GetComponentInChildren<StarMapLoader>();
        var maps = _loader.GetMapsNames();
        if (maps.Count < 1)
        {
            throw new UnityException("Error! Maps not exists!");
        }
        this._maps = new List<string>();
        for (var i = 0; i < maps.Count; i++)
		{
			_maps.Add(maps[i]);
        }

        this._traveler = this.transform.parent.GetComponentInChildren<ShipTravelController>();
        _traveler.Action_FinishCurrentMap = LoadNextMap;
    }

    public void LoadNextMap()
    {
        this.InitializeComponentsOnDemand();

        // Next's upper bound is exclusive, so with 4 names the index is 0 to 3.
        var mapIndex = _random.Next(0, _maps.Count);
        var mapName = _maps[mapIndex];
        _maps.Remove(_maps[mapIndex]);
        _traveler.ClearMapStatus();
        _loader.LoadMap(mapName, LoadMode.NewMap);
    }

	/// <summary>
	/// The used map load also replaces _maps with the names stored in the map file.
	/// </summary>
	public void LoadStoredMap()
	{
        this.InitializeComponentsOnDemand();
        
        _traveler.ClearMapStatus();
		_loader.LoadMap();
	}

	/// <summary>
	/// _loader and _traveler are assigned only during on-demand initialization, so this needs
	/// LoadNextMap or LoadStoredMap to have run first.
	/// </summary>
	public void SaveCurrentMap()
	{
		_loader.SaveMap(this._traveler.CurrentPoint, _maps);
	}

    public void SetMapsNames(List<string> avialableMaps)
    {
        this._maps = avialableMaps;
    }

}
