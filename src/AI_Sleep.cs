using System.Collections;
using UnityEngine;

public class AI_Sleep : AI_Behaviour
{
    AI_BaseMachine AI;

    bool isSleeping;

    /// <summary>
    /// Ignored while a sleep is already running, so at most one coroutine exists at any time.
    /// </summary>
    public override void Do<T>(T param)
    {
        if (isSleeping) return;
        AI = param as AI_BaseMachine;
        isSleeping = true;
        StartCoroutine(Sleep());
    }

    IEnumerator Sleep()
    {
        // Polling interval in seconds; 0.25 applies when no map data is loaded.
        var timer = 0.25f;

        if (GlobalGameController.Instance.CurrentMapData != null)
        {
            timer = GlobalGameController.Instance.CurrentMapData.AI.UpdateTimer;
        }

        // Polls WakeUp at every interval; isSleeping is cleared afterwards so the next Do can
        // start a new sleep, also when WakeUp is true at once.
        while (!AI.WakeUp())
        {
            yield return new WaitForSeconds(timer);
        }
        isSleeping = false;
    }
}
