/*
 * Moves a linked Scrollbar up or down by a fixed step; Unity clamps the result to 0..1.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Button_Scrollbar : MonoBehaviour {
    [SerializeField] private Scrollbar _scrollBar;
    [SerializeField] private float _sensitivity;

    public void UseButton(bool isIncrement) {
        _scrollBar.value += isIncrement ? _sensitivity : -1.0f * _sensitivity;
    }
}
