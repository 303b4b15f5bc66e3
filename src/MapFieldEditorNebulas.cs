/*
 * Places a nebula object on a cell, either a given cell or the cell nearest the mouse.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapFieldEditorNebulas : MonoBehaviour {
	/// <summary>
	/// Clones the Nebula template and puts the effect for the type under it. Number is set to the
	/// type's integer value, which UpdateData uses as the nebula's index. Each call adds one object
	/// to FieldObjects.
	/// </summary>
	public static void Build(GameObject Nebula, NebulasManager.NebulaType type, MapCell_Base cell = null) {
		GameObject buildingObj = Instantiate(Nebula);
		string name = "BaseNebula";
		if (type == NebulasManager.NebulaType.dangerous) name = "DangerousNebula";
		GameObject obj = Instantiate(DataLoader.LoadGameObject(name, AssetBundleType.effects));
		obj.transform.parent = buildingObj.transform;
		obj.transform.localPosition = Vector3.zero;

		DragFieldEditorObject dragObj = buildingObj.GetComponent<DragFieldEditorObject>();
		dragObj.Number = (int)type;
		dragObj.ObjectName = name;
		if (cell == null) {
			Vector2 mousePos = Input.mousePosition;
			Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y));
			pos.z = 0;
			cell = GameField.GetNearestCell(pos);
		}

		buildingObj.transform.position = cell.GetCellPosition();
		dragObj.CurrentCell = cell.Id;
		MapFieldEditorController.Instance.FieldObjects.Add(dragObj);
	}
}
