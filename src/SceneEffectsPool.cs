/*
 * Keeps a pool of target cursor objects loaded from the Ships/TargetCursor resource and shows one
 * per target. SetTargetCursorEffects grows the pool when targets outnumber cursors, activates the
 * first N and hides the rest, then moves each cursor onto its target. An empty list hides every
 * cursor, and the pool never shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneEffectsPool : MonoBehaviour {
    
    public static SceneEffectsPool Instance;

    private List<GameObject> attackCursorEffects = new List<GameObject>();

    void Awake() {
        Instance = this;
    }

    public void SetTargetCursorEffects(List<GameObject_Base> targets) {
        if (targets.Count == 0) {
            visualizeEffects(0, attackCursorEffects);
        }
        else {
            // Example: 3 targets with 1 pooled cursor builds 2 more, then activates all 3.
            if (attackCursorEffects.Count < targets.Count) {
                buildNewElements(targets.Count - attackCursorEffects.Count, attackCursorEffects, "Ships/TargetCursor");
            }
            visualizeEffects(targets.Count, attackCursorEffects);
            setEffectsPositions(targets, attackCursorEffects);
        }
    }

    void buildNewElements(int count, List<GameObject> list, string resource) {
        for (; count > 0; count--) {
            var effect = Instantiate(Resources.Load(resource) as GameObject);
            list.Add(effect);
        }
    }

    void visualizeEffects(int count, List<GameObject> effects) {
        for (int i = 0; i < effects.Count; i++) {
            if (i >= count) {
                effects[i].SetActive(false);
            }
            else {
                effects[i].SetActive(true);
            }
        }
    }

    void setEffectsPositions<T>(List<T> targets, List<GameObject> effects) {
        for (int i = 0; i < targets.Count; i++) {
            // Null or destroyed targets and targets that are not Components get their cursor
            // hidden; cursor i always pairs with target i.
            if (targets[i] == null || !(targets[i] as Component)) {
                effects[i].gameObject.SetActive(false);
                continue;
            }
            var position = (targets[i] as Component).gameObject.transform.position;
            effects[i].transform.position = position;

            var obstacle = targets[i] as MapObstacle;
            if (obstacle != null) {
                var randomPointsComponent = obstacle.GetComponent<TargetRandomPoints>();
                if (obstacle != null && randomPointsComponent != null) {
                    var newPos = randomPointsComponent.GetTarget();
                    effects[i].transform.position = (targets[i] as Component).gameObject.transform.position;
                }
            }
        }
    }

}
