/*
 * Base for tutorial stage actions; StartAction does nothing unless overridden.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialBaseAction : MonoBehaviour {
	public virtual void StartAction() {}
}
