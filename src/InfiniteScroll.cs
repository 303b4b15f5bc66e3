using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/*
Бесконечное прокручивание
*/
/// <summary>
/// Endless ScrollRect over a fixed set of items laid out by a layout group on content. When the
/// first item has scrolled fully out at the start side it moves to the end, and when the start
/// side opens up the last item moves to the front; content is shifted back by the item's size
/// each time, so nothing jumps on screen.
/// Subclasses give the axis: GetPos is an item's position along it, growing as the item moves
/// toward the start side (up or left); GetVector(size) is the content shift that moves items
/// toward the start by size; OneOrMinusOne turns the axis component of a content movement into
/// that same sense.
/// Place it beside the ScrollRect (it needs the drag events on the same object) with the
/// ScrollRect's movement type Unrestricted or Elastic, and enough items to cover the view plus one.
/// </summary>
public abstract class InfiniteScroll : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    protected ScrollRect m_ScrollRect;
    [SerializeField]
    protected RectTransform content;

    // Position along the axis, at rest, of the slot the first item sits in; taken on the first
    // movement, when the layout is built.
    private float restPos;
    private bool hasRestPos;
    private Vector3 startContentPosition;
    private Vector3 prevContentPosition;

    private PointerEventData dragEventData;

    #region Axis

    /*Получить размер*/
    protected abstract float GetSize(RectTransform item);
    /*Получить размерность*/
    protected abstract float GetDimension(Vector2 vector);
    /*Получить вектор*/
    protected abstract Vector2 GetVector(float value);
    /*Получить позицию*/
    protected abstract float GetPos(RectTransform item);
    /*Возвратить 1 или -1*/
    protected abstract int OneOrMinusOne();

    #endregion

    #region Unity Events

    protected virtual void Awake()
    {
        if (!m_ScrollRect)
        {
            m_ScrollRect = GetComponent<ScrollRect>();
        }
        if (!content && m_ScrollRect)
        {
            content = m_ScrollRect.content;
        }
    }

    protected virtual void Start()
    {
        if (!content)
            return;

        startContentPosition = content.localPosition;
        prevContentPosition = content.localPosition;

        if (m_ScrollRect)
        {
            m_ScrollRect.onValueChanged.AddListener(OnViewScroll);
        }
    }

    protected virtual void OnDestroy()
    {
        if (m_ScrollRect)
        {
            m_ScrollRect.onValueChanged.RemoveListener(OnViewScroll);
        }
    }

    #endregion

    #region Drag

    public void OnBeginDrag(PointerEventData eventData)
    {
        dragEventData = eventData;
    }

    public void OnDrag(PointerEventData eventData)
    {
        dragEventData = eventData;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        dragEventData = null;
    }

    #endregion

    #region Recycling

    /// <summary>
    /// How far the content has moved toward the end since it was at rest, e.g. 30 after
    /// scrolling a vertical list 30 units up or a horizontal one 30 units left.
    /// </summary>
    private float GetContentOffset()
    {
        return OneOrMinusOne() * GetDimension(content.localPosition - startContentPosition);
    }

    private void OnViewScroll(Vector2 normalizedPosition)
    {
        if (!content || content.childCount < 2)
            return;

        RectTransform first = content.GetChild(0) as RectTransform;
        if (!first)
            return;

        if (!hasRestPos)
        {
            restPos = GetPos(first) - GetContentOffset();
            hasRestPos = true;
        }

        float movement = OneOrMinusOne() * GetDimension(content.localPosition - prevContentPosition);
        bool isRecycled = false;

        // Each pass moves one item, until the first slot is back within one item of its rest.
        for (int i = 0; i < content.childCount; i++)
        {
            first = content.GetChild(0) as RectTransform;
            float offset = GetPos(first) - restPos;

            if (movement >= 0 && offset >= GetSize(first))
            {
                MoveFirstToEnd();
                isRecycled = true;
            }
            else if (movement <= 0 && offset < 0)
            {
                MoveLastToStart();
                isRecycled = true;
            }
            else
            {
                break;
            }
        }

        // A drag keeps the content where its start point says; it starts again from here so the
        // shifts above hold.
        if (isRecycled && dragEventData != null && m_ScrollRect)
        {
            m_ScrollRect.OnBeginDrag(dragEventData);
        }

        prevContentPosition = content.localPosition;
    }

    /// <summary>
    /// Every item moves one slot toward the start, the first one goes after the last, and the
    /// content moves back by the same size. Positions are set here as the layout group will set
    /// them, so the next check does not wait for the layout.
    /// </summary>
    private void MoveFirstToEnd()
    {
        RectTransform first = content.GetChild(0) as RectTransform;
        RectTransform last = content.GetChild(content.childCount - 1) as RectTransform;

        Vector3 shift = GetVector(GetSize(first));
        Vector3 endPosition = last.localPosition - (Vector3)GetVector(GetSize(last));

        for (int i = 1; i < content.childCount; i++)
        {
            content.GetChild(i).localPosition += shift;
        }
        first.localPosition = endPosition + shift;
        first.SetAsLastSibling();

        content.localPosition -= shift;
    }

    /// <summary>
    /// The reverse: every item moves one slot toward the end, the last one goes in front of the
    /// first, and the content moves forward by its size.
    /// </summary>
    private void MoveLastToStart()
    {
        RectTransform first = content.GetChild(0) as RectTransform;
        RectTransform last = content.GetChild(content.childCount - 1) as RectTransform;

        Vector3 shift = GetVector(GetSize(last));
        Vector3 startPosition = first.localPosition;

        for (int i = 0; i < content.childCount - 1; i++)
        {
            content.GetChild(i).localPosition -= shift;
        }
        last.localPosition = startPosition;
        last.SetAsFirstSibling();

        content.localPosition += shift;
    }

    #endregion
}
