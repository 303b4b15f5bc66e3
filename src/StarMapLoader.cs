/*
 * Builds the star map scene from JSON and writes it back to JSON. Loading creates point objects
 * first and then line objects that find their ends through StarPoint ids, so points must exist
 * before lines. After building, the travel controller is prepared for a new or a resumed map. If a
 * save game was just chosen, its data and galaxy position are applied, and the pending save is
 * then cleared. Saving walks the live StarPoint and StarWayLine registries.
 */
using UnityEngine;
using SyroLio.Common.JsonModels;
using System.IO;
using System.Collections.Generic;

public class StarMapLoader : MonoBehaviour
{    
	#region Singleton

	public static StarMapLoader Instance;
	/// <summary>
	/// Uses the map file of the save that is being loaded, and otherwise a fixed file under the
	/// data path. LoadMap clears the pending save, so later calls fall back to the fixed file.
	/// </summary>
	public static string CurrentStarMapFileName
	{
		get
		{
			if (SaveController._lastSaveLoaded != null)
			{
				return SaveController._lastSaveLoaded.MapFileName;
			}
			else
			{
				return Path.Combine(Application.dataPath, "CurrentStarMap.json");
			}
		}
	}

	#region Unity

	void Awake()
	{
		// The prefabs are deactivated so that copies are created inactive. Their Awake then runs
		// only when InitializePoints or InitializeLines activates them.
		Instance = this;

		m_PointPrefab.SetActive(false);
		m_LinePrefab.SetActive(false);
	}

	#endregion 


	#endregion

	#region Properties

	#region Unity prefabs

	[SerializeField]
	private GameObject m_PointPrefab;
	[SerializeField]
	private GameObject m_PointContainer;

	[SerializeField]
	private GameObject m_LinePrefab;
	[SerializeField]
	private GameObject m_LineContainer;

	#endregion

	#region Fields 

    /// <summary>
    /// The z coordinate given to every created point.
    /// </summary>
    static int StarPointLayer = -2;

	#endregion

	#endregion

	#region Methods

    public List<string> GetMapsNames()
    {
        var maps = DataLoader.GetStarMapsNames();
        return maps;
    }

	public bool StoredMapIsExists()
	{
		// Checks the file the default save and load paths would use.
		return File.Exists(CurrentStarMapFileName);
	}
	#region Save and Load Map

	public void SaveMap(StarPoint currentPoint, List<string> avilableMaps)
	{
		SaveMap(currentPoint, CurrentStarMapFileName, isCustomMap: false, avilableMaps: avilableMaps);
	}
    
	/// <summary>
	/// A custom map is stored with every point Complete and hidden and every line Undiscovered, so
	/// its progress is reset. Otherwise the current statuses are kept.
	/// </summary>
	public void SaveMap(StarPoint currentPoint, string fileName, bool isCustomMap, List<string> avilableMaps)
	{
		// With no current point, id 0 is stored.
		var currentPointId = currentPoint == null ? 0 : currentPoint.Id; 
		var points = StarPoint.GetAllPoints();
		var starPoints = new StarPointJson[points.Count];
		for (var i = 0; i < points.Count; i++)
		{
			var starPoint = points[i];
			starPoints[i] = new StarPointJson
			{
				Id = starPoint.Id,
				Event = starPoint.Event,
				Position = starPoint.transform.position,
				Status = isCustomMap ? PointStatus.Complete : starPoint.Status,
                IsHidden = isCustomMap ? true : starPoint.IsHidden,
                TypeStatus = starPoint.TypeStatus
			};
		}

		// Lines store only their end point ids, which InitializeLines resolves again with
		// StarPoint.GetPointById.
		var wayLines = new WayLineJson[StarWayLine.Lines.Count];
		for (var i = 0; i < StarWayLine.Lines.Count; i++)
		{
			var wayLine = StarWayLine.Lines[i];
			wayLines[i] = new WayLineJson
			{
				Status = isCustomMap ? LineStatus.Undiscovered : wayLine.Status,
				FisrtPointId = wayLine.Point1.Id,
				SecondPointId = wayLine.Point2.Id
			};
		}

		var map = new StarMapJson
		{
			CurrentPointId = currentPointId,
			Lines = wayLines,
			Points = starPoints,
			AvialableMaps = avilableMaps
		};

		JsonBuilder.SaveData<StarMapJson>(map, fileName);
	}

    public void LoadMap(LoadMode mode)
    {
        LoadMap(CurrentStarMapFileName, mode);
    }

	public void LoadMap()
	{
		LoadMap(CurrentStarMapFileName, LoadMode.UsedMap);
	}

	/// <summary>
	/// For NewMap, fileName names the template in the starmaps bundle; otherwise it is a map file.
	/// </summary>
	public void LoadMap(string fileName, LoadMode mode)
	{
        // The documented rule applies to NewMap; the used and edited modes read fileName directly
        // as a JSON file.
        StarMapJson map = null;

		switch(mode)
		{
			case LoadMode.NewMap:
                var textAsset = DataLoader.LoadDataFile(fileName, AssetBundleType.starmaps, "Maps/StarMap_Template");
                map = JsonBuilder.LoadData(new StarMapJson(), textAsset);
				break;
			case LoadMode.UsedMap:
				map = JsonBuilder.LoadData(new StarMapJson(), fileName);
				break;
            // An edited map is a map file too; edit mode below shows all its points and lines.
            case LoadMode.EditedMap:
                map = JsonBuilder.LoadData(new StarMapJson(), fileName);
                break;
		}
        // In edit mode, every point is shown as Complete and unhidden, and every line as
        // Available.
        var isEditMode = mode == LoadMode.EditedMap;
		InitializePoints(map.Points, isEditMode: isEditMode);
		InitializeLines(map.Lines, isEditMode: isEditMode);
		// An edited map gets no travel setup, and neither the current point nor the remaining map
		// names are applied.
		switch (mode)
        {
            case LoadMode.NewMap:
                ShipTravelController.Instance.PrepareNewMap();
				break;
			case LoadMode.UsedMap:
                // Restores the stored current point and the list of maps not yet played, which
                // StarMapPlay draws from.
                var currentPoint = StarPoint.GetPointById(map.CurrentPointId);
				ShipTravelController.Instance.SetAsCurrentPoint(currentPoint);
				ShipTravelController.Instance.PrepareUsedMap();
                StarMapPlay.Instance.SetMapsNames(map.AvialableMaps);
                break;

        }
        
        // When a save was just chosen, its game data replaces the profile. The background and
        // galaxy position follow, and the result is saved straight to slot w1.
        if (SaveController._lastSaveLoaded != null)
        {
            var data = File.ReadAllText(SaveController._lastSaveLoaded.DataPath);

            Profile.saveGameData = JsonUtility.FromJson<SaveGameData>(data);
            SectorMapBackground.Instance.SetBackground();

            GalaxyMapController.Instance.SetAsCurrentPoint(SaveController._lastSaveLoaded.GalaxyMap.GalaxyMapPositionId);
            SaveController.Instance.SaveGame(SaveType.w1);
        }

        // for the rest of gmae 
		SaveController._lastSaveLoaded = null;
	}

	#endregion

	#region Points and Line Initializations

	/// <summary>
	/// Activation runs StarPoint.Awake, which registers the point and gives it a fresh id. SetId
	/// then replaces that id with the stored one and raises the id counter to match.
	/// </summary>
	public void InitializePoints(StarPointJson[] points, bool isEditMode)
	{
		for (var i = 0; i < points.Length; i++)
		{
			var point = points[i];
			var position = new Vector3(point.Position.x, point.Position.y, StarPointLayer);
			var pointGameObject =
				Instantiate(m_PointPrefab, position, Quaternion.identity, m_PointContainer.transform);
			pointGameObject.SetActive(true);

			pointGameObject.name = string.Format("Point {0}", point.Id);
			var starPoint = pointGameObject.GetComponent<StarPoint>();
			starPoint.SetId(point.Id);
			starPoint.Event = point.Event;
			// Status must be set before the market check below, which reads it.
			starPoint.Status = isEditMode ? PointStatus.Complete : point.Status;

            if (starPoint.Status == PointStatus.Market)
            {
                // A market point gets a shop label prefab as a child, which StarPoint.Update keeps
                // single.
                var marketText = Instantiate(ShipTravelController.Instance.ShopPrefab, starPoint.transform.position, Quaternion.identity);
                marketText.transform.parent = starPoint.transform;
                starPoint.AdditionalTooltip = marketText;
            }
            
			// Hidden is kept only outside edit mode; ShowColor then picks the sprite and tooltip
			// from these fields.
			starPoint.IsHidden = isEditMode == false && point.IsHidden;
            starPoint.TypeStatus = point.TypeStatus;
			starPoint.ShowColor();
		}
	}

	public void InitializeLines(WayLineJson[] lines, bool isEditMode)
	{
		for (var i = 0; i < lines.Length; i++)
		{
			var line = lines[i];
			var lineGameObject =
					Instantiate(m_LinePrefab, Vector3.zero, Quaternion.identity, m_LineContainer.transform);
			lineGameObject.SetActive(true);

			lineGameObject.name = string.Format("Line {0}-{1}", line.FisrtPointId, line.SecondPointId);
			var starLine = lineGameObject.GetComponent<StarWayLine>();
			starLine.Point1 = StarPoint.GetPointById(line.FisrtPointId);
			starLine.Point2 = StarPoint.GetPointById(line.SecondPointId);
			starLine.DrawAllLines();
			starLine.SetStatus(isEditMode ? LineStatus.Available : line.Status);
		}
	}

	#endregion

	#endregion
}
