using UnityEngine;

/*
Бесконечное прокручивание
*/
/// <summary>
/// Base of the endless scroll lists: a subclass gives the axis. GetPos is an item's position along
/// it, growing as the item moves toward the start side (up or left); GetVector(size) is the content
/// shift that moves items toward the start by size; OneOrMinusOne turns the axis component of a
/// content movement into that same sense.
/// </summary>
public abstract class InfiniteScroll : MonoBehaviour
{
    [SerializeField]
    protected RectTransform content;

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
}
