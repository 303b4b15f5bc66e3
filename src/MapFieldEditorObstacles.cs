/*
 * Fills the obstacle picker panel and applies a chosen obstacle's sprite and offset to a placed
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapFieldEditorObstacles : MonoBehaviour {
	/// <summary>
	/// Works like the enemy loader: the first child is cloned as a template for each listed name
	/// with an ObstacleName, then the template and panel are hidden.
	/// </summary>
	public static void LoadObstaclesData() {
		
		Transform ObstaclesUIParent = MapFieldEditorController.Instance.ObstaclesUIParent;

		GameObject ObstaclesUIPrefab = ObstaclesUIParent.GetChild(0).gameObject;

		MapFieldData mapData = MapFieldEditorController.Instance.MapData;
		foreach (string name in MapFieldEditorController.Instance.BundlesList.Obstacles) {
			TextAsset ta = DataLoader.LoadDataFile(name, AssetBundleType.obstacles);
			ObstacleData data = JsonBuilder.LoadData(new ObstacleData(), ta);

			if (string.IsNullOrEmpty(data.ObstacleName)) continue;

			GameObject newObj = Instantiate(ObstaclesUIPrefab, ObstaclesUIParent);
			newObj.transform.localScale = Vector3.one;
			newObj.transform.GetChild(0).gameObject.GetComponent<Text>().text = name;
		}
		ObstaclesUIPrefab.SetActive(false);
		ObstaclesUIParent.parent.gameObject.SetActive(false);

	}

	/// <summary>
	/// isUpdate is false when called during map building, which skips the save.
	/// </summary>
	public static void SetObstacle(DragFieldEditorObject currentObj, string newName, bool isUpdate = true) {
		currentObj.ObjectName = newName;
		TextAsset ta = DataLoader.LoadDataFile(newName, AssetBundleType.obstacles);
		ObstacleData data = JsonBuilder.LoadData(new ObstacleData(), ta);

		// The sprite sits on the grandchild, under the child that carries SetAnimatorSpeed.
		GameObject obstaclObj = currentObj.transform.GetChild(0).transform.GetChild(0).gameObject;
		obstaclObj.GetComponent<SpriteRenderer>().sprite = DataLoader.LoadSprite(data.Graphics, AssetBundleType.obstacles);
		obstaclObj.transform.localPosition = Vector3.zero;
		// Same centring as ships. Example: a 1×1 obstacle gives zero offset, and a 2×2 obstacle
		// moves by −0.5 × CellSize on each axis.
		Vector2 offset = new Vector2 {
			x = (Mathf.Abs(data.Cells.x - 1)) * GameConstants.CellSize * -0.5f,
			y = (Mathf.Abs(data.Cells.y - 1)) * GameConstants.CellSize * -0.5f
		};
		obstaclObj.transform.Translate(offset);
		if (isUpdate) MapFieldEditorBuilder.UpdateData();
	}
}
