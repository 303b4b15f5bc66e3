/*
 * When the flag is set, redraws every child StarWayLine each frame, in edit mode and in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class EditorLineDebugger : MonoBehaviour {

	public bool isDrawingLines = false;

	void Update ()
	{
		if (isDrawingLines)
		{
			var starLines = GetComponentsInChildren<StarWayLine>();
			for (int i = 0; i < starLines.Length; i++)
			{
				starLines[i].DrawAllLines();
			}
		}
	}
}
