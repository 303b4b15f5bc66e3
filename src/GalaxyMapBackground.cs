/*
 * On start, copies the sprite shown by the sector map background singleton onto this object.
 */
using UnityEngine;

public class GalaxyMapBackground : MonoBehaviour {

	// Use this for initialization
	void Start()
	{
		GetComponent<SpriteRenderer> ().sprite
		= SectorMapBackground.Instance.gameObject.GetComponent<SpriteRenderer> ().sprite;
	}
}
