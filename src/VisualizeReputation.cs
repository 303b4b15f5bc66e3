/*
 * Shows the player's reputation each frame as military glory text, with a localized tooltip sized
 * to its text while hovered.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualizeReputation : MonoBehaviour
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
        m_Text.text = "Military Glory " + Profile.SaveGameData.PlayerReputation;
    }

    void OnMouseOver()
    {
        // One tooltip at a time, and none while PauseUI reports a pause.
        if (_toolTipPrefab != null && _toolTip == null && !PauseUI.IsPaused)
        {
            var str = LocalizationManager.GetString("fleetpanelmilitaryglory");
            _toolTip = Instantiate(_toolTipPrefab, _toolTipPosition.transform);
            _toolTip.transform.localPosition = new Vector3(0f, 0f, 0f);
            var text = _toolTip.GetComponentInChildren<Text>();
            text.text = str;
            // Integer width from text length: 42 characters give 432.
            _toolTip.GetComponent<RectTransform>().sizeDelta = new Vector2(str.Length * 216/21, _toolTip.GetComponent<RectTransform>().sizeDelta.y);
        }
    }

    void OnMouseExit()
    {
        // Once destroyed, the field compares equal to null, letting a later hover build a new
        // tooltip.
        if(_toolTip != null)
        {
            Destroy(_toolTip.gameObject);
        }
    }
}
