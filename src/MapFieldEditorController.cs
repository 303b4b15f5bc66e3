/*
 * Scene controller of the map editor, reached by other classes through the static Instance. It
 * holds the palette objects, UI panels, map data and the list of placed objects that the builder
 * reads and writes. Update turns input into actions: number keys with a click place nebulas, and
 * otherwise clicks toggle cells or delete objects while no picker panel is open. Panel methods
 * store the object under edit in currentDragObj when a panel opens, and later calls pass UI text
 * and that object to the static helper classes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class MapFieldEditorController : MonoBehaviour {
	public static MapFieldEditorController Instance;
	public LayerMask Mask;
	public GameObject MotherShip, PlayerOne, PlayerTwo, Enemy, Obstacle, Generator, Nebula;
	public SpriteRenderer Background;
	public Transform BackgroundListUIParent, BackgroundUIButtonsParent, EnemiesUIParent, ObstaclesUIParent, AsteroidsGeneratorUIParent;
	public GameObject StartAsteroidSimulationButton, StopAsteroidSimulationButton;
	

	MapFieldData mapData;
	public MapFieldData MapData {
		get { return mapData; }
		// Only the first assignment builds the scene. BuildEditorMap runs before mapData is set,
		// so UpdateData calls made while building find no data and return. Later assignments
		// replace the data without rebuilding.
		set {
			if (mapData == null)
				MapFieldEditorBuilder.BuildEditorMap(value);
			mapData = value;
		}
	}

	/// <summary>
	/// Starts as an empty delegate, so it can be invoked with no subscribers.
	/// </summary>
	public static Action<int, FieldEditorObjectType> Action_DestroyObject = (int destroyedNumber, FieldEditorObjectType type) => { };

	public SavedAssetBundlesList BundlesList;

	DragFieldEditorObject currentDragObj;

	List<DragFieldEditorObject> fieldObjects = new List<DragFieldEditorObject>();
	public List<DragFieldEditorObject> FieldObjects {
		get { return fieldObjects; }
		set { fieldObjects = value; }
	}

	/// <summary>
	/// Instance is set here, before any Start runs. The bundle list loaded from
	/// AssetBundlesList.json is what the palette loaders in Start iterate.
	/// </summary>
	void Awake() {
		FieldObjects = new List<DragFieldEditorObject>();
		Instance = this;
		string bundlesListPath = Path.Combine(Application.dataPath, @"AssetBundlesList.json");
		BundlesList = JsonBuilder.LoadData(BundlesList, bundlesListPath);
	}

	/// <summary>
	/// Runs as a coroutine: it waits 0.1 s before drawing every cell and filling the palettes. The
	/// generator palette is refreshed only after the asteroid data is loaded.
	/// </summary>
	IEnumerator Start() {
		yield return new WaitForSeconds(0.1f);
		foreach (MapCell_Base cell in GameField.Cells) cell.VisualizeCell(true, 0);

		MapFieldEditorBackgrounds.LoadBackgrounds();
		MapFieldEditorEnemies.LoadEnemiesData();
		MapFieldEditorObstacles.LoadObstaclesData();
		MapFieldEditorAsteroidsGenerators.LoadAsteroidsData();
		MapFieldEditorAsteroidsGenerators.UpdateAsteroidsData(Generator.GetComponent<DragFieldEditorObject>());
	}

	void OnDestroy() {
		Instance = null;
	}

	void Update() {
		
		// Input.anyKey also counts mouse buttons. While a simulation runs, any left or right press
		// stops it.
		if (!Input.anyKey) return;
		if (StopAsteroidSimulationButton.activeSelf) {
			if (Input.GetMouseButton(0) || Input.GetMouseButton(1)) StopAsteroidsGenerationSimulation();
		}

		// Holding 1 or 2 while left-clicking places a normal or dangerous nebula at the cell
		// nearest the mouse. This path does not check whether a panel is open.
		if (Input.GetKey(KeyCode.Alpha1)) {
			if (Input.GetMouseButtonDown(0)) {
				MapFieldEditorNebulas.Build(Nebula, NebulasManager.NebulaType.normal);
			}
		}
		else if (Input.GetKey(KeyCode.Alpha2)) {
			if (Input.GetMouseButtonDown(0)) {
				MapFieldEditorNebulas.Build(Nebula, NebulasManager.NebulaType.dangerous);
			}
		}
		else {
			if (!isRaycastPossible()) return;

			if (Input.GetMouseButtonDown(0)) {
				MapCell_Base cell = RaycastCell();
				// Left click toggles the cell's CurrentObject between this controller's GameObject
				// and null.
				if (cell) cell.CurrentObject = (cell.CurrentObject == null) ? this.gameObject : null;
			}
			if (Input.GetMouseButtonDown(1)) {
				DragFieldEditorObject obj = RaycastObject();
				// Right click destroys whatever placed object is under the mouse.
				if (obj) obj.DestroyObject();
			}
		}
	}

	/// <summary>
	/// Returns false while the background buttons or any picker panel is shown, so clicks meant for
	/// the UI do not reach the field.
	/// </summary>
	public bool isRaycastPossible() {
		if (BackgroundUIButtonsParent.gameObject.activeSelf) return false;
		if (EnemiesUIParent.gameObject.transform.parent.gameObject.activeSelf) return false;
		if (ObstaclesUIParent.gameObject.transform.parent.gameObject.activeSelf) return false;
		if (AsteroidsGeneratorUIParent.gameObject.transform.parent.gameObject.activeSelf) return false;
		return true;
	}

	public void AddBackgrount(Text text) {
		MapFieldEditorBackgrounds.AddBackgrount(text);
	}
	public void RemoveBackground(Text text) {
		MapFieldEditorBackgrounds.RemoveBackground(text);
	}

	public void UpdateBacgroundsUI() {
		MapFieldEditorBackgrounds.UpdateBacgroundsUI();
	}

	/// <summary>
	/// The stored object is the one SetShip changes. It is cleared after one choice.
	/// </summary>
	public void OpenShipPanel(DragFieldEditorObject obj) {
		currentDragObj = obj;
		EnemiesUIParent.parent.gameObject.SetActive(true);
	}
	public void SetShip(Text text) {
		MapFieldEditorEnemies.SetShip(currentDragObj, text.text);
		currentDragObj = null;
	}

	public void OpenObstaclesPanel(DragFieldEditorObject obj) {
		currentDragObj = obj;
		ObstaclesUIParent.parent.gameObject.SetActive(true);
	}
	public void SetObstacles(Text text) {
		MapFieldEditorObstacles.SetObstacle(currentDragObj, text.text);
		currentDragObj = null;
	}

	public void OpenAsteroidsGeneratorPanel(DragFieldEditorObject obj) {
		currentDragObj = obj;
		AsteroidsGeneratorUIParent.parent.gameObject.SetActive(true);
		MapFieldEditorAsteroidsGenerators.UpdateAsteroidsData(currentDragObj);
	}

	public void AddAsteroidToGenerator(Text text) {
		MapFieldEditorAsteroidsGenerators.AddAsteroid(currentDragObj, text.text);
	}
	public void RemoveAstroidFromGenerator(Text text) {
		MapFieldEditorAsteroidsGenerators.RemoveAsteroid(currentDragObj, text.text);
	}
	/// <summary>
	/// Save keeps currentDragObj for further edits, while Close applies the same settings and then
	/// clears it.
	/// </summary>
	public void SaveAsteroidsGeneratorSettings() {
		MapFieldEditorAsteroidsGenerators.LoadGeneratorDataFomUI(currentDragObj);
		MapFieldEditorAsteroidsGenerators.UpdateAsteroidsData(currentDragObj);
	}
	public void CloseAsteroidsGeneratorPanel() {
		MapFieldEditorAsteroidsGenerators.LoadGeneratorDataFomUI(currentDragObj);
		MapFieldEditorAsteroidsGenerators.UpdateAsteroidsData(currentDragObj);
		currentDragObj = null;
	}

	/// <summary>
	/// UpdateData runs first so the simulation uses the current object layout.
	/// </summary>
	public void SimulateAsteroidsGeneration() {
		MapFieldEditorBuilder.UpdateData();
		StartAsteroidSimulationButton.SetActive(false);
		StopAsteroidSimulationButton.SetActive(true);
		MapFieldEditorAsteroidsGenerators.Simulate(MapData);
	}

	public void StopAsteroidsGenerationSimulation() {
		StartAsteroidSimulationButton.SetActive(true);
		StopAsteroidSimulationButton.SetActive(false);
		MapFieldEditorAsteroidsGenerators.StopSimulation();
	}

	MapCell_Base RaycastCell() {
		// A zero direction makes the raycast a point test at the mouse. Only layers in Mask are
		// hit, and the result is null when the hit has no MapCell_Base.
		RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, Mathf.Infinity, Mask);
		if (hit.collider != null) {
			return hit.transform.gameObject.GetComponent<MapCell_Base>();
		}
		return null;
	}
	DragFieldEditorObject RaycastObject() {
		// No layer mask is used, so the first collider under the mouse decides the result.
		RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		if (hit.collider != null) {
			return hit.transform.gameObject.GetComponent<DragFieldEditorObject>();
		}
		return null;
	}

	public void SetCurrentBackground(Text text) {
		SetCurrentBackground(text.text);
	}
	/// <summary>
	/// The sprite loads only if the name is listed in mapData.Backgrounds, which needs MapData to
	/// be set.
	/// </summary>
	void SetCurrentBackground(string text) {
		foreach (string background in mapData.Backgrounds) {
			if (background == text) {
				Background.sprite = DataLoader.LoadSprite(text, AssetBundleType.background);
				break;
			}
		}
	}
}
