/*
 * Applies a lasting nebula effect to the GameObject_Base on the same object: an accuracy penalty,
 * an evasion bonus, or damage every second. Start applies it and sends the life-bar indicator
 * update. Stop removes the applied value, sends the matching update with true, and destroys the
 * component. With Timer above zero, Stop runs by itself after that many seconds; otherwise other
 * code must call it.
 */
using System.Collections;
using UnityEngine;

public class DamageEffect_Single : MonoBehaviour
{
    public enum Target
    {
        AccuracyNebulaPenalty,
        EvasionNebulaBonus,
        NebulaDamageShieldAndHP
    }

    object creator;
    public object Creator
    {
        get { return creator; }
        set { creator = value; }
    }

    [SerializeField]
    private Target focusTarget;
    public Target FocusTarget
    {
        get { return focusTarget; }
        set { focusTarget = value; }
    }

    private float timer;
    public float Timer
    {
        get { return timer; }
        set { timer = value; }
    }

    [SerializeField]
    private int _value;
    public int Value
    {
        get { return _value; }
        set {_value = value; }
    }

    int id;

    private GameObject_Base TargetObject;
    
    void Start()
    {
        // TargetObject is looked up here only when it has not already been assigned.
        if (!TargetObject)
        {
            TargetObject = gameObject.GetComponent<GameObject_Base>();
        }
        SetDamageValue(true);
        if (Timer > 0)
        {
            // Invoke finds Stop by its name, so renaming Stop breaks the timer.
            Invoke("Stop", Timer);
        }
        PlayerController_Base player = GetComponent<PlayerController_Base>();
        id = player ? player.ID : gameObject.GetInstanceID();
        UIController.Action_SetLifeBarDamageEffect.Invoke(id, "DamageEffect_" + focusTarget, -1, false);
    }

    public void Stop()
    {
        SetDamageValue(false);
        UIController.Action_SetLifeBarDamageEffect.Invoke(id, "DamageEffect_" + focusTarget, -1, true);
        Destroy(this);
    }

    private void SetDamageValue(bool isEnable)
    {
        switch (FocusTarget)
        {
            case Target.AccuracyNebulaPenalty:
                if (isEnable)
                {
                    TargetObject.AccuracyPenalty.Add(Value);
                }
                else
                {
                    // This removes the same Value that was added, so Value must not change while
                    // the effect is active.
                    TargetObject.AccuracyPenalty.Remove(Value);
                }
                break;
            case Target.EvasionNebulaBonus:
                if (isEnable)
                {
                    TargetObject.EvasionBonus.Add(Value);
                }
                else
                {
                    TargetObject.EvasionBonus.Remove(Value);
                }
                break;
            case Target.NebulaDamageShieldAndHP:
                // The damage coroutine runs until this component is destroyed.
                if (isEnable)
                    StartCoroutine(DamageCoroutine());
                break;
            default:
                break;
        }
    }

    private IEnumerator DamageCoroutine()
    {
        while (true)
        {
            // Value goes in the argument position that DamageEffect uses for shield damage, once
            // per second.
            TargetObject.SetDamage(0, Value, 0, false);
            yield return new WaitForSeconds(1f);
        }
    }
}
