/*
 * Shows the player's credits each frame, and a localized tooltip while the mouse is over the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualizeMoney : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    [SerializeField]
    private GameObject _toolTipPrefab;
    private GameObject _toolTip;
    [SerializeField]
    private GameObject _toolTipPosition;



    void Update()
    {
        m_Text.text = "Cr " + Profile.SaveGameData.PlayerMoney;
    }


    void OnMouseOver()
    {
        // At most one tooltip exists, and none is created while PauseUI reports a pause.
        if (_toolTipPrefab != null && _toolTip == null && !PauseUI.IsPaused)
        {
            var str = LocalizationManager.GetString("fleetpanelcredits");
            _toolTip = Instantiate(_toolTipPrefab, _toolTipPosition.transform);
            _toolTip.transform.localPosition = new Vector3(0f, 0f, 0f);
            var text = _toolTip.GetComponentInChildren<Text>();
            text.text = str;
            // Width grows with text length in integer math: 21 characters give 216, 10 give 102.
            _toolTip.GetComponent<RectTransform>().sizeDelta = new Vector2(str.Length * 216 / 21, _toolTip.GetComponent<RectTransform>().sizeDelta.y);
        }
    }

    void OnMouseExit()
    {
        if (_toolTip != null)
        {
            // Once destroyed, the field compares equal to null, so the next hover creates a new
            // tooltip.
            Destroy(_toolTip.gameObject);
        }
    }
}
