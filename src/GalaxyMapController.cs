/*
 * Tracks the fleet's position and the chosen jump target on the galaxy map. Holding the left mouse
 * button over a green- or yellow-available point other than the current one selects it, reports
 * through MakeJumpIsPosible that a jump is possible and draws the ways between the two points.
 * SetAsCurrentPoint or MoveToPoint makes a point current: they mark it as the fleet, move the
 * marker texts, mark the next point green and update the points behind; MoveToPoint also saves the
 * map.
 */
using System;
using UnityEngine;

public class GalaxyMapController : MonoBehaviour
{
    public static GalaxyMapController Instance;

    public GalaxyPoint CurrentPoint;
    public GalaxyPoint SelectedPoint;

    /// <summary>
    /// This is invoked without a null check, so a subscriber must be attached before any point can
    /// be selected.
    /// </summary>
    public Action<bool> MakeJumpIsPosible;

    [SerializeField] private GameObject m_FleetText;
    [SerializeField] private GameObject m_AvailableGreenText;
    [SerializeField] private GameObject m_AvailableYellowText;
    [SerializeField] private GameObject m_DungerousSectorText;

    private void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // GetMouseButton stays true while the button is held, so the selection is redone on each
        // frame of the hold.
        if (Input.GetMouseButton(0))
        {
            SetCurrentPoint();
        }
    }

    private void SetCurrentPoint()
    {
        GalaxyPoint point = Raycaster.Instance.GetGalaxyPointUnderMouse();

        // CurrentPoint must already be set, since its Id is read whenever a point is under the
        // cursor.
        if (point != null && point.Id != CurrentPoint.Id)
        {
            if (point.Status == GalaxyPointStatus.GreenAvailable || point.Status == GalaxyPointStatus.YellowAvailable)
            {
                SelectedPoint = point;

                MakeJumpIsPosible(true);

                GalaxyWay.HideAllWays();
                GalaxyWay.ShowWaysForPoints(CurrentPoint, SelectedPoint);
            }
        }
    }

    public void SetAsCurrentPoint(int PointId)
    {
        CurrentPoint = GalaxyPoint.GetPoint(PointId);
        CurrentPoint.SetStatus(GalaxyPointStatus.Fleet);

        SelectedPoint = null;
        SetPointsAvialability();
        GalaxyWay.HideAllWays();
    }

    private void SetPointsAvialability()
    {
        // Current ship position
        m_FleetText.transform.parent = CurrentPoint.transform;
        // The marker is parented to the point, so the local offset places it next to that point.
        m_FleetText.transform.localPosition = new Vector3(-0.93f, 0.72f, 0);
        m_FleetText.SetActive(true);

        // Avialable position
        var nextPoint = GalaxyPoint.GetNextPoint(CurrentPoint);

        if (nextPoint != null)
        {
            nextPoint.SetStatus(GalaxyPointStatus.GreenAvailable);
            m_AvailableGreenText.transform.parent = nextPoint.transform;
            m_AvailableGreenText.transform.localPosition = new Vector3(0.62f, 0.86f, 0);
            m_AvailableGreenText.SetActive(true);
        }
        else { m_AvailableGreenText.SetActive(false); }

        // Only the green marker is placed; the yellow and dangerous-sector markers are hidden on
        // every position change.
        m_AvailableYellowText.SetActive(false);
        m_DungerousSectorText.SetActive(false);

        GalaxyPoint.SetPointsUnavailableBehind(CurrentPoint);
    }

    public void MoveToPoint()
    {
        if (SelectedPoint != null)
        {
            // The selected point becomes current and the selection is cleared, so a second
            // MoveToPoint call does nothing.
            CurrentPoint = SelectedPoint;
            CurrentPoint.SetStatus(GalaxyPointStatus.Fleet);

            SelectedPoint = null;

            SetPointsAvialability();
            GalaxyMapLoader.Instance.SaveMap();
            GalaxyWay.HideAllWays();
        }
    }

    public void Init()
    {
        Instance = this;
    }

    public void InitializeMapPoints()
    {
        // A new game starts at point id 1 and saves that position at once.
        SetAsCurrentPoint(1);
        GalaxyMapLoader.Instance.SaveMap();
    }

    public void ClearSelectedPointAndWays()
    {
        SelectedPoint = null;
        GalaxyWay.HideAllWays();
    }
}
