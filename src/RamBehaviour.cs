/*
 * Holds a target, direction and flag for a ram and provides getInverceDirection for turning a
 * direction around.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RamBehaviour : MonoBehaviour {

    private GameObject target;
    private Direction direction;
    private bool isExplusion;

    // Start is called before the first frame update
    void Start() {

    }
    public void Ram(GameObject target, Direction direction) {
    }

    void OnTriggerEnter2D(Collider2D other) {
    }

    void setCells(GameObject obj) {
    }

    void setCells(Vector2 position, GameObject obj) {
    }

    /// <summary>
    /// Up and Down swap, and Left and Right swap; any other value, Current included, returns
    /// Direction.Current.
    /// </summary>
    Direction getInverceDirection(Direction direction) {
        switch (direction) {
            case Direction.Down:
                return Direction.Up;
            case Direction.Up:
                return Direction.Down;
            case Direction.Left:
                return Direction.Right;
            case Direction.Right:
                return Direction.Left;
            default:
                return Direction.Current;
        }
    }
    /// <summary>
    /// Waits half a second of scaled time, then ends.
    /// </summary>
    IEnumerator updateTargetCells(GameObject obj) {
        yield return new WaitForSeconds(0.5f);
    }
}
