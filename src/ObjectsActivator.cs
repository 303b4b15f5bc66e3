/*
 * Remembers one target GameObject; it activates the target when given one and deactivates it, then
 * forgets it, on DeactivateObject.
 */
using UnityEngine;

public class ObjectsActivator : MonoBehaviour {
	public float Timer;
	GameObject ActivatedObject;

	public void ActivateObject(GameObject target) {
		ActivatedObject = target;
		ActivateObject();
	}

	public void DeactivateObject() {
		ActivatedObject.SetActive(false);
		ActivatedObject = null;
	}

	void ActivateObject() {
		if (ActivatedObject) ActivatedObject.SetActive(true);
	}
}
