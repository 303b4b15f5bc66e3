/*
 * Invokes Action_OutFromCamera, if set, when Unity reports the renderer is no longer visible.
 */
using System;
using UnityEngine;

public class OnBecameInvisibleObject : MonoBehaviour {
	public Action Action_OutFromCamera;

	private void OnBecameInvisible() {
		if (Action_OutFromCamera != null) Action_OutFromCamera();
	}
}
