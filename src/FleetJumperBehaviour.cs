/*
 * Plays the jump-out of every player ship or every enemy. Each bridge gets a jump effect and loses
 * its collider, its sprites are gathered, and a coroutine fades and slides them. After a player
 * jump, one fuel is spent, the saved battle data is cleared, progress is saved and the GeneralMap
 * scene is loaded. After an enemy jump, all enemy objects are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FleetJumperBehaviour : MonoBehaviour {

    public void JumpPlayers() {
        List<SpriteRenderer> sprites = new List<SpriteRenderer>();
        List<SpriteRenderer> additionalSprites = new List<SpriteRenderer>();

        foreach (PlayerController_Base player in BattleController.Instance.Players) {
            setJumpEffects(player.Bridge);
            sprites.Add(player.Bridge.Graphics.GetComponent<SpriteRenderer>());
            // GetComponentsInChildren also returns the root transform, so the main sprite lands in
            // both lists: it is faded twice but moved once.
            foreach (Transform _child in player.Bridge.Graphics.transform.GetComponentsInChildren<Transform>()) {
                SpriteRenderer _childSprite = _child.gameObject.GetComponent<SpriteRenderer>();
                if (_childSprite) { additionalSprites.Add(_childSprite); }
            }
        }

        StartCoroutine(jumpRoutine(sprites, additionalSprites));
    }

    public void JumpEnemies() {
        List<SpriteRenderer> sprites = new List<SpriteRenderer>();
        List<SpriteRenderer> additionalSprites = new List<SpriteRenderer>();

        foreach (EnemyController enemy in BattleController.Instance.Enemies) {
            SpaceshipBridge_Base bridge = enemy.gameObject.GetComponent<SpaceshipBridge_Base>();
            // Enemies without a bridge get no effect and no fade, but the routine still destroys
            // them at the end.
            if (!bridge) { continue; }
            setJumpEffects(bridge);
            sprites.Add(bridge.Graphics.GetComponent<SpriteRenderer>());
            foreach (Transform _child in bridge.Graphics.transform.GetComponentsInChildren<Transform>()) {
                SpriteRenderer _childSprite = _child.gameObject.GetComponent<SpriteRenderer>();
                if (_childSprite) { additionalSprites.Add(_childSprite); }
            }

        }

        StartCoroutine(jumpRoutine(sprites, additionalSprites, true));
    }

    private void setJumpEffects(SpaceshipBridge_Base bridge) {
        GameObject effect = GameObject.Instantiate(DataLoader.LoadGameObject("Effect_Jump", AssetBundleType.effects));
        effect.transform.position = bridge.Graphics.transform.position;
        effect.transform.rotation = bridge.Graphics.transform.rotation;
        // Setting right after the rotation turns the effect so its x axis follows the ship's up
        // axis.
        effect.transform.right = bridge.Graphics.transform.up;
        effect.transform.parent = bridge.Graphics.transform;
        // With the collider off, the fading ship no longer takes part in 2D physics or raycasts.
        bridge.Graphics.GetComponent<Collider2D>().enabled = false;
        effect.AddComponent<SoundObject>();

        // && binds before ||, so the particle size doubles for horizontal bridges with
        // CellsCoordinate.y above 1 and for vertical bridges with x above 1.
        if (bridge.IsHorizontalRotation && bridge.CellsCoordinate.y > 1 || !bridge.IsHorizontalRotation && bridge.CellsCoordinate.x > 1) {

            ParticleSystem ps = effect.GetComponent<ParticleSystem>();
            var main = ps.main;
            main.startSizeMultiplier *= 2;
        }
        Destroy(effect, 2f);
    }

    IEnumerator jumpRoutine(List<SpriteRenderer> sprites, List<SpriteRenderer> additionalSprites, bool isEnemies = false) {
        yield return new WaitForSeconds(1f);

        // After a one-second scaled wait, timer drops by 0.025 per step from 1, which takes about
        // 40 steps. Alpha is timer squared, e.g. 0.5 gives 0.25. Each step moves the main sprite
        // (1 − timer) × 5 units along its right axis, so the slide speeds up; enemies move the
        // opposite way.
        float timer = 1.0f;

        while (timer > 0) {
            Color newColor = new Color(1f, 1f, 1f, timer * timer);

            foreach (SpriteRenderer sr in sprites) {
                if (!sr) { continue; }
                sr.color = newColor;

                int direction = isEnemies ? -1 : 1;

                sr.gameObject.transform.Translate(sr.gameObject.transform.right * direction * (1f - timer) * 5, Space.World);
            }

            foreach (SpriteRenderer sr in additionalSprites) {
                if (!sr) { continue; }
                sr.color = newColor;
            }

            timer -= 0.025f;
            // Each step waits in real time, yet still lasts at least one frame.
            yield return new WaitForSecondsRealtime(0.01f);

        }

        if (!isEnemies) {
            Profile.SaveGameData.Fuel--;
            // Fuel and the cleared battle data are set before SaveProgress, so the save holds both
            // changes.
            Profile.SaveGameData.SavedBattleData = null;

            CreateSingletonGameObject<GlobalGameController>.Instance.SaveProgress();

            GlobalEventsController.ClearEvents(GlobalEventType.ExitBattle);
            SceneManager.LoadScene("GeneralMap");

        } else {
            foreach (EnemyController enemy in BattleController.Instance.Enemies) {
                Destroy(enemy.gameObject);
            }
        }

    }

}
