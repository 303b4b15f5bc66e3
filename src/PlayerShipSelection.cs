/*
 * Builds the clickable footprint and range circle for one ship bridge. On Start it reparents
 * itself onto the bridge graphics at the centre of mass and sizes its selection rect, button and
 * trigger colliders to the bridge's cell footprint. buildRadius writes a circle of world-space
 * points into the LineRenderer, and Update shifts those points by the object's movement since the
 * last frame so the circle follows the ship. Clicks and hovers are forwarded to GameInput as
 * Select and Highlight actions for the bridge.
 */
#pragma warning disable CS1591

using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerShipSelection : MonoBehaviour
{
    [SerializeField]
    private GameObject m_SelectionObject;

    /// <summary>
    /// Number of segments in the radius circle; the line holds one more point than this.
    /// </summary>
    [SerializeField]
    private int m_DotsCount = 90;

    [SerializeField]
    private Button m_SelectionButton;
    private LineRenderer line;

    /// <summary>
    /// Last position used to move the circle points, since they are stored as absolute coordinates.
    /// </summary>
    private Vector3 prevPos;
    private float baseRadius, bonusRadius;

    [SerializeField]
    private SpriteRenderer _lightning;

    [HideInInspector]
    public SpaceshipBridge_Base parentBridge;

    private void Start()
    {
        // Without a bridge to follow there is nothing to show, so the object removes itself.
        if (parentBridge == false)
        {
            Destroy(gameObject);

            return;
        }

        prevPos = transform.position;
        transform.parent = parentBridge.Graphics.transform;
        transform.position = parentBridge.CenterOfMass.position;

        RectTransform rectTransform = m_SelectionObject.transform as RectTransform;
        // Footprint is cells times cell size on each axis, for example 3 by 2 cells at cell size 1
        // gives a 3×2 rect.
        Vector2 footprintSize = new Vector2(GameConstants.CellSize * parentBridge.CellsCoordinate.x,
            GameConstants.CellSize * parentBridge.CellsCoordinate.y);
        rectTransform.sizeDelta = footprintSize;
        rectTransform = m_SelectionButton.transform as RectTransform;
        rectTransform.sizeDelta = footprintSize;

        // All BoxCollider2D components on the object, including any placed beforehand, get the
        // same trigger size and tag. The size comes from the button rect, which was just given the
        // same footprint.
        m_SelectionObject.AddComponent<BoxCollider2D>();
        var results = m_SelectionObject.GetComponents<BoxCollider2D>().ToList();

        foreach (var item in results)
        {
            item.size = new Vector2(rectTransform.sizeDelta.x, rectTransform.sizeDelta.y);
            item.isTrigger = true;
            item.tag = "shipBound";
        }
    }

    private void Update()
    {
        if (line)
        {
            Vector3 newMovement = transform.position - prevPos;

            for (int p = 0; p < line.positionCount; ++p)
            {
                // Adds only this frame's displacement to each point, which keeps the circle's
                // radius while the ship moves.
                line.SetPosition(p, line.GetPosition(p) + newMovement);
            }

            prevPos = transform.position;
        }
    }

    /// <summary>
    /// buildRadius runs first because it fetches the LineRenderer the first time; enabling the line
    /// before that would fail on a null line.
    /// </summary>
    public void SetRadiusEffect(bool isActive, float radius)
    {
        buildRadius(radius);

        line.enabled = isActive;
        _lightning.enabled = isActive;

        m_SelectionObject.SetActive(isActive);
    }

    public void UpdateRadiusEffect(float radius)
    {
        buildRadius(radius);
    }

    public void SelectShip()
    {
        if (parentBridge == false || parentBridge.gameObject == false)
        {
            return;
        }

        GameInput.Action_GameAction(InputController.InputGameAction.Select, null, parentBridge.gameObject, false);
    }

    public void HightlightShip(bool isHightlight)
    {
        if (parentBridge == false)
        {
            return;
        }

        GameObject obj = isHightlight ? parentBridge.gameObject : null;
        GameInput.Action_GameAction(InputController.InputGameAction.Highlight, null, obj, false);
    }

    private void buildRadius(float radius)
    {
        _lightning.transform.localScale = new Vector3(radius, radius, radius);

        if (!line)
        {
            line = GetComponent<LineRenderer>();
            line.positionCount = m_DotsCount + 1;
        }

        // Point a sits at a × 360/m_DotsCount degrees. With 90 dots each step is 4°, and a = 90
        // lands back on 0°, closing the circle.
        float angleByDot = 360f / m_DotsCount;

        for (int a = 0; a <= m_DotsCount; ++a)
        {
            float x = transform.position.x + radius * Mathf.Cos(a * angleByDot * Mathf.Deg2Rad);
            float y = transform.position.y + radius * Mathf.Sin(a * angleByDot * Mathf.Deg2Rad);

            line.SetPosition(a, new Vector3(x, y, 0f));
        }
    }
}
