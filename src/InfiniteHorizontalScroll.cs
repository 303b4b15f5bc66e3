/*
 * Horizontal axis for InfiniteScroll. An item's size is LayoutElement.minWidth plus the
 * HorizontalLayoutGroup spacing, so 80 plus 10 gives 90.
 */
using UnityEngine;

//Горизонтальное бесконечное прокручивание
public class InfiniteHorizontalScroll : InfiniteScroll
{
    /*Получить размер*/
    protected override float GetSize(RectTransform item)
    {
        float contentSpacing = content.GetComponent<UnityEngine.UI.HorizontalLayoutGroup>().spacing;
        return item.GetComponent<UnityEngine.UI.LayoutElement>().minWidth + contentSpacing;
    }

    /*Получить размерность*/
    protected override float GetDimension(Vector2 vector)
    {
            return vector.x;
    }
    /*Получить вектор*/
    protected override Vector2 GetVector(float value)
    {
        return new Vector2(-value, 0);
    }

    /*Получить позицию*/
    protected override float GetPos(RectTransform item)
    {
        // The sign is flipped here and OneOrMinusOne returns -1. For example, an item at x 100 in
        // content at x -30 gives -70.
        return -item.localPosition.x - content.localPosition.x;
    }
    /*Возвратить 1 или -1*/
    protected override int OneOrMinusOne()
    {
        return -1;
    }
}
