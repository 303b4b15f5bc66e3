/*
 * Provides one confirmation panel, reachable through a static reference set in Awake; Init shows
 * it and binds the agree and cancel buttons to the given callbacks, each hiding the panel after
 * running.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SellItemPanel : MonoBehaviour
{
    public static SellItemPanel SellItemPanelObj;
    [SerializeField] private Button _cancell, _agree;

    private void Awake()
    {
        SellItemPanelObj = this;
        gameObject.SetActive(false);
    }

    public void Init(Action callback, Action callbackCancell)
    {
        Show();
        // Clearing listeners first stops callbacks from an earlier Init from firing again.
        _agree.onClick.RemoveAllListeners();
        _agree.onClick.AddListener(() =>
        {
            callback();
            Hide();
        });
        _cancell.onClick.RemoveAllListeners();
        _cancell.onClick.AddListener(() =>
        {
            callbackCancell();
            Hide();
        });
    }
    
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
