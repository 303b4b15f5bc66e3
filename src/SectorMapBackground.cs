/*
 * Keeps the first instance as a singleton and shows the current sector's background sprite. Sector
 * data is read once from a JSON text asset and then cached. A sprite is loaded from the
 * generalmaps bundle only when the shown sprite's name differs from the name expected for the
 * current sector.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SpriteRenderer))]
public class SectorMapBackground : MonoBehaviour {

	public static SectorMapBackground Instance;
	private SpriteRenderer _renderer;
	private GeneralMapEventsData _eventData;

	void Awake()
	{
		// Only the first Awake claims the singleton; later instances leave it unchanged.
		if (!Instance)
		{
			Instance = this;
		}
	}

	public void Update()
	{

	}

	public void SetBackground()
	{
        // The sector data is parsed on the first call only and reused after that.
        if(_eventData == null)
        {
            var textAsset = Resources.Load<TextAsset>("GeneralMap/GalaxyMapSectorEvents");
            _eventData = JsonBuilder.LoadData(new GeneralMapEventsData(), textAsset);
        }

        if (_eventData != null)
		{
			var sectorid = Profile.SaveGameData.CurrentSector;
			// Sector ids are zero-based but sprite names are one-based, so sector 0 expects
			// "Background_StarMap_Sector1".
			var _name = "Background_StarMap_Sector" + (sectorid + 1);

			if (_renderer == null)
			{
				_renderer = GetComponent<SpriteRenderer>();
                _renderer.sprite = SectorMapBackground.Instance.gameObject.GetComponent<SpriteRenderer>().sprite;
            }

            if (_renderer != null)
			{
                // Reloading is skipped when the expected sprite is already shown, which avoids a
                // bundle load on every call.
                if (_renderer.sprite == null || 
                    (_renderer.sprite != null && _renderer.sprite.name != _name))
                {
                    _renderer.sprite = DataLoader.LoadSprite(this._eventData.Sectors[sectorid].Background, AssetBundleType.generalmaps);
                }
			}

		}
	}
}
