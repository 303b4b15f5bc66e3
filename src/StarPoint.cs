/*
 * Represents one star map point. Every instance registers itself in a static list on Awake and
 * leaves it on destroy, and that list serves the lookups by id or type. Ids come from a static
 * counter that stored ids can raise. The sprite and tooltip follow from TypeStatus, IsHidden and
 * Status. A jump beacon flag in PlayerPrefs adds a rotating marker to uncharted points. Hovering
 * scales the point up with a coroutine and turns on its backlight.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StarPoint : MonoBehaviour
{
	#region Statics

	/// <summary>
	/// The highest id handed out or loaded; GetNextId increments it before returning.
	/// </summary>
	private static int IndexId;

    #endregion

    public int Id;
    public string Event;
    public PointStatus Status;
    public PointType TypeStatus;
    public bool IsHidden;

	[SerializeField]
	private string m_spriteName;

    [SerializeField]
    private Sprite m_jumpBeaconSprite;

    [SerializeField]
	private GameObject m_selection;
	[SerializeField]
	private GameObject m_currentSelection;
	[SerializeField]
	private GameObject m_backlight;

	[SerializeField]
	public GameObject m_container;
    
    [SerializeField]
    private GameObject m_FinalPoint;
    
	[SerializeField]
	private Text m_TooltipText;

    [SerializeField]
    private GameObject m_MarketTooltip;

    [SerializeField]
    private GameObject m_BossIcon;

    [SerializeField]
    private GameObject _additionalSprite;

    [HideInInspector]
	public GameObject AdditionalTooltip;
	private SpriteRenderer spriteRenderer;

    private Vector3 _currentScale = new Vector3(1f, 1f, 1f);
    
    /// <summary>
    /// Linear search that returns the first point with the id, or null when none matches.
    /// </summary>
    public static StarPoint GetPointById(int id)
	{
		for (int i = 0; i < Points.Count; i++)
		{
			if (Points[i].Id == id)
			{
				return Points[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first registered point with the given type, or null when none has it.
	/// </summary>
	public static StarPoint GetPointWithStatus(PointType pointType)
	{
		for (int i = 0; i < Points.Count; i++)
		{
			if (Points[i].TypeStatus == pointType)
			{
				return Points[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the live registry itself, so it changes as points are created or destroyed.
	/// </summary>
	public static List<StarPoint> GetAllPoints()
	{
		return Points;
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the loop walks a stable list. The later
	/// OnDestroy removals then run against the new empty list.
	/// </summary>
	public static void DestroyAllPoints()
	{
		for (var i = 0; i < Points.Count; i++)
		{
			Destroy(Points[i].gameObject);
		}
		Points = new List<StarPoint>();
	}

    public static int GetNextId()
    {
        // Pre-increment: with the counter at 0, the first call returns 1.
        return IndexId = IndexId + 1;
    }

    #region Unity

    private static List<StarPoint> Points = new List<StarPoint>();

	void Awake()
	{
        // Registering here happens when the object is activated, before the loader sets the stored
        // id.
        Points.Add(this);
        this.Id = StarPoint.GetNextId();
        this.IsHidden = true;
		spriteRenderer = GetComponent<SpriteRenderer>();
        this.spriteRenderer.sprite = DataLoader.LoadSprite(m_spriteName, AssetBundleType.generalmaps);

        this.SetAvialability(false);
        this.SetAsCurrentPoint(false);
        this.SetBacklighting(false);

        InventoryManager.OnShopShowed += this.RefreshSprites;

        // The random size factor lies in 1 ± StarPointScale, so a scale of 0.2 gives a factor
        // between 0.8 and 1.2. The hover code scales around this factor.
        coef = 1f + Random.Range(-1f * ShipTravelController.Instance.StarPointScale, ShipTravelController.Instance.StarPointScale);
        this.transform.localScale = new Vector3(coef, coef, coef);
        _currentScale = this.transform.localScale;
        _targetScale = this.transform.localScale;

        // Detaching the backlight stops the random factor from scaling it, so its scale becomes an
        // absolute size of 1.
        m_backlight.transform.SetParent(null);
        m_backlight.transform.localScale = new Vector3(1f, 1f, 1f);
        spriteRenderer.sortingLayerName = "Upper";
        GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Upper";
    }

    void Start()
    {
        // The beacon check is delayed by 0.1 seconds.
        Invoke("CheckJump", 0.1f);
    }

    void CheckJump()
    {
        // Any passive module on the mother ship whose name contains "Module_JumpBeacon" turns the
        // flag on for all points.
        var jumpable = Profile.saveGameData.PlayerShipsData.MotherShip.PassiveModules.FirstOrDefault(x => x.ModuleName.Contains("Module_JumpBeacon"));
        if(jumpable != null)
        {
            PlayerPrefs.SetInt("jumpBeacon", 1);
            RefreshSprites(true);
        }
    }

    void OnDestroy()
	{
		Points.Remove(this);
	}

	/// <summary>
	/// OnMouseOver fires each frame while the cursor is over the point. Each frame stops the
	/// running coroutine and starts a new one from the current scale, with the target at factor
	/// plus 0.2.
	/// </summary>
	void OnMouseOver()
	{   
        if (PauseUI.IsPaused)
            return;

        SetBacklighting(true);
        StopAllCoroutines();
        StartCoroutine(LerpScale(ShipTravelController.Instance.StarPointScaleTime, new Vector3(coef + 0.2f, coef + 0.2f, coef + 0.2f)));
   }
    
	private IEnumerator LerpScale(float time, Vector3 targetScale)
	{
        var originalScale = this.transform.localScale;
        var originalTime = time;
        while (time > 0f)
        {
            time -= Time.deltaTime;
            // t falls from 1 to 0, so the scale moves from the start scale to the target. Lerp
            // clamps t, so the last step, where time is below 0, lands exactly on the target. With
            // time 0.3, after 0.15 seconds the scale is halfway.
            this.transform.localScale = Vector3.Lerp(targetScale, originalScale, time / originalTime);
            yield return null;
        }
    }

    public void OnMouseExit()
	{
        if (PauseUI.IsPaused)
            return;

        SetBacklighting(false);

        StopAllCoroutines();
        StartCoroutine(LerpScale(ShipTravelController.Instance.StarPointScaleTime, new Vector3(coef, coef, coef)));
    }

    #endregion

    #region States Management 
    /// <summary>
    /// Raising the counter to at least the loaded id keeps later GetNextId calls above it. After
    /// loading ids 1 to 12, the next id is 13.
    /// </summary>
    public void SetId(int id)
	{
		Id = id;
		if (IndexId < Id)
		{
			IndexId = Id;
		}
	}

	public void SetStatus(PointStatus status, bool isBoss = false)
	{
        this.Status = status;
        m_BossIcon.SetActive(isBoss);
        ShowColor();
        RefreshSprites(true);
	}

	/// <summary>
	/// The tooltip is set first. Start points always show the Complete sprite and skip the final
	/// marker and hidden handling. Other points show the Uncharted sprite while hidden and their
	/// status sprite otherwise.
	/// </summary>
	public void ShowColor()
	{
        SetTooltip();
        if (!spriteRenderer)
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		if (TypeStatus == PointType.Start)
		{
			spriteRenderer.sprite = SpriteColor.GetSprite(PointStatus.Complete);
			return;
		}

        m_FinalPoint.SetActive(TypeStatus == PointType.Finish);
        if (TypeStatus == PointType.Finish)
        {
            // The sector events are read again from the text asset on each call for a finish
            // point.
            var textAsset = Resources.Load<TextAsset>("GeneralMap/GalaxyMapSectorEvents");
            var mapEvent = JsonBuilder.LoadData(new GeneralMapEventsData(), textAsset);
            var sectorId = 0;

            // The galaxy point id is one-based, so the selected point 3 reads sector entry 2. With
            // no selection, sector 0 is used.
            if (GalaxyMapController.Instance.SelectedPoint)
                sectorId = GalaxyMapController.Instance.SelectedPoint.Id - 1;

            // The boss icon appears when that sector has any final point events.
            m_BossIcon.SetActive(mapEvent.Sectors[sectorId].FinalPointEvents.Count > 0);
        }
			
		if (this.IsHidden)
		{
			spriteRenderer.sprite = SpriteColor.GetSprite(PointStatus.Uncharted);
		}
		else
		{
			spriteRenderer.sprite = SpriteColor.GetSprite(Status);
            RefreshSprites(true);
		}
	}

	/// <summary>
	/// The market tooltip is turned off and the text panel on at the start, so only the market case
	/// below swaps them. A finish point hides its own sprite renderer and uses fixed text. A hidden
	/// point other than a start point reads as uncharted, whatever its status.
	/// </summary>
	public void SetTooltip()
	{
		if (m_MarketTooltip != null)
		{
			m_MarketTooltip.SetActive(false);
		}
		if (m_TooltipText != null)
		{
			m_TooltipText.transform.parent.gameObject.SetActive(true);
		}
		if (TypeStatus == PointType.Finish)
		{
			m_TooltipText.text = "Go here to travel to the next sector.";
			var renderer = GetComponent<SpriteRenderer>();
			if (renderer != null)
			{
				renderer.enabled = false;
			}
			return;
		}
		
		if (IsHidden && TypeStatus != PointType.Start)
		{
			m_TooltipText.text = "Uncharted location.";
			return;
		}
			
		
		switch (Status)
		{
			case PointStatus.Uncharted:
				m_TooltipText.text = "Uncharted location.";
				break;
			case PointStatus.Battle:
				m_TooltipText.text = "Hostile location.";
				break;
			case PointStatus.NeutralEvent:
				m_TooltipText.text = "Unpredictable location.";
				break;
			case PointStatus.GoodEvent:
				m_TooltipText.text = "Friendly location.";
				break;
			case PointStatus.Market:
				m_MarketTooltip.SetActive(true);
				m_TooltipText.transform.parent.gameObject.SetActive(false);
				break;
			case PointStatus.Complete:
				m_TooltipText.text = "Explored location.";
						break;
		}
        RefreshSprites(true);
    }
    #endregion

    /// <summary>
    /// Turning availability off hides the selection and the final marker without changing
    /// visibility. Turning it on also reveals the point and redraws it, and for a finish point that
    /// redraw shows the marker again.
    /// </summary>
    public void SetAvialability(bool isAvialable)
	{
		m_FinalPoint.SetActive(false);
		m_selection.SetActive(isAvialable);
		if (isAvialable)
		{
			IsHidden = false;
			ShowColor();
		}
	}

    private bool _isRotating = false;
    private float coef;
    private Vector3 _targetScale;

    void Update ()
    {
        // The beacon marker is shown only while rotating, and it turns at 100 degrees per second.
        _additionalSprite.SetActive(_isRotating);
        if(_isRotating)
        {
            _additionalSprite.transform.Rotate(Vector3.forward * Time.deltaTime * 100f);
        }

        if (Status == PointStatus.Market)
		{
            // Every child whose name contains "MarketText" is moved to the Upper sorting layer.
            // All but the first found are destroyed, so one market label remains.
            var lst = new List<Transform>();
            for (var i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                if(child.name.Contains("MarketText"))
                {
                    lst.Add(child);
                    child.GetComponentInChildren<UnityEngine.Canvas>().sortingLayerName = "Upper";
                }
            }

            if(lst.Count > 1)
            {
                for (var i = 1; i < lst.Count; i++)
                {
                    if (lst[i] != null)
                        Destroy(lst[i].gameObject);
                }
            }

		}
		// While a quest canvas exists, the backlight is forced off every frame.
		if (QuestCanvas.Instance != null)
		{
			m_backlight.gameObject.SetActive(false);
		}

    }

    private void RefreshSprites(bool flag)
    {
        // The beacon marker depends on Status being Uncharted, not on IsHidden. The marker starts
        // at a random angle between 0 and 100 degrees.
        if(PlayerPrefs.HasKey("jumpBeacon") && PlayerPrefs.GetInt("jumpBeacon") == 1 && this.Status == PointStatus.Uncharted)
        {
            if(_additionalSprite != null)
            {
                var renderer = _additionalSprite.GetComponent<SpriteRenderer>();
                if(renderer != null)
                {
                    renderer.sprite = m_jumpBeaconSprite;
                    _additionalSprite.transform.Rotate(Vector3.forward * Random.Range(0f, 1f) * 100f);
                    _isRotating = true;
                }
            }
        }
        else
        {
            _isRotating = false;
        }
    }

    public void SetAsCurrentPoint(bool isCurrent)
	{
		// SetActive is called only when the state actually changes.
		if (m_currentSelection.activeSelf != isCurrent)
		{
			m_currentSelection.SetActive(isCurrent);
		}
	}

	/// <summary>
	/// The container follows the backlight, and both are changed only when the backlight's state
	/// differs.
	/// </summary>
	public void SetBacklighting(bool hasBacklighting)
	{
		if (m_backlight.activeSelf != hasBacklighting)
		{
            this.m_container.SetActive(hasBacklighting);
            m_backlight.SetActive(hasBacklighting);
        }
	}
}
