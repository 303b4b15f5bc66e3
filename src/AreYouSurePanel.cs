/*
 * A confirmation panel exposed through a static Instance: Awake registers and hides it, Show
 * activates it and binds yes to the caller's callback and cancel to Hide.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AreYouSurePanel : MonoBehaviour
{
    public static AreYouSurePanel Instance;

    //кнопка да
    public Button _yes;

    //кнопка отмены
    public Button _cancel;

    private void Awake()
    {
        Instance = this;
        Hide();
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneManager.GetActiveScene().buildIndex == 0) Hide();
        }
    }

    public void Show(System.Action callback)
    {
        Instance.gameObject.SetActive(true);

        // Removing listeners first stops callbacks from earlier Show calls from firing too; the
        // yes button does not hide the panel itself.
        _yes.onClick.RemoveAllListeners();
        _yes.onClick.AddListener(() =>
        {
            callback();
        });
        _cancel.onClick.RemoveAllListeners();
        _cancel.onClick.AddListener(() =>
        {
            Hide();
        });

        return;
    }

    public void Hide()
    {
        Instance.gameObject.SetActive(false);
    }
}
