/*
 * Loads the background sprite named in m_Background from the general maps asset bundle and puts it
 * on this object's SpriteRenderer at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapBackground : MonoBehaviour
{
    #region Serialized fields
    [SerializeField] private string m_Background = "GalaxyBackground";
    #endregion
    private void Start()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = DataLoader.LoadSprite(m_Background, AssetBundleType.generalmaps);
    }
}
