/*
 * Both Unity hooks are empty, so the component does nothing each frame.
 */
using UnityEngine;

public class BattleRewardsController : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
