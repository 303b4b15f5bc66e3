/*
 * Reparents a wreck's graphics and each debris part under the singleton, then after changeTimer
 * seconds destroys the graphics and activates the debris parts.
 */
using System.Collections;
using UnityEngine;

public class DebrisController : CreateSingletonGameObject<DebrisController> {
    
    public void SetDebris(GameObject graphics, Debris[] debris, float changeTimer) {
        graphics.transform.parent = transform;
        foreach (var debrisPart in debris) {
            debrisPart.transform.parent = transform;
        }
        StartCoroutine(debrisRoutine(graphics, debris, changeTimer));
    }

    IEnumerator debrisRoutine(GameObject graphics, Debris[] debris, float changeTimer) {
        yield return new WaitForSeconds(changeTimer);
        Destroy(graphics);
        foreach (var debrisPart in debris) {
            debrisPart.gameObject.SetActive(true);
        }
    }
}
