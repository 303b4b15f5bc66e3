/*
 * Shows a localized fuel tooltip at a set anchor while the mouse is over this object's collider,
 * and destroys it when the mouse leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisualizeFuel : MonoBehaviour
{
    [SerializeField] private Text                                   m_Text;
    [SerializeField] private GameObject                             _toolTipPrefab;
    private                  GameObject                             _toolTip;
    [SerializeField] private GameObject                             _toolTipPosition;
    
    private void OnMouseOver()
    {
        // One tooltip at a time. Unity compares a destroyed object to null, so a new one can
        // appear after exit. No tooltip appears while paused.
        if (_toolTipPrefab != null && _toolTip == null && !PauseUI.IsPaused)
        {
            string message = LocalizationManager.GetString("fleetpanelfuel");
            _toolTip = Instantiate(_toolTipPrefab, _toolTipPosition.transform);
            _toolTip.transform.localPosition = new Vector3(0, 0, 0);
            Text text = _toolTip.GetComponentInChildren<Text>();
            text.text = message;
            // Width uses integer arithmetic at about 10.3 units per character. For example, 21
            // characters give 216 and 10 characters give 102.
            _toolTip.GetComponent<RectTransform>().sizeDelta = new Vector2(message.Length * 216 / 21, _toolTip.GetComponent<RectTransform>().sizeDelta.y);
        }
    }

    private void OnMouseExit()
    {
        if (_toolTip != null)
        {
            Destroy(_toolTip.gameObject);
        }
    }
}
