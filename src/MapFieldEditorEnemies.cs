/*
 * Fills the enemy picker panel from the bundle list and applies a chosen ship to a placed enemy
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapFieldEditorEnemies : MonoBehaviour {
	/// <summary>
	/// The panel's first child is cloned as a template, once per listed name. Names whose data has
	/// no ShipName, or that is flagged as player or mothership, are skipped. The template and then
	/// the panel are hidden.
	/// </summary>
	public static void LoadEnemiesData() {
		
		Transform EnemiesUIParent = MapFieldEditorController.Instance.EnemiesUIParent;

		GameObject EnemiesUIPrefab = EnemiesUIParent.GetChild(0).gameObject;

		MapFieldData mapData = MapFieldEditorController.Instance.MapData;
		foreach (string name in MapFieldEditorController.Instance.BundlesList.EnemiesShips) {
			TextAsset ta = DataLoader.LoadDataFile(name, AssetBundleType.ships);
			ShipData data = JsonBuilder.LoadData(new ShipData(), ta);

			if (string.IsNullOrEmpty(data.ShipName) || data.isPlayer || data.isMotherShip) continue;

			GameObject newObj = Instantiate(EnemiesUIPrefab, EnemiesUIParent);
			newObj.transform.localScale = Vector3.one;
			newObj.transform.GetChild(0).gameObject.GetComponent<Text>().text = name;
		}
		EnemiesUIPrefab.SetActive(false);
		EnemiesUIParent.parent.gameObject.SetActive(false);
	}

	public static void SetShip(DragFieldEditorObject currentShipObj, string newName) {
		currentShipObj.ObjectName = newName;
		TextAsset ta = DataLoader.LoadDataFile(newName, AssetBundleType.ships);
		ShipData data = JsonBuilder.LoadData(new ShipData(), ta);

		GameObject shipObj = currentShipObj.transform.GetChild(0).gameObject;
		shipObj.GetComponent<SpriteRenderer>().sprite = DataLoader.LoadShipSprite(data.Graphics, data.Cells);
		shipObj.transform.localPosition = Vector3.zero;
		// Shifts the sprite by half the extra cells the ship covers. Example: a 3×2 ship gives x =
		// 2 × CellSize × −0.5 = −CellSize and y = −0.5 × CellSize.
		Vector2 offset = new Vector2 {
			x = (Mathf.Abs(data.Cells.x - 1)) * GameConstants.CellSize * -0.5f,
			y = (Mathf.Abs(data.Cells.y - 1)) * GameConstants.CellSize * -0.5f
		};
		shipObj.transform.Translate(offset);
		// Every ship change is saved to the map data straight away.
		MapFieldEditorBuilder.UpdateData();
	}
}
