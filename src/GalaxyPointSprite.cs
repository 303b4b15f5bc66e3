/*
 * Loads one sprite for each galaxy point status from the generalmaps asset bundle on Awake and
 * serves them through a static lookup. GetSprite reads the static Instance, so it works only after
 * Awake has run. A status outside the five handled ones returns null.
 */
using UnityEngine;

public class GalaxyPointSprite : MonoBehaviour
{
    public static GalaxyPointSprite Instance;

    private Sprite undiscoveredSprite;
    private Sprite unavailableSprite;
    private Sprite greenAvailableSprite;
    private Sprite yellowAvailableSprite;
    private Sprite fleetSprite;

    /// <summary>
    /// These names are read only in Awake, so changing them later has no effect on the loaded
    /// sprites.
    /// </summary>
    [SerializeField] private string m_UndiscoveredSpriteName = "GalaxyMap_undiscoveredSector";
    [SerializeField] private string m_UnavailableSpriteName = "GalaxyMap_unavailableSector";
    [SerializeField] private string m_GreenAvailableSpriteName = "GalaxyMap_availableForJump_1B";
    [SerializeField] private string m_YellowAvailableSpriteName = "GalaxyMap_availableForJump_2B";
    [SerializeField] private string m_FleetSpriteName = "GalaxyMap_fleetB";

    public static Sprite GetSprite(GalaxyPointStatus status)
    {
        switch (status)
        {
            case (GalaxyPointStatus.Undiscovered):
                return Instance.undiscoveredSprite;
            case (GalaxyPointStatus.Unavailable):
                return Instance.unavailableSprite;
            case (GalaxyPointStatus.GreenAvailable):
                return Instance.greenAvailableSprite;
            case (GalaxyPointStatus.YellowAvailable):
                return Instance.yellowAvailableSprite;
            case (GalaxyPointStatus.Fleet):
                return Instance.fleetSprite;
            default:
                return null;
        }
    }

    void Awake()
    {
        undiscoveredSprite = DataLoader.LoadSprite(m_UndiscoveredSpriteName, AssetBundleType.generalmaps);
        unavailableSprite = DataLoader.LoadSprite(m_UnavailableSpriteName, AssetBundleType.generalmaps);
        greenAvailableSprite = DataLoader.LoadSprite(m_GreenAvailableSpriteName, AssetBundleType.generalmaps);
        yellowAvailableSprite = DataLoader.LoadSprite(m_YellowAvailableSpriteName, AssetBundleType.generalmaps);
        fleetSprite = DataLoader.LoadSprite(m_FleetSpriteName, AssetBundleType.generalmaps);

        // Instance is set only after all five sprites are loaded.
        Instance = this;
    }
}
