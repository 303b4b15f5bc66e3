/*
 * Draws a sprite stretched between two points: centred at the midpoint, its up axis runs from end
 * to start, its height is their distance and its width is xScale. Each builder clones the same
 * Resources prefab. With Transforms, the line either follows the ends every frame until one is
 * gone, or only for its first five frames; with Vectors it is placed once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SimpleLine : MonoBehaviour
{
    /// <summary>
    /// Setting size only reshapes the sprite when the prefab's renderer draws in Sliced or Tiled
    /// mode.
    /// </summary>
    [SerializeField] private SpriteRenderer m_SpriteRenderer;

    public static GameObject BuildLine(Transform start, Transform end, Color color, bool isUpdate, float xScale = 1f)
    {
        SimpleLine line = Instantiate(Resources.Load<GameObject>("GraphicsFX/SimpleLine")).GetComponent<SimpleLine>();
        line.SetLine(start, end, color, isUpdate, xScale);
        return line.gameObject;
    }

    public static GameObject BuildLine(Vector3 start, Vector3 end, Color color, float xScale = 1f)
    {
        SimpleLine line = Instantiate(Resources.Load<GameObject>("GraphicsFX/SimpleLine")).GetComponent<SimpleLine>();
        line.SetLine(start, end, color, xScale);
        return line.gameObject;
    }

    /// <summary>
    /// Width is the texture's pixel width / 100; for example, 256 px gives 2.56. With no sprite or
    /// texture SetLine never runs, so the line keeps the prefab's colour and pose. Setting
    /// transform.parent keeps the world position.
    /// </summary>
    public static GameObject BuildLine(string graphics, AssetBundleType bundle, Transform start, Transform end, bool isUpdate)
    {
        var sprite = DataLoader.LoadSprite(graphics, bundle);
        SimpleLine line = Instantiate(Resources.Load<GameObject>("GraphicsFX/SimpleLine")).GetComponent<SimpleLine>();
        line.gameObject.GetComponent<SpriteRenderer>().sprite = sprite;
        line.transform.parent = start;
        if (sprite != null && sprite.texture != null)
        {
            float scale = sprite.texture.width / 100f;
            line.SetLine(start, end, Color.white, isUpdate, scale);
        }
        return line.gameObject;
    }

    public void SetLine(Transform start, Transform end, Color color, bool isUpdate, float xScale)
    {
        m_SpriteRenderer.color = color;
        // isUpdate follows the ends for as long as both exist; otherwise only the first five
        // frames are tracked.
        if (isUpdate)
            StartCoroutine(CalculatePositionRoutine(start, end, xScale));
        else
            StartCoroutine(UpdateFirstPositionRoutine(start, end, xScale));
    }

    public void SetLine(Vector3 start, Vector3 end, Color color, float xScale)
    {
        m_SpriteRenderer.color = color;
        CalculatePosition(start, end, xScale);
    }

    /// <summary>
    /// Example: start (0,0), end (0,4) gives up = (0,-1), position (0,2), size (xScale, 4).
    /// Vector2.Lerp drops z, so the line sits at z 0.
    /// </summary>
    private void CalculatePosition(Vector3 start, Vector3 end, float xScale)
    {
        transform.up = start - end;

        transform.position = Vector2.Lerp(start, end, 0.5f);
        m_SpriteRenderer.size = new Vector2(xScale, Vector2.Distance(start, end));
    }

    private IEnumerator CalculatePositionRoutine(Transform start, Transform end, float xScale)
    {
        while (true)
        {
            // A destroyed Transform tests false, so the loop ends when either endpoint goes. The
            // coroutine also stops with this object.
            if (!start || !end)
                break;

            CalculatePosition(start.position, end.position, xScale);
            yield return null;
        }
    }

    private IEnumerator UpdateFirstPositionRoutine(Transform start, Transform end, float xScale)
    {
        // After five frames the line stays where it was last placed.
        int counter = 5;
        while (counter > 0)
        {
            if (!start || !end)
                break;

            CalculatePosition(start.position, end.position, xScale);
            counter--;
            yield return null;
        }
    }
}
