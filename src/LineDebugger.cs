using UnityEngine;

public class LineDebugger : MonoBehaviour
{
	/// <summary>
	/// Redraws all lines whenever the window gains or loses focus.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		for (int i = 0; i < StarWayLine.Lines.Count; i++)
		{
			StarWayLine.Lines[i].DrawAllLines();
		}
	}
}
