/*
 * Player weapon variant with an activation flag: an inactive weapon is never ready, refuses
 * targeted shots and abandons its reload. Each Shoot call that passes the target checks is
 * reported to AI_Commander with the summed damage and time, and the reload reports its progress to
 * UIController.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class Weapon_Player: Weapon_Base {
    
    [HideInInspector] public int ShipID;
    public ShipObject _shipOwner;
    public int MaxCount;
    
    protected bool isActivated;

    public System.Action<bool, Weapon_Player> OnActiveated;

    public void SetShipOwner(ShipObject owner, int count) {
        _shipOwner = owner;
        MaxCount = count;
    }

    public virtual bool IsActivated {
        get => isActivated;
        set {
            if (isActivated == value)
                return;
            isActivated = value;
            OnActiveated?.Invoke(isActivated, this);
        }
    }

    void Start() {
        // Set through the field, so OnActiveated is not raised at start.
        isActivated = true;
        BuildGraphicsAndSounds(WeaponData);
    }

    public override bool IsReady() {
        return reloadCoroutine == null && IsActivated;
    }

    public override void Shoot(GameObject_Base target, bool isHit) {
        if (!WeaponData.IsAnyTarget) {
            // Targeted weapons also refuse any object carrying a PlayerController_Base.
            if (!isActivated || !target || target.GetComponent<PlayerController_Base>())
                return;
        }

        base.Shoot(target, isHit);

        var attack = new AI_PlayerAttackData(
            ShipID,
            this,
            WeaponData.HpDamage + WeaponData.ShieldDamage + WeaponData.CrewDamage,
            target,
            Time.time
        );

        CreateSingletonGameObject<AI_Commander>.Instance.RegisterPlayerAttack(attack);
    }

    public override IEnumerator ReloadRoutine() {
        // Boosts shorten the reload: {25} gives 1 - 0.25 = 0.75 of ReloadTime; a sum of 100 gives
        // 0, which is treated as 1.
        float boost = 1 - (float)WeaponReloadBoost.Sum() / 100;
        boost = Mathf.Abs(boost) < 0.001f ? 1 : boost;

        var timer = WeaponData.ReloadTime * boost;
        // Counts ReloadTimer up from its current value, passing the 0–1 progress fraction to the
        // UI each frame.
        while (ReloadTimer < timer) {
            if (!isActivated)
                break;

            UIController.Action_ReloadWeapon(ShipID, ID, ReloadTimer/timer);
            ReloadTimer += Time.deltaTime;
            yield return null;
        }

        // Also reached when deactivation breaks the loop; resetting the timer to 0 makes the next
        // reload start from the beginning.
        reloadCoroutine = null;
        ReloadTimer = 0;
    }
}
