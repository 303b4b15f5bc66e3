/*
 * Moves the player's ship marker across a star map of points joined by way lines, and keeps two
 * escort ship sprites trailing it. Update reads the save profile to show or hide the escorts. On a
 * mouse press over a reachable point, Update starts ShipFlyingRoutine, which animates the jump,
 * spends fuel, saves, may fire the point's event and then rebuilds the reachable set. The
 * reachable lines and points are cached in two lists that are cleared from the old CurrentPoint
 * before CurrentPoint changes and rebuilt around the new one afterwards. CurrentPoint is set by
 * PrepareNewMap, PrepareUsedMap or SetAsCurrentPoint, and the flight code dereferences it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ShipTravelController : MonoBehaviour {

    /// <summary>
    /// Fixed z values written into positions: ship markers are placed at -3 and the start and
    /// finish labels at -2.
    /// </summary>
    private static int shipLayout = -3;
    private static int textLayout = -2;

    /// <summary>
    /// Set in Awake, so the most recently awakened controller replaces any earlier one.
    /// </summary>
    public static ShipTravelController Instance;


    /// <summary>
    /// Offsets of the escorts from the main marker: the first sits FirstShipYPos above it and the
    /// second SecondShipYPos below it (that Y value is subtracted), each shifted sideways by its X
    /// value.
    /// </summary>
    public float FirstShipXPos;
    public float SecondShipXPos;
    public float FirstShipYPos = 1f;
    public float SecondShipYPos = 1f;
    public bool IsNewMap;
    public float StarWayLineCoef = 0.22f;
    public float StarPointScaleTime = 1f;
    public float StarPointScale = 0.15f;
    public float FirstShipScale = 0.5f;
    public float SecondShipScale = 0.5f;

    public Action Action_FinishCurrentMap;
    /// <summary>
    /// Invoked without a null check when the ship lands on a market point or a point with an event,
    /// so a handler must be assigned before any such landing.
    /// </summary>
    public Action Action_StartEvent;
    /// <summary>
    /// Receives true only while CurrentPoint is a Finish point; see DefineFinishButtonStatus.
    /// </summary>
    public Action<bool> Action_SetFinishButtonActivity;

    /// <summary>
    /// True from the start of ShipFlyingRoutine until its landing bookkeeping; Update ignores input
    /// while it is set, so only one flight runs at a time.
    /// </summary>
    private bool _shipIsFlying;

    /// <summary>
    /// Templates: hidden in Awake, then cloned and activated by CreateTextForPoints.
    /// </summary>
    [SerializeField] private GameObject m_StartTextPrefab;
    [SerializeField] private GameObject m_FinishTextPrefab;
    [SerializeField] private GameObject m_ShopPrefab;

    [SerializeField] private GameObject m_Ship;
    [SerializeField] private GameObject m_FirstShip;
    private SpriteRenderer _rendererFirst;
    [SerializeField] private GameObject m_SecondShip;
    private SpriteRenderer _rendererSecond;
    public StarPoint CurrentPoint;
    public StarPoint DestinationPoint;
    private AudioSource _audioSource;

    /// <summary>
    /// Lines and points reachable from CurrentPoint, filled by SetAvialabilityPointsAndLines and
    /// cleared by UnsetAvialabilityPointsAndLines.
    /// </summary>
    private List<StarWayLine> _avialableLines = new List<StarWayLine>();
    private List<StarPoint> _avialablePoints = new List<StarPoint>();

    public bool ShipIsFlying { get => _shipIsFlying; }
    public GameObject ShopPrefab { get => m_ShopPrefab; }

    void Awake() {
        Instance = this;
        m_FinishTextPrefab.SetActive(false);
        m_StartTextPrefab.SetActive(false);

        // Only the main marker's sprite is loaded here; the escort sprites come later from
        // ApplyShips, based on the save profile.
        m_Ship.GetComponent<SpriteRenderer>().sprite = DataLoader.LoadShipSprite(GameConstants.GeneralMapShipGraphics, new Vector2(3, 2));
        m_Ship.SetActive(false);
        _rendererFirst = m_FirstShip.GetComponent<SpriteRenderer>();
        _rendererSecond = m_SecondShip.GetComponent<SpriteRenderer>();

        // A dedicated source for the jump sound, played from Update at the player's current sound
        // volume.
        _audioSource = gameObject.AddComponent<AudioSource>();
        _audioSource.clip = Resources.Load("SoundEffect_JumpOnStarMap") as AudioClip;
        _audioSource.loop = false;
        _audioSource.playOnAwake = false;

        // Puts all three markers on the Upper sorting layer at order 10.
        if (m_Ship.GetComponent<SpriteRenderer>() != null) {
            m_Ship.GetComponent<SpriteRenderer>().sortingLayerName = "Upper";
            m_Ship.GetComponent<SpriteRenderer>().sortingOrder = 10;
        }
        if (m_FirstShip.GetComponent<SpriteRenderer>() != null) {
            m_FirstShip.GetComponent<SpriteRenderer>().sortingLayerName = "Upper";
            m_FirstShip.GetComponent<SpriteRenderer>().sortingOrder = 10;
        }
        if (m_SecondShip.GetComponent<SpriteRenderer>() != null) {
            m_SecondShip.GetComponent<SpriteRenderer>().sortingLayerName = "Upper";
            m_SecondShip.GetComponent<SpriteRenderer>().sortingOrder = 10;
        }
    }

    /// <summary>
    /// Called every frame from Update, so the sprite is reloaded only when it is missing or its
    /// name differs from the profile's graphics name; a reload also re-shows the object. A ship
    /// named TestShip is hidden after this check.
    /// </summary>
    private void ApplyShips(SpriteRenderer renderer, string shipName) {
        if (renderer != null) {
            if (renderer.sprite == null || renderer.sprite.name != shipName) {
                renderer.gameObject.SetActive(true);
                renderer.sprite = DataLoader.LoadShipSprite(shipName, new Vector2(3, 2));
            }
        }
        if (shipName == "TestShip") {
            renderer.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Sets the finish button from whatever CurrentPoint holds at startup and snaps the escorts
    /// into formation.
    /// </summary>
    void Start() {
        _shipIsFlying = false;
        DefineFinishButtonStatus();
        SetShipsClose();
    }

    /// <summary>
    /// Places the escorts at their offsets around the main marker without animation: shaking is
    /// stopped, the positions and the shake start markers are set, shaking resumes, and the
    /// inspector scales are applied.
    /// </summary>
    public void SetShipsClose() {

        _rendererFirst.GetComponent<ObjectShake>().Stop(true);
        _rendererSecond.GetComponent<ObjectShake>().Stop(true);

        _rendererFirst.gameObject.transform.position = new Vector3(m_Ship.transform.position.x + FirstShipXPos, m_Ship.transform.position.y + FirstShipYPos, m_Ship.transform.position.z);
        _rendererSecond.gameObject.transform.position = new Vector3(m_Ship.transform.position.x + SecondShipXPos, m_Ship.transform.position.y - SecondShipYPos, m_Ship.transform.position.z);
        _rendererFirst.GetComponent<ObjectShake>().startMarker = _rendererFirst.gameObject.transform.position;
        _rendererFirst.GetComponent<ObjectShake>().MakeJourney();
        _rendererSecond.GetComponent<ObjectShake>().startMarker = _rendererSecond.gameObject.transform.position;
        _rendererSecond.GetComponent<ObjectShake>().MakeJourney();
        _rendererFirst.GetComponent<ObjectShake>().Stop(false);
        _rendererSecond.GetComponent<ObjectShake>().Stop(false);

        _rendererFirst.transform.localScale = new Vector3(FirstShipScale, FirstShipScale, FirstShipScale);
        _rendererSecond.transform.localScale = new Vector3(SecondShipScale, SecondShipScale, SecondShipScale);
    }

    /// <summary>
    /// Escort visibility follows the saved hit points each frame: ShipsHP[0] and ShipsHP[1] pair
    /// with Ships[0] and Ships[1], and a ship at 0 HP or less is hidden.
    /// </summary>
    void Update() {
        if (Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[0] > 0) {
            ApplyShips(_rendererFirst, Profile.SaveGameData.PlayerShipsData.Ships[0].Graphics);
        } else {
            _rendererFirst.gameObject.SetActive(false);
        }
        if(Profile.SaveGameData.PlayerShipsData.ActiveShipsData.ShipsHP[1] > 0) {
            ApplyShips(_rendererSecond, Profile.SaveGameData.PlayerShipsData.Ships[1].Graphics);
        } else {
            _rendererSecond.gameObject.SetActive(false);
        }
        // A jump is considered only while InventoryManager.Instance is null, no flight is running
        // and the left button is held; holding is enough because the coroutine sets _shipIsFlying
        // before its first yield.
        if (InventoryManager.Instance == null &&
            !_shipIsFlying &&
            Input.GetMouseButton(0)) {

            StarPoint point = Raycaster.Instance.GetStarPointUnderMouse();
            if (point != null && point != CurrentPoint) {
                // A target qualifies if it is in the reachable list, or, when the jumpBeacon
                // preference is 1, if it is any Complete point regardless of lines. With no fuel
                // left the press does nothing.
                if (PointIsAvialable(point) || (PlayerPrefs.HasKey("jumpBeacon") && PlayerPrefs.GetInt("jumpBeacon") == 1 && point.Status==PointStatus.Complete)) {
                    if (Profile.SaveGameData.Fuel <= 0) {
                        return;
                    }
                    DestinationPoint = point;
                    _audioSource.volume = Profile.PlayerSettings.SoundVolume;
                    _audioSource.Play();
                    StartCoroutine(ShipFlyingRoutine());
                }
            }
        }
    }

    /// <summary>
    /// Animates the jump over about one second: distance starts at 0.01 and grows by each frame's
    /// deltaTime, clamped to 1, so at 60 fps the loop runs roughly 60 frames. Each frame the main
    /// marker is lerped from its start toward DestinationPoint, and the escorts toward their
    /// offsets from the marker's current position.
    /// </summary>
    IEnumerator ShipFlyingRoutine() {
        StarMapController.Action_OnMarket(false, string.Empty);
        _shipIsFlying = true;
        var distance = 0.01f;
        var startPosition = m_Ship.transform.position;
        var firstStartPosition = m_FirstShip.transform.position;
        var secondStartPosition = m_SecondShip.transform.position;

        float timerBeforeFist = 0.3f;
        float timeBeforeFirstDelay = 0;
        float timerBeforeSecond = 0.5f;
        float timeBeforeSecondDelay = 0;

        while(distance < 1.0f) {

            if (timeBeforeFirstDelay >= timerBeforeFist) {
                timeBeforeFirstDelay += Time.deltaTime;
            } else {
                var newPositionForFirst = Vector3.Lerp(firstStartPosition, new Vector3(m_Ship.transform.position.x + FirstShipXPos, m_Ship.transform.position.y + FirstShipYPos, m_Ship.transform.position.z), distance);
                m_FirstShip.transform.position = new Vector3(newPositionForFirst.x, newPositionForFirst.y, shipLayout);
            }
            if (timeBeforeSecondDelay >= timerBeforeSecond) {
                timeBeforeSecondDelay += Time.deltaTime;
            } else {
                var newPositionForSecond = Vector3.Lerp(secondStartPosition, new Vector3(m_Ship.transform.position.x + SecondShipXPos, m_Ship.transform.position.y - SecondShipYPos, m_Ship.transform.position.z), distance);
                m_SecondShip.transform.position = new Vector3(newPositionForSecond.x, newPositionForSecond.y, shipLayout);
            }
            _rendererFirst.GetComponent<ObjectShake>().startMarker = m_FirstShip.gameObject.transform.position;
            _rendererFirst.GetComponent<ObjectShake>().MakeJourney();
            _rendererSecond.GetComponent<ObjectShake>().startMarker = m_SecondShip.gameObject.transform.position;
            _rendererSecond.GetComponent<ObjectShake>().MakeJourney();
            var newPosition = Vector3.Lerp(startPosition, DestinationPoint.transform.position, distance);
            m_Ship.transform.position = new Vector3(newPosition.x, newPosition.y, shipLayout);
            distance += Time.deltaTime;
            distance = Mathf.Clamp01(distance);
            yield return null;
        }

        // Order matters: the old neighbourhood is cleared while CurrentPoint still refers to the
        // old point, and only then does the destination become current.
        UnsetAvialabilityPointsAndLines();
        CurrentPoint = DestinationPoint;
        DestinationPoint = null;
        _shipIsFlying = false;

        // Each completed jump costs one fuel, beacon jumps to Complete points included.
        StarMapController.OnChangeFuel.Invoke(-1);

        StarMapPlay.Instance.SaveCurrentMap();

        // Landing on a Complete point fires nothing, so a revisit cannot replay its event; a
        // non-market point with an empty Event also fires nothing and keeps its status.
        if (CurrentPoint.Status != PointStatus.Complete) {
            // A market point fires its event and stays Market; any other point with an Event
            // string fires it and is marked Complete.
            if (CurrentPoint.Status == PointStatus.Market) {
                Action_StartEvent();
            }
            else if (!string.IsNullOrEmpty(CurrentPoint.Event)) {
                CurrentPoint.Status = PointStatus.Complete;
                Action_StartEvent();
            }
        }
        // The reachable set is rebuilt after the event hook has run, and the profile is saved
        // last.
        SetAvialabilityPointsAndLines();
        DefineFinishButtonStatus();
        Profile.SaveGame();
        yield return null;
    }

    /// <summary>
    /// Does nothing when no handler is subscribed; a null CurrentPoint, as after ClearMapStatus,
    /// reports false.
    /// </summary>
    public void DefineFinishButtonStatus() {
        if (Action_SetFinishButtonActivity != null) {
            if (CurrentPoint != null && CurrentPoint.TypeStatus == PointType.Finish) {
                Action_SetFinishButtonActivity(true);
            } else {
                Action_SetFinishButtonActivity(false);
            }
        }
    }
    
    float GetSqrDistance(Vector3 a, Vector3 b) {
        float dif_x = a.x - b.x;
        float dif_y = a.y - b.y;
        float dif = dif_x - dif_y;
        return dif >= 0 ? dif : -dif;
    }

    /// <summary>
    /// Matches by Id rather than by reference, using a linear scan of the cached list.
    /// </summary>
    bool PointIsAvialable(StarPoint point) {
        for (int i = 0; i < _avialablePoints.Count; i++) {
            if (_avialablePoints[i].Id == point.Id) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds both ends of every line, so an endpoint shared by several lines appears once per line.
    /// </summary>
    List<StarPoint> GetPointsInLines(List<StarWayLine> lines) {
        var points = new List<StarPoint>();
        for (int i = 0; i < lines.Count; i++) {
            points.Add(lines[i].Point1);
            points.Add(lines[i].Point2);
        }
        return points;
    }

    /// <summary>
    /// Demotes the previous neighbourhood: the current point loses its current flag, its lines drop
    /// back to Discovered, and their points lose availability.
    /// </summary>
    void UnsetAvialabilityPointsAndLines() {
        CurrentPoint.SetAsCurrentPoint(false);
        for (int i = 0; i < _avialableLines.Count; i++) {
            _avialableLines[i].SetStatus(LineStatus.Discovered, null);
        }
        for (int i = 0; i < _avialablePoints.Count; i++) {
            _avialablePoints[i].SetAvialability(false);
        }
    }

    /// <summary>
    /// Rebuilds the neighbourhood of CurrentPoint: its lines become Available and every endpoint is
    /// marked available. CurrentPoint can be among those endpoints, so at the end it is reset to
    /// unavailable and flagged as current.
    /// </summary>
    void SetAvialabilityPointsAndLines() {
        _avialableLines = StarWayLine.GetLinesWithPoint(CurrentPoint);
        for (int i = 0; i < _avialableLines.Count; i++) {
            _avialableLines[i].SetStatus(LineStatus.Available, CurrentPoint);
        }
        _avialablePoints = GetPointsInLines(_avialableLines);
        for (int i = 0; i < _avialablePoints.Count; i++) {
            if (!string.IsNullOrEmpty(_avialablePoints[i].Event)) {
                string evt = _avialablePoints[i].Event;
                // A market is an event whose first space-separated word is StartMarket followed by
                // at least one more word; such a point gets a shop object parented to it, stored
                // as its extra tooltip, and Market status.
                string[] parts = evt.Split(' ');
                if (parts != null && parts.Length > 1) {
                    if (parts[0] == "StartMarket") {
                        GameObject market = Instantiate(ShopPrefab, _avialablePoints[i].transform.position, Quaternion.identity);
                        market.transform.parent = _avialablePoints[i].transform;
                        _avialablePoints[i].AdditionalTooltip = market;
                        _avialablePoints[i].Status = PointStatus.Market;
                    }
                }
            }
            _avialablePoints[i].SetAvialability(true);
        }
        CurrentPoint.SetAvialability(false);
        CurrentPoint.SetAsCurrentPoint(true);
    }

    /// <summary>
    /// Only assigns the point; highlights are not refreshed until PrepareUsedMap or a flight runs.
    /// </summary>
    public void SetAsCurrentPoint(StarPoint currentPoint) {
        CurrentPoint = currentPoint;
    }

    /// <summary>
    /// Destroys every line and point of the current map; CurrentPoint is nulled before the refresh,
    /// so the finish button is reported inactive.
    /// </summary>
    public void ClearMapStatus() {
        StarWayLine.DestroyAllLines();
        StarPoint.DestroyAllPoints();
        HideShip();
        CurrentPoint = null;
        DefineFinishButtonStatus();
    }

    public void HideShip() {
        if(m_Ship != null) {
            m_Ship.SetActive(false);
        }
    }

    /// <summary>
    /// DefinePointsColor runs before PrepareUsedMap so that the market check in
    /// SetAvialabilityPointsAndLines sees the newly assigned events.
    /// </summary>
    public void PrepareNewMap() {
        StarMapGenerator.DefinePointsColor();
        CurrentPoint = StarPoint.GetPointWithStatus(PointType.Start);
        PrepareUsedMap();
        if(CurrentPoint.TypeStatus == PointType.Start) {
            SaveController.Instance.SaveGame(SaveType.w3);
        }
    }

    /// <summary>
    /// Places the marker on CurrentPoint, which must already be set, then builds its neighbourhood
    /// and the start and finish labels.
    /// </summary>
    public void PrepareUsedMap() {
        Vector3 currentPosition = new Vector3(CurrentPoint.transform.position.x, CurrentPoint.transform.position.y, shipLayout);
        m_Ship.SetActive(true);
        m_Ship.transform.position = currentPosition;
        SetAvialabilityPointsAndLines();
        CreateTextForPoints();
    }

    /// <summary>
    /// Clones each label template 0.45 units above its point and parents it to that point, so
    /// destroying the points also removes the labels. A Start and a Finish point must both exist.
    /// </summary>
    public void CreateTextForPoints() {
        var startPoint = StarPoint.GetPointWithStatus(PointType.Start);
        var startPosition = new Vector3(startPoint.transform.position.x, startPoint.transform.position.y + 0.45f, textLayout);
        GameObject text = Instantiate(m_StartTextPrefab, startPosition, Quaternion.identity, startPoint.transform);
        text.SetActive(true);
        var finishPoint = StarPoint.GetPointWithStatus(PointType.Finish);
        var finishPosition = new Vector3(finishPoint.transform.position.x, finishPoint.transform.position.y + 0.45f, textLayout);
        text = Instantiate(m_FinishTextPrefab, finishPosition, Quaternion.identity, finishPoint.transform);
        text.SetActive(true);
    }
}
