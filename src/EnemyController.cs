/*
 * Base controller for enemy ships. Init tags the object Enemy and gives its selection image
 * trigger colliders sized to that image. UpdateRoutine loops forever: while AI_Commander rejects
 * this machine it waits a frame, otherwise it waits timer seconds and then runs UpdateState.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class EnemyController : MonoBehaviour
{
    protected SpaceshipBridge_Base bridge;

	[HideInInspector] public GameObject DefenceTarget;
    [HideInInspector] public SpaceshipBridge_Base Target { get; set; }
    [HideInInspector][Saved] public bool IsRetreatChecked;

    public int quadSteps;

    protected float timer;

    public virtual void ChangeState(AIState state) { }

    /// <summary>
    /// One step of the machine, run by UpdateRoutine.
    /// </summary>
    protected virtual void UpdateState() { }

    protected virtual void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        bridge = GetComponent<SpaceshipBridge_Base>();

        gameObject.tag = "Enemy";
        // The child chain Ship_Graphics/SelectShip/SelectionImage must exist; if any link is
        // missing, Find returns null and the chained call throws.
        Transform selectionTransform = gameObject.transform.Find("Ship_Graphics" ).transform.Find("SelectShip").Find("SelectionImage");
        RectTransform selectionRect = selectionTransform.GetComponent<RectTransform>();

        selectionTransform.gameObject.AddComponent<BoxCollider2D>();
        // Every BoxCollider2D on the image is sized to the rect and marked as a shipBound trigger,
        // including any that were already present.
        List<BoxCollider2D> selectionColliders = selectionTransform.GetComponents<BoxCollider2D>().ToList();

        foreach (var item in selectionColliders)
        {
            item.size = new Vector2(selectionRect.sizeDelta.x, selectionRect.sizeDelta.y);
            item.isTrigger = true;
            item.tag = "shipBound";
        }
    }

    protected IEnumerator UpdateRoutine()
    {
        while (true)
        {
            // A rejected machine is re-checked every frame and runs no step meanwhile.
            if (!AI_Commander.Instance.CheckAiMachine(this))
            {
                yield return null;
                continue;
            }

            yield return new WaitForSeconds(timer);

            UpdateState();
        }
    }
}
