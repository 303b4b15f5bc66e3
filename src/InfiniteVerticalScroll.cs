/*
 * Vertical axis for InfiniteScroll. An item's size is LayoutElement.minHeight plus the
 * VerticalLayoutGroup spacing, and y is read with its sign kept.
 */
using UnityEngine;

//Вертикальное бесконечное прокручивание
public class InfiniteVerticalScroll : InfiniteScroll
{
    /*Получить размер*/
    protected override float GetSize(RectTransform item)
    {
        float contentSpacing = content.GetComponent<UnityEngine.UI.VerticalLayoutGroup>().spacing;
        return item.GetComponent<UnityEngine.UI.LayoutElement>().minHeight + contentSpacing;
    }
    /*Получить размерность*/
    protected override float GetDimension(Vector2 vector)
    {
        return vector.y;
    }
    /*Получить вектор*/
    protected override Vector2 GetVector(float value)
    {
        return new Vector2(0, value);
    }

    /*Получить позицию*/
    protected override float GetPos(RectTransform item)
    {
        // For example, an item at y -120 in content at y 50 gives a position of -70.
        return  item.localPosition.y + content.localPosition.y;
    }
    /*Возвратить 1 или -1*/
    protected override int OneOrMinusOne()
    {
        return 1;
    }

}
