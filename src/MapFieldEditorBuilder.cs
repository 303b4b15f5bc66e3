/*
 * Converts between a MapFieldData and the objects in the editor scene, in both directions.
 * BuildEditorMap moves the mothership and two player ships to their cells, then makes copies of
 * the controller's palette objects for each enemy, obstacle, generator cell and nebula cell, and
 * registers every copy in the controller's FieldObjects. UpdateData does the reverse: it snaps the
 * fixed ships to their nearest cells and rebuilds the enemy, obstacle, generator and nebula lists
 * from the live objects. Both methods read MapFieldEditorController.Instance and GameField, so
 * they need the controller awake and the field cells created.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class MapFieldEditorBuilder : MonoBehaviour {
	/// <summary>
	/// Returns on null data. PlayerShipsStartPoints must hold at least two entries, or indexing it
	/// throws before any object is made.
	/// </summary>
	public static void BuildEditorMap(MapFieldData _data) {
		if (_data == null) return;
		MapFieldEditorController dragController = MapFieldEditorController.Instance;

		dragController.MotherShip.transform.position = GetPosition(_data.StartMothershipPoint);
		
		dragController.PlayerOne.transform.position = GetPosition(_data.PlayerShipsStartPoints[0].StartPoint);
		dragController.PlayerTwo.transform.position = GetPosition(_data.PlayerShipsStartPoints[1].StartPoint);

		for (int i = 0; i < _data.EnemiesShipsStartPoints.Count; i++) {
			// Each enemy copy comes from the palette's Enemy object through BuilNewObject, given
			// the loop index.
			GameObject obj = dragController.Enemy.GetComponent<DragFieldEditorObject>().BuilNewObject(i);
			DragFieldEditorObject previewObj = obj.GetComponent<DragFieldEditorObject>();
			previewObj.ObjectName = _data.EnemiesShipsStartPoints[i].ObjectName;
			previewObj.CurrentCell = _data.EnemiesShipsStartPoints[i].StartPoint;
			previewObj.ShipClass = _data.EnemiesShipsStartPoints[i].BehaviourClass;
			// SetShip ends by calling UpdateData. When this runs from the first MapData
			// assignment, the controller's data is still null, so that call returns without
			// writing.
			MapFieldEditorEnemies.SetShip(previewObj, previewObj.ObjectName);
			// GetCellPosition is used directly here, unlike GetPosition, so the z value is
			// whatever the cell reports.
			obj.transform.position = (Vector3)GameField.GetCell(previewObj.CurrentCell).GetCellPosition();
			dragController.FieldObjects.Add(previewObj);
		}
		for (int i = 0; i < _data.ObstaclesStartPoints.Count; i++) {
			GameObject obj = dragController.Obstacle.GetComponent<DragFieldEditorObject>().BuilNewObject(i);
			DragFieldEditorObject previewObj = obj.GetComponent<DragFieldEditorObject>();
			previewObj.ObjectName = _data.ObstaclesStartPoints[i].ObjectName;
			previewObj.CurrentCell = _data.ObstaclesStartPoints[i].StartPoint;
			// The obstacle's first child must carry SetAnimatorSpeed; the same child is read back
			// in UpdateData.
			previewObj.transform.GetChild(0).gameObject.GetComponent<SetAnimatorSpeed>().SpeedMultiplayer = _data.ObstaclesStartPoints[i].RotationSpeed;
			// Passing false stops SetObstacle from calling UpdateData for every loaded obstacle.
			MapFieldEditorObstacles.SetObstacle(previewObj, previewObj.ObjectName, false);
			dragController.FieldObjects.Add(previewObj);
			obj.transform.position = (Vector3)GameField.GetCell(previewObj.CurrentCell).GetCellPosition();
		}

		// Every cell of a generator gets its own object, all built with the generator's index;
		// UpdateData later regroups the objects by Number into one generator each.
		for (int i = 0; i < _data.AsteroidsGenerators.Count; i++) {
			for (int j = 0; j < _data.AsteroidsGenerators[i].Cells.Count; j++) {
				GameObject obj = dragController.Generator.GetComponent<DragFieldEditorObject>().BuilNewObject(i);
				DragFieldEditorObject previewObj = obj.GetComponent<DragFieldEditorObject>();
				CellId cellID = _data.AsteroidsGenerators[i].Cells[j];
				previewObj.transform.position = GetPosition(cellID);

				previewObj.SetGeneratorPosition(GameField.GetCell(cellID));
				previewObj.ObjectName = _data.AsteroidsGenerators[i].Name;
				previewObj.MinMaxTime = _data.AsteroidsGenerators[i].MinMaxTimePeriod;
				previewObj.MinMaxSpeed = _data.AsteroidsGenerators[i].MinMaxSpeed;
				previewObj.Objects = _data.AsteroidsGenerators[i].Asteroids.ToArray();
				dragController.FieldObjects.Add(previewObj);
			}
		}

		// The palette's generator takes the next number, so a new generator is not merged into a
		// loaded one.
		dragController.Generator.GetComponent<DragFieldEditorObject>().Number = _data.AsteroidsGenerators.Count;

		// Build is given the cell, so it skips the mouse lookup. It sets Number to the nebula type
		// and adds the object to FieldObjects.
		for (int i = 0; i < _data.Nebulas.Length; i++) {
			for (int j = 0; j < _data.Nebulas[i].Cells.Count(); j++) {
				MapFieldEditorNebulas.Build(MapFieldEditorController.Instance.Nebula, _data.Nebulas[i].Type, GameField.GetCell(_data.Nebulas[i].Cells[j]));
			}
		}
	}

	/// <summary>
	/// With no argument it writes into the controller's MapData, and it returns if there is none.
	/// </summary>
	public static void UpdateData(MapFieldData _data = null) {
		MapFieldEditorController dragController = MapFieldEditorController.Instance;
		
		if (_data == null) _data = dragController.MapData;
		if (_data == null) return;

		// Each fixed ship is stored as the id of the cell nearest its current position, so
		// dragging snaps on save.
		_data.StartMothershipPoint = GameField.GetNearestCell(dragController.MotherShip.transform.position).Id;
		_data.PlayerShipsStartPoints[0].StartPoint = GameField.GetNearestCell(dragController.PlayerOne.transform.position).Id;
		_data.PlayerShipsStartPoints[1].StartPoint = GameField.GetNearestCell(dragController.PlayerTwo.transform.position).Id;
		
		List<DragFieldEditorObject> Enemies = new List<DragFieldEditorObject>();
		List<DragFieldEditorObject> Obstacles = new List<DragFieldEditorObject>();
		List<DragFieldEditorObject> Generators = new List<DragFieldEditorObject>();
		List<DragFieldEditorObject> Players = new List<DragFieldEditorObject>();
		List<DragFieldEditorObject> Nebula = new List<DragFieldEditorObject>();

		// Distinct drops repeated references, so an object registered twice is written once.
		dragController.FieldObjects = dragController.FieldObjects.Distinct().ToList();

		foreach (DragFieldEditorObject obj in dragController.FieldObjects) {
			// Skips entries whose objects have been destroyed, and palette objects clicked but never
			// placed.
			if (!obj || obj.transform.position.y < -1f) continue;
			// Only these five types are collected, and only enemies, obstacles, generators and
			// nebulas are written below.
			switch (obj.Type) {
				case FieldEditorObjectType.enemy:
					Enemies.Add(obj);
					break;
				case FieldEditorObjectType.generator:
					Generators.Add(obj);
					break;
				case FieldEditorObjectType.obstacle:
					Obstacles.Add(obj);
					break;
				case FieldEditorObjectType.player:
					Players.Add(obj);
					break;
				case FieldEditorObjectType.nebula:
					Nebula.Add(obj);
					break;
			}
		}

		// Lists are replaced, not merged, so saved order follows FieldObjects order and removed
		// objects vanish from the data.
		_data.EnemiesShipsStartPoints = new List<MapPointData>();
		for (int i = 0; i < Enemies.Count; i++) {
			_data.EnemiesShipsStartPoints.Add(new MapPointData());
			_data.EnemiesShipsStartPoints[i].StartPoint = Enemies[i].CurrentCell;
			_data.EnemiesShipsStartPoints[i].ObjectName = Enemies[i].ObjectName;
			_data.EnemiesShipsStartPoints[i].BehaviourClass = Enemies[i].ShipClass;
		}

		_data.ObstaclesStartPoints = new List<MapObstaclesData>();
		for (int i = 0; i < Obstacles.Count; i++) {
			_data.ObstaclesStartPoints.Add(new MapObstaclesData());
			_data.ObstaclesStartPoints[i].ObjectName = Obstacles[i].ObjectName;
			_data.ObstaclesStartPoints[i].StartPoint = Obstacles[i].CurrentCell;
			_data.ObstaclesStartPoints[i].RotationSpeed = Obstacles[i].transform.GetChild(0).gameObject.GetComponent<SetAnimatorSpeed>().SpeedMultiplayer;
		}

		// genNumbers keeps each distinct Number in order of first appearance. Example: objects
		// numbered 0, 2, 2 give genNumbers [0, 2] and two generators; both objects numbered 2 add
		// their cells to generator 1.
		List<int> genNumbers = new List<int>();
		_data.AsteroidsGenerators = new List<MapAsteroidsData>();
		for (int i = 0; i < Generators.Count; i++) {
			if (Generators[i].transform.position.y > -1f && !genNumbers.Contains(Generators[i].Number)) {
				genNumbers.Add(Generators[i].Number);
				_data.AsteroidsGenerators.Add(new MapAsteroidsData());
			}
		}
		// Generator i is filled from the objects with the i-th number found, so deleted generators
		// leave no gaps. When several objects share a number, the last one sets the name, speeds and
		// asteroids, while every one of them adds its cell.
		if (genNumbers.Count > 0) {
			for (int i = 0; i < genNumbers.Count; i++) {
				_data.AsteroidsGenerators[i].Cells = new List<CellId>();
				foreach (DragFieldEditorObject generator in Generators) {
					if (generator.Number == genNumbers[i]) {
						_data.AsteroidsGenerators[i].Name = generator.ObjectName;
						_data.AsteroidsGenerators[i].Direction = generator.Direction;
						_data.AsteroidsGenerators[i].MinMaxSpeed = generator.MinMaxSpeed;
						_data.AsteroidsGenerators[i].MinMaxTimePeriod = generator.MinMaxTime;
						_data.AsteroidsGenerators[i].Cells.Add(generator.CurrentCell);
						_data.AsteroidsGenerators[i].Asteroids = generator.Objects.ToList();
					}
				}
			}
		}

		// Nebulas are grouped by Number, which Build sets to the type's integer value, so an
		// entry's index equals its type. A nebula with Number 2 and none lower still makes three
		// entries; the first two keep empty Cells and are never given a Type.
		List<MapNebulaData> nebulaData = new List<MapNebulaData>();
		for (int i = 0; i < Nebula.Count(); i++) {
			if (nebulaData.Count == 0) {
				nebulaData.Add(new MapNebulaData() { Cells = new List<CellId>()});
			}
			var neb = Nebula[i];
			while (neb.Number >= nebulaData.Count()) {
				nebulaData.Add(new MapNebulaData() { Cells = new List<CellId>() });
			}
			nebulaData[neb.Number].Cells.Add(neb.CurrentCell);
			nebulaData[neb.Number].NebulaObject = neb.ObjectName;
			nebulaData[neb.Number].Type = (NebulasManager.NebulaType)neb.Number;
		}
		_data.Nebulas = nebulaData.ToArray();
	}

	/// <summary>
	/// Scans all cells for a matching id. With no match it returns (0, 0, -1).
	/// </summary>
	public static Vector3 GetPosition(CellId target) {
		Vector3 pos = Vector3.zero;
		foreach (MapCell_Base cell in GameField.Cells) {
			if (cell.Id == target) {
				pos = cell.GetCellPosition();
				break;
			}
		}
		// z is forced to -1 whatever the cell's own z is.
		pos.z = -1;
		return pos;
	}
}
