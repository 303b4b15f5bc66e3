/*
 * Drives one clickable point on the galaxy map and keeps a static registry of every live point for
 * lookups by numeric Id. Awake registers the point, finds its two child sprites and loads its
 * sprites; Start then applies the status sprite. Each frame, Update syncs sound volume and spins
 * the child sprites for available points. Mouse hover scales those sprites through coroutines, and
 * a click on a green point reports the Id to StoryMapController. A click also sets a pressed flag
 * that blocks hover effects until ResetView clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GalaxyPoint : MonoBehaviour
{
    #region Serialized fields
    [SerializeField] private string m_FleetSpriteName;
    [SerializeField] private string m_SelectedSpriteName;
    [SerializeField] private GameObject m_Selection;
    #endregion

    #region Private fields
    /// <summary>
    /// Assigned in Awake; SetStatus reads it, so SetStatus must not run before Awake.
    /// </summary>
    private SpriteRenderer _mainSpiteRenderer;
    private AudioSource _source;
    #endregion

    #region Public fields
    public int Id;
    public GalaxyPointStatus Status;

    public SpriteRenderer _additionalSpriteLeft;
    public SpriteRenderer _additionalSpriteRight;

    public float rightSpeed;
    public float leftSpeed;

    public AudioClip _pressSound;
    public AudioClip _hightLightSound;
    #endregion

    #region Statics
    /// <summary>
    /// Shared by every instance: Awake adds a point and OnDestroy removes it, so it holds only live
    /// points.
    /// </summary>
    public static List<GalaxyPoint> AllPoints = new List<GalaxyPoint>();

    #endregion

    #region Private methods
    private void Update()
    {
        if(_source)
        {
            // Copied every frame, so a volume change in the settings takes effect without any
            // event.
            _source.volume = Profile.PlayerSettings.SoundVolume;
        }

        if (_additionalSpriteLeft != null && Status == GalaxyPointStatus.GreenAvailable || Status == GalaxyPointStatus.YellowAvailable)
        {
            _additionalSpriteLeft.sortingLayerName = "Upper";
            _additionalSpriteLeft.sortingOrder = 12;
            _additionalSpriteLeft.gameObject.SetActive(true);
            // Scaled by deltaTime, so leftSpeed is a rate per second; the right sprite below turns
            // the opposite way.
            _additionalSpriteLeft.transform.Rotate(_additionalSpriteLeft.transform.forward * Time.deltaTime * leftSpeed);
        }
        else
        {
            _additionalSpriteLeft.gameObject.SetActive(false);
        }

        if (_additionalSpriteRight != null && Status == GalaxyPointStatus.GreenAvailable || Status == GalaxyPointStatus.YellowAvailable)
        {
            _additionalSpriteRight.sortingLayerName = "Upper";
            _additionalSpriteRight.sortingOrder = 12;
            _additionalSpriteRight.gameObject.SetActive(true);
            _additionalSpriteRight.transform.Rotate(-_additionalSpriteRight.transform.forward * Time.deltaTime * rightSpeed);
        }
        else
        {
            _additionalSpriteRight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The interpolation parameter runs from 1 down to 0, so the scale moves from its start value
    /// to targetScale. For example, with time 0.5, t is 0.5 after 0.25 seconds, which puts the
    /// scale halfway. Vector3.Lerp clamps t, so the final frame, where time is negative, lands
    /// exactly on targetScale.
    /// </summary>
    private IEnumerator LerpScale(float time, Vector3 targetScale, Transform objectToScale)
    {
        Vector3 originalScale = objectToScale.transform.localScale;
        float originalTime = time;
        while (time > 0f)
        {
            time -= Time.deltaTime;
            objectToScale.localScale = Vector3.Lerp(targetScale, originalScale, time / originalTime);
            yield return null;
        }
    }

    /// <summary>
    /// Works like LerpScale, but can also fade the sprite's alpha toward the given value.
    /// </summary>
    private IEnumerator LerpPress(float time, Vector3 targetScale, Transform objectToScale, float alpha)
    {
        Vector3 originalScale = objectToScale.transform.localScale;
        float originalTime = time;

        SpriteRenderer renderer = objectToScale.GetComponent<SpriteRenderer>();
        Color col = renderer.color;
        Color targetColor = new Color(col.r, col.g, col.b, alpha);
        while (time > 0f)
        {
            // Passing -1 as alpha leaves the colour untouched and animates only the scale.
            if (alpha != -1)
            {
                renderer.color = Color.Lerp(targetColor, col, time / originalTime);
            } 
            time -= Time.deltaTime;
            objectToScale.localScale = Vector3.Lerp(targetScale, originalScale, time / originalTime);
            yield return null;
        }
    }

    /// <summary>
    /// Returns the child sprites to their Awake and hover-exit values: right at alpha 0.7 and scale
    /// 1, left at scale 0.8. Clearing _pressed lets hover effects run again.
    /// </summary>
    public void ResetView()
    {
        if (_additionalSpriteRight != null && _additionalSpriteLeft && Status == GalaxyPointStatus.GreenAvailable || Status == GalaxyPointStatus.YellowAvailable)
        {
            Color col = _additionalSpriteRight.color;
            col.a = 0.7f;
            _additionalSpriteRight.color = col;
            _pressed = false;
            _additionalSpriteRight.transform.localScale = new Vector3(1f, 1f, 1f);
            _additionalSpriteLeft.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
    }
    #endregion

    #region Unity events
    private void Awake()
    {
        if (_source == null)
        {
            _source = GetComponent<AudioSource>();
            _source.loop = false;
        }
        if (_additionalSpriteLeft == null)
        {
            // Used only when the field is not set in the Inspector; this needs a child named
            // SpriteLeft that has a SpriteRenderer.
            _additionalSpriteLeft = transform.Find("SpriteLeft").GetComponent<SpriteRenderer>();
            _additionalSpriteLeft.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        if (_additionalSpriteRight == null)
        {
            _additionalSpriteRight = transform.Find("SpriteRight").GetComponent<SpriteRenderer>();
            _additionalSpriteRight.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        AllPoints.Add(this);
        _mainSpiteRenderer = GetComponent<SpriteRenderer>();
        // Start overwrites the main sprite loaded here with the status sprite.
        visualizePoints(true);
        m_Selection.SetActive(false);
    }

    public void visualizePoints(bool isVisible)
    {
        // Fetched again on each call, so this method does not rely on Awake having run.
        _mainSpiteRenderer = GetComponent<SpriteRenderer>();
        if (isVisible)
        {

            // An empty name keeps whatever sprite is already assigned instead of clearing it.
            if (!string.IsNullOrEmpty(m_FleetSpriteName))
            {
                _mainSpiteRenderer.sprite = DataLoader.LoadSprite(m_FleetSpriteName, AssetBundleType.generalmaps);
            }
            
            if (!string.IsNullOrEmpty(m_SelectedSpriteName))
            {
                m_Selection.GetComponent<SpriteRenderer>().sprite = DataLoader.LoadSprite(m_SelectedSpriteName, AssetBundleType.generalmaps);
            }
                
        }
        else
        {
            _mainSpiteRenderer.sprite = null;
            m_Selection.GetComponent<SpriteRenderer>().sprite = null;
        }
    }

    private void Start()
    {
        // Runs after Awake has assigned _mainSpiteRenderer, which SetStatus needs.
        SetStatus(Status);
    }

    private void OnDestroy()
    {
        AllPoints.Remove(this);
    }

    private void OnMouseEnter()
    {
        if (PauseUI.IsPaused || _pressed)
            return;
        // Stops any running scale coroutines so that they do not fight the new ones over the same
        // transforms.
        StopAllCoroutines();
        // Over 0.5 seconds, the left sprite shrinks from 0.8 to 0.7 and the right sprite from 1 to
        // 0.8. OnMouseExit reverses this.
        StartCoroutine(LerpScale(0.5f, new Vector3(0.7f, 0.7f, 0.7f), _additionalSpriteLeft.transform));
        StartCoroutine(LerpScale(0.5f, new Vector3(0.8f, 0.8f, 0.8f), _additionalSpriteRight.transform));
        if (_source)
        {
            _source.clip = _hightLightSound;
            _source.Play();
        }
        if (Status == GalaxyPointStatus.GreenAvailable || Status == GalaxyPointStatus.YellowAvailable)
        {
            m_Selection.SetActive(true);
        }
    }

    private void OnMouseExit()
    {
        if (PauseUI.IsPaused || _pressed)
            return;
        StopAllCoroutines();
        StartCoroutine(LerpScale(0.5f, new Vector3(1f, 1f, 1f), _additionalSpriteRight.transform));
        StartCoroutine(LerpScale(0.5f, new Vector3(0.8f, 0.8f, 0.8f), _additionalSpriteLeft.transform));
        m_Selection.SetActive(false);
    }
    #endregion
    public void SetStatus(GalaxyPointStatus status)
    {
        Status = status;
        _mainSpiteRenderer.sprite = GalaxyPointSprite.GetSprite(Status);
    }

    #region Static Methods
    public static GalaxyPoint GetFirstPoint()
    {
        // Id 1 is treated as the first point.
        return GetPoint(1);
    }
    #endregion

    /// <summary>
    /// Set by a click on a green point, cleared by ResetView; while set, hover enter and exit
    /// return early.
    /// </summary>
    private bool _pressed;
    public void OnMouseDown()
    {
        if (Status == GalaxyPointStatus.GreenAvailable)
        {
            _pressed = true;
            if (_source)
            {
                _source.clip = _pressSound;
                _source.Play();
            }
            // Passes Id minus one, so point 1 sends 0.
            StoryMapController.Instance.SetId(Id - 1);
            StopAllCoroutines();
            // The left sprite shrinks to 0.5 with no colour change, because alpha is -1; the right
            // sprite grows to 3 while fading to alpha 0.
            StartCoroutine(LerpPress(0.5f, new Vector3(0.5f, 0.5f, 0.5f), _additionalSpriteLeft.transform, -1f));
            StartCoroutine(LerpPress(0.5f, new Vector3(3f, 3f, 3f), _additionalSpriteRight.transform, 0f));
        }
    }
    #region Static
    /// <summary>
    /// Linear scan that returns the first point with a matching Id, or null if none is registered.
    /// </summary>
    public static GalaxyPoint GetPoint(int pointId)
    {
        for (int i = 0; i < AllPoints.Count; i++)
        {
            if (AllPoints[i].Id == pointId)
                return AllPoints[i];
        }
        return null;
    }

    public static void SetPointsUnavailableBehind(GalaxyPoint point)
    {
        for (int i = 0; i < AllPoints.Count; i++)
        {
            // Every point with a lower Id becomes Unavailable, whatever its status was; the given
            // point and any point with a higher Id keep theirs.
            if (AllPoints[i].Id < point.Id)
                AllPoints[i].SetStatus(GalaxyPointStatus.Unavailable);
        }
    }

    public static GalaxyPoint GetNextPoint(GalaxyPoint point)
    {
        int nextId = point.Id + 1;
        for (int i = 0; i < AllPoints.Count; i++)
        {
            if (AllPoints[i].Id == nextId)
                return AllPoints[i];
        }
        return null;
    }

    public static GalaxyPoint GetPointThroughOne(GalaxyPoint point)
    {
        // Skips one Id: for a point with Id 3, this finds Id 5, or returns null if there is none.
        int nextId = point.Id + 2;
        for (int i = 0; i < AllPoints.Count; i++)
        {
            if (AllPoints[i].Id == nextId)
                return AllPoints[i];
        }
        return null;
    }
    #endregion
}
