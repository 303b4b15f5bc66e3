/*
 * A panel that checks the first touch every frame and calls notConfirmDelete when that touch lands
 * outside its RectTransform. ConfirmDelete hides the panel. Start caches the camera and
 * RectTransform that Update uses for this hit test.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class InventoryConfirmGarbagePanel : MonoBehaviour
{
    [SerializeField] private Image m_ItemImage;

    Camera cam;
    RectTransform rect;

    void Start()
    {
        cam = Camera.main;
        rect = GetComponent<RectTransform>();
    }

    void Update()
    {
        UnityEngine.EventSystems.PointerEventData eventData;
        // Each frame fetches pointer data for id -1, the left mouse button in Unity's standalone
        // input modules, and creates the entry if it is missing.
        UnityEngine.EventSystems.EventSystem.current.gameObject.GetComponent<StandaloneInputModuleCustom>().GetPointerDataPublic(-1, out eventData, true);

        // Only the first touch is tested. Mouse clicks do not reach this dismissal check.
        if (Input.touchCount > 0)
        {
            Vector2 point = Input.GetTouch(0).position;

            // The touch position is already in screen space; a touch outside the panel counts as a
            // dismissal.
            bool isInside = RectTransformUtility.RectangleContainsScreenPoint(rect, point, cam);

            if (!isInside)
            {
                notConfirmDelete();
            }
        }
    }

    private void notConfirmDelete()
    {
    }

    public void Show(InventoryItem item)
    {
    }

    public void ConfirmDelete()
    {
        gameObject.SetActive(false);
    }

}
