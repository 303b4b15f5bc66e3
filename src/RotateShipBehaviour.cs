/*
 * Turns a ship bridge's graphics between 0° and 90° and keeps the grid in step. StartRotation
 * stores the target position and speed, attaches a rotate UI effect and starts a coroutine. That
 * coroutine claims the rotationMask cells, then turns and eases the graphics each unpaused frame
 * and snaps them to the final angle. It then swaps the mask cells for the ship's own footprint and
 * removes the effect and this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotateShipBehaviour : MonoBehaviour {

    private Vector2 BaseGraphicsPosition;
    private float RotationSpeed;
    private GameObject effect;
    public void StartRotation(Vector2 baseGraphicsPosition, float rotationSpeed, Vector2 rotationMask) {
        this.BaseGraphicsPosition = baseGraphicsPosition;
        this.RotationSpeed = rotationSpeed;
        SpaceshipBridge_Base bridge = GetComponent<SpaceshipBridge_Base>();
        PlayerController_Base player = GetComponent<PlayerController_Base>();
        // The effect is removed after ten seconds at most; the end of the routine and OnDestroy
        // remove it sooner.
        effect = GameObject.Instantiate(Resources.Load("Ships/UI_Rotate") as GameObject);
        Destroy(effect, 10.0f);
        effect.transform.position = transform.position;
        effect.transform.parent = transform;
        StartCoroutine(rotateRoutine(bridge, player, rotationMask));
    }

    IEnumerator rotateRoutine(SpaceshipBridge_Base bridge, PlayerController_Base player, Vector2 rotationMask) {

        GameField.SetObjectCells(bridge.CurrentCell.Id, rotationMask, gameObject, false);
        Vector2 pos = BaseGraphicsPosition;

        while (true) {
            // Any timeScale below 1, whether paused or slowed, holds the turn in place.
            if (Time.timeScale < 1.0f) { yield return null; continue; }

            Vector3 posFix = Vector3.zero;

            float angle = bridge.Graphics.transform.localEulerAngles.z;

            // A vertical target swaps the base coordinates, e.g. (0.5, 0) becomes (0, 0.5).
            if (!bridge.IsHorizontalRotation) {
                pos.x = BaseGraphicsPosition.y;
                pos.y = BaseGraphicsPosition.x;
            }

            // While the ship holds its turning square the turn steps on past 0 or 90 (it can land
            // on them exactly), so the checks below see it end.
            if (bridge.IsHorizontalRotation) {
                if (angle > 0 || bridge.IsRotated) {
                    bridge.Graphics.transform.Rotate(0.0f, 0.0f, -RotationSpeed);
                }
            } else {
                if (angle < 90 || bridge.IsRotated) {
                    bridge.Graphics.transform.Rotate(0.0f, 0.0f, RotationSpeed);
                }
            }

            // t is deltaTime × speed, e.g. speed 5 at 60 fps gives about 0.083, which covers
            // roughly 8% of the remaining distance each frame.
            bridge.Graphics.transform.localPosition = Vector3.Slerp(bridge.Graphics.transform.localPosition, new Vector3(pos.x, pos.y, bridge.Graphics.transform.localPosition.z), Time.deltaTime * RotationSpeed);

            // Unity reports euler angles in 0..360. Turning past 0 therefore reads as e.g. 357 and
            // snaps to 0, while turning past 90 reads as e.g. 93 and snaps to 90.
            if (angle > 180 && angle < 360) {
                bridge.Graphics.transform.localEulerAngles = Vector3.zero;
                // The mask cells are cleared before the footprint is set, so any cell in both ends
                // up held by the ship.
                GameField.SetObjectCells(bridge.CurrentCell.Id, rotationMask, null, false);
                bridge.IsRotated = false;
                GameField.SetObjectCells(bridge.CurrentCell.Id, bridge.CellsCoordinate, gameObject, false);
                if (player) {
                    // Only player ships refresh their cells; the first argument is true when this
                    // player is the selected one.
                    bridge.UpdateCells(CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer == player.ID, bridge.CurrentCell, false);
                }
            }

            if (angle > 90 && angle < 180) {
                bridge.Graphics.transform.localEulerAngles = new Vector3(0, 0, 90);
                GameField.SetObjectCells(bridge.CurrentCell.Id, rotationMask, null, false);
                bridge.IsRotated = false;
                GameField.SetObjectCells(bridge.CurrentCell.Id, bridge.CellsCoordinate, gameObject, false);
                if (player) {
                    bridge.UpdateCells(CreateSingletonGameObject<GlobalGameController>.Instance.CurrentSelectedPlayer == player.ID, bridge.CurrentCell, false);
                }
            }

            // The loop ends once the position gets close and the turn has snapped to its footprint.
            if (!bridge.IsRotated && Vector3.Distance(bridge.Graphics.transform.localPosition, new Vector3(pos.x, pos.y, bridge.Graphics.transform.localPosition.z)) <= 0.005f) {
                break;
            }

            yield return null;
        }

        Destroy(effect);
        // The component removes itself, so each turn needs a fresh RotateShipBehaviour.
        Destroy(this);
    }

    void OnDestroy() {
        if (effect) {
            Destroy(effect);
        }
    }
}
