/*
 * A market slot that holds at most one item, shows its cost text and plays a no-money animation.
 * Its own price label slides in every frame after a 0.25 s delay, with no check for an open
 * market.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryMarketCell : InventoryCell
{
    [SerializeField] private Text m_CostText;
    public Text CostText
    {
        get
        {
            return m_CostText;
        }
        set
        {
            m_CostText = value;
        }
    }

    public override List<DraggableInventoryItemObject> Items
    {
        get
        {
            // Unlike the base getter, this returns a null list as it is.
            return items;
        }

        set
        {
            if (value.Count > 1)
            {
                // Trims the passed list itself to its first item; a list of three keeps only index
                // 0.
                value.RemoveRange(1, value.Count - 1);
            }

            items = value;
        }
    }

    [SerializeField] private Animator m_NoMoneyAnimator;
    Transform _backgroundCost;

    float _time = .5f, _delay = .25f;
    Vector3 _targetPosition, _startPosition;
    float _passedTime, _passedDelay;

    protected void Awake()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.name == "BackgroundCost" || child.name == "BackgdoundCost")
            {
                _backgroundCost = child;
                _targetPosition = _backgroundCost.transform.localPosition;
                // Raises the label by 50 units so Update can slide it down to its saved position.
                _backgroundCost.transform.localPosition -= new Vector3(0, -50f, 0);
                _startPosition = _backgroundCost.transform.localPosition;
            }
        }
    }

    void Update()
    {
        if (_passedDelay < _delay)
        {
            _passedDelay += Time.deltaTime;
        }
        else if (_backgroundCost.transform.localPosition != _targetPosition)
        {
            // Reaches the target after 0.5 s of accumulated frame time, where Lerp clamps and the
            // movement stops.
            _passedTime += Time.deltaTime / _time;
            _backgroundCost.transform.localPosition = Vector3.Lerp(_startPosition, _targetPosition, _passedTime);
        }
    }

    public void AnimateNoMoney()
    {
        // Fires the "Start" trigger on the assigned animator.
        m_NoMoneyAnimator.SetTrigger("Start");
    }
}
