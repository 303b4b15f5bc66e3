using UnityEngine;

/// <summary>
/// Finds map points under the mouse and gives the mouse position in world space, flattened to z =
/// 0.
/// </summary>
public class Raycaster : MonoBehaviour
{
    public static Raycaster Instance;

    private Camera _camera;

    private void Awake()
    {
        Instance = this;
        _camera = Camera.main;
    }

    public Vector3 GetMousePosition()
    {
        var mousePos = _camera.ScreenToWorldPoint(Input.mousePosition);
        return new Vector3(mousePos.x, mousePos.y, 0);
    }

    public StarPoint GetStarPointUnderMouse()
    {
        // While paused no point is ever reported, so map clicks are ignored.
        if (PauseUI.IsPaused) { return null; }

        return GetPointUnderMouseByTag<StarPoint>("StarPoint");
    }

    public GalaxyPoint GetGalaxyPointUnderMouse()
    {
        if (PauseUI.IsPaused) { return null; }

        return GetPointUnderMouseByTag<GalaxyPoint>("GalaxyPoint");
    }

    private T GetPointUnderMouseByTag<T>(string tagName) where T : MonoBehaviour
    {
        if (PauseUI.IsPaused) { return null; }

        Ray camRay = _camera.ScreenPointToRay(Input.mousePosition);
        // A 2D cast of no length at the camera ray origin, so only a collider under the cursor is
        // hit; only a collider with the requested tag counts as a hit.
        RaycastHit2D hit = Physics2D.Raycast(camRay.origin, Vector2.zero);
        if (hit.collider != null && hit.collider.CompareTag(tagName))
        {
            return hit.collider.GetComponent<T>();
        }

        return null;
    }
}
