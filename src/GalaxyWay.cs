/*
 * Tracks every live route object in a static list so static calls can hide them all or reveal the
 * one joining two points. Awake registers it and loads its sprite, Start deactivates it, and
 * OnDestroy unregisters it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GalaxyWay : MonoBehaviour
{
    [SerializeField]
    private string m_SpriteName;

    public int FromPointId;
    public int ToPointId;

    public static List<GalaxyWay> AllWays = new List<GalaxyWay>();

    private void Awake()
    {
        // Registered before Start deactivates the object, so hidden routes stay reachable by the
        // static methods.
        AllWays.Add(this);
        visualizeWays(true);
    }

    private void Start()
    {
        Show(false);
    }

    public void visualizeWays(bool isVisible)
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (isVisible)
        {
            // An empty name leaves the current sprite unchanged.
            if (!string.IsNullOrEmpty(m_SpriteName))
            {
                spriteRenderer.sprite = DataLoader.LoadSprite(m_SpriteName, AssetBundleType.generalmaps);
            }

        }
        else
        {
            spriteRenderer.sprite = null;
        }
    }

    void OnDestroy()
    {
        AllWays.Remove(this);
    }

    private void Show(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public static void HideAllWays()
    {
        for (int i = 0; i < AllWays.Count; i++)
        {
            AllWays[i].Show(false);
        }
    }

    public static void ShowWaysForPoints(GalaxyPoint fromPoint, GalaxyPoint toPoint)
    {
        for (int i = 0; i < AllWays.Count; i++)
        {
            // The ids must match in this direction; the first match is shown and the loop stops.
            if (AllWays[i].FromPointId == fromPoint.Id &&
                AllWays[i].ToPointId == toPoint.Id)
            {
                AllWays[i].Show(true);
                break;
            }
        }
    }
}
