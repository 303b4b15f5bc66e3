/*
 * Supplies the star-point icon for each point status from sprites assigned in the inspector,
 * through a static lookup backed by the instance set in Awake.
 */
using UnityEngine;

public class SpriteColor : MonoBehaviour {

    /// <summary>
    /// Must be assigned by Awake before GetSprite is called, because the lookup reads it without a
    /// check.
    /// </summary>
    public static SpriteColor Instance;
    [SerializeField] private Sprite completeSprite;
    [SerializeField] private Sprite battleSprite;
    [SerializeField] private Sprite goodSprite;
    [SerializeField] private Sprite neutralSprite;
    [SerializeField] private Sprite unchartedSprite;
    [SerializeField] private Sprite marketSprite;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Statuses without a case fall to default and return null, so callers get no sprite for them.
    /// </summary>
    public static Sprite GetSprite(PointStatus status) {
        switch (status) {
            case PointStatus.GoodEvent:
                return Instance.goodSprite;
            case PointStatus.Battle:
                return Instance.battleSprite;
            case PointStatus.NeutralEvent:
                return Instance.neutralSprite;
            case PointStatus.Complete:
                return Instance.completeSprite;
            case PointStatus.Uncharted:
                return Instance.unchartedSprite;
            case PointStatus.Market:
                return Instance.marketSprite;
            default:
                return null;
        }
    }
}
