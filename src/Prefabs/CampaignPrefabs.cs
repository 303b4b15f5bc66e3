/*
 * Registers five builders with Resources under GeneralMap/ and GraphicsFX/ paths. Each builder is
 * handed a root GameObject, fills it with components and children, and wires private serialized
 * fields through Set by field name. The galaxy map lays out GalaxyPointsCount points in a row,
 * with a way between each neighbouring pair, the controller's labels and one story per point. The
 * sector map gives StarMapLoader inactive point and line templates plus separate containers. It
 * gives ShipTravelController its ship, two escorts, start and finish labels and the MarketText
 * prefab, which it loads by the path this class registers. The order canvas's accept button starts
 * the first sector quest and then hides the canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static CampaignBuild;

/// <summary>
/// The campaign's prefabs: the galaxy map and the sector (star) map that MainMapController
/// instantiates, the new-game order canvas, the market label of star points and the line sprite
/// the star map ways are drawn with.
/// </summary>
public static class CampaignPrefabs
{
    /// <summary>One galaxy point per sector of GalaxyMapSectorEvents.</summary>
    public const int GalaxyPointsCount = 3;

    public static void Register()
    {
        Resources.RegisterPrefab("GeneralMap/GalaxyMap", BuildGalaxyMap);
        Resources.RegisterPrefab("GeneralMap/SectorMap", BuildSectorMap);
        Resources.RegisterPrefab("GeneralMap/OrderCanvas", BuildOrderCanvas);
        Resources.RegisterPrefab("GeneralMap/MarketText", BuildMarketText);
        // The line prefab is only a SimpleLine whose m_SpriteRenderer receives what Sprite returns
        // for the root with the SimpleLine sprite name.
        Resources.RegisterPrefab("GraphicsFX/SimpleLine", go =>
        {
            var line = go.AddComponent<SimpleLine>();
            Set(line, "m_SpriteRenderer", Sprite(go, "SimpleLine"));
        });
    }

    static void BuildGalaxyMap(GameObject root)
    {
        // The controller reference is kept so its four label fields can be wired once the labels
        // exist further down; the loader and point sprite components are added without any fields
        // set.
        var controller = root.AddComponent<GalaxyMapController>();
        root.AddComponent<GalaxyMapLoader>();
        root.AddComponent<GalaxyPointSprite>();

        // The z values order the layers along the view axis: background at 5, ways at -0.5 and
        // points at -1, so the ways lie between the background and the points.
        var background = World("GalaxyBackground", root.transform, new Vector3(0f, 0f, 5f));
        Sprite(background, null);
        background.AddComponent<GalaxyMapBackground>();

        var points = World("GalaxyPoints", root.transform, Vector3.zero);
        // Points are numbered from 1 and spaced 5 units apart on x: id 1 at -5, id 2 at 0, id 3 at
        // 5, so the row is centred on the root.
        for (int id = 1; id <= GalaxyPointsCount; id++)
        {
            var go = World("GalaxyPoint" + id, points.transform, new Vector3(-5f + 5f * (id - 1), 0f, -1f));
            go.tag = "GalaxyPoint";
            Sprite(go, null);
            go.AddComponent<AudioSource>();
            go.AddComponent<CircleCollider2D>().radius = 0.6f;
            Sprite(World("SpriteLeft", go.transform, Vector3.zero), "GalaxyMap_SpriteLeft");
            Sprite(World("SpriteRight", go.transform, Vector3.zero), "GalaxyMap_SpriteRight");
            // The Selection child is not given a named sprite here; the point receives it as
            // m_Selection below, together with the sprite name GalaxyMap_selectedSector.
            var selection = World("Selection", go.transform, Vector3.zero);
            Sprite(selection, null);
            var point = go.AddComponent<GalaxyPoint>();
            // Id matches the loop index, which the ways below refer to through FromPointId and
            // ToPointId; every point starts Undiscovered.
            point.Id = id;
            point.Status = GalaxyPointStatus.Undiscovered;
            point.leftSpeed = 20f;
            point.rightSpeed = 30f;
            // Each point loads the same two clip paths for itself.
            point._pressSound = Resources.Load<AudioClip>("SoundEffect_GalaxyPointPress");
            point._hightLightSound = Resources.Load<AudioClip>("SoundEffect_GalaxyPointHighlight");
            Set(point, "m_Selection", selection);
            Set(point, "m_SelectedSpriteName", "GalaxyMap_selectedSector");
        }

        var ways = World("GalaxyWays", root.transform, Vector3.zero);
        // The bound is strict, giving GalaxyPointsCount - 1 ways that link consecutive ids: with 3
        // points, ways 1-2 and 2-3.
        for (int id = 1; id < GalaxyPointsCount; id++)
        {
            // Each way sits midway between its two points: way 1-2 at x -2.5 (between -5 and 0)
            // and way 2-3 at x 2.5 (between 0 and 5).
            var go = World("Way" + id + "-" + (id + 1), ways.transform, new Vector3(-2.5f + 5f * (id - 1), 0f, -0.5f));
            Sprite(go, null);
            var way = go.AddComponent<GalaxyWay>();
            way.FromPointId = id;
            way.ToPointId = id + 1;
            Set(way, "m_SpriteName", "GalaxyMap_way");
        }

        // The controller stores each label's GameObject rather than its text component; the green
        // and yellow labels carry the same text but are separate objects.
        Set(controller, "m_FleetText", Label("FleetText", root.transform, "FLEET").gameObject);
        Set(controller, "m_AvailableGreenText", Label("AvailableGreenText", root.transform, "AVAILABLE FOR JUMP").gameObject);
        Set(controller, "m_AvailableYellowText", Label("AvailableYellowText", root.transform, "AVAILABLE FOR JUMP").gameObject);
        // Set matches the field by the given name, so m_DungerousSectorText keeps that spelling
        // even though the child object is named DangerousSectorText.
        Set(controller, "m_DungerousSectorText", Label("DangerousSectorText", root.transform, "DANGEROUS SECTOR").gameObject);

        // One story per galaxy point, shown when that point is pressed.
        var storyCanvas = Ui("StoryCanvas", root.transform);
        storyCanvas.AddComponent<Canvas>();
        // Stories are added in point order, so list index id - 1 holds the story for point id.
        var stories = new List<GameObject>();
        for (int id = 1; id <= GalaxyPointsCount; id++)
        {
            var story = Ui("Story" + id, storyCanvas.transform);
            Label("StoryText", story.transform, "Sector " + id + ": the fleet's way lies through this sector.");
            stories.Add(story);
        }
        // StoryMapController is added only after the list is full, and receives it as _stories.
        Set(root.AddComponent<StoryMapController>(), "_stories", stories);
    }

    static void BuildSectorMap(GameObject root)
    {
        // The background sits under its own child, which RewardsController keeps active.
        var backgroundHolder = World("Background", root.transform, Vector3.zero);
        var background = World("SectorMapBackground", backgroundHolder.transform, new Vector3(0f, 0f, 5f));
        Sprite(background, null);
        background.AddComponent<SectorMapBackground>();

        // Loader with its templates and containers.
        var loaderGo = World("StarMapLoader", root.transform, Vector3.zero);
        var loader = loaderGo.AddComponent<StarMapLoader>();
        // The templates are parented under the loader object while the containers for the created
        // points and lines are separate children of the root; both builders return their template
        // inactive.
        Set(loader, "m_PointPrefab", BuildStarPoint(loaderGo.transform));
        Set(loader, "m_PointContainer", World("Points", root.transform, Vector3.zero));
        Set(loader, "m_LinePrefab", BuildStarWayLine(loaderGo.transform));
        Set(loader, "m_LineContainer", World("Lines", root.transform, Vector3.zero));

        // The fleet: the mothership and two escorts that drift around it.
        var travelGo = World("ShipTravelController", root.transform, Vector3.zero);
        var travel = travelGo.AddComponent<ShipTravelController>();
        // Both escorts get the same offsets, x -0.5 and y 0.4, set before the ship objects exist.
        travel.FirstShipXPos = -0.5f;
        travel.SecondShipXPos = -0.5f;
        travel.FirstShipYPos = 0.4f;
        travel.SecondShipYPos = 0.4f;
        var ship = World("Ship", travelGo.transform, Vector3.zero);
        Sprite(ship, null);
        var escort1 = World("Escort1", travelGo.transform, Vector3.zero);
        Sprite(escort1, null);
        // Only the escorts get ObjectShake; the mothership has none.
        escort1.AddComponent<ObjectShake>();
        var escort2 = World("Escort2", travelGo.transform, Vector3.zero);
        Sprite(escort2, null);
        escort2.AddComponent<ObjectShake>();
        Set(travel, "m_Ship", ship);
        Set(travel, "m_FirstShip", escort1);
        Set(travel, "m_SecondShip", escort2);
        Set(travel, "m_StartTextPrefab", Label("StartText", travelGo.transform, "START").gameObject);
        Set(travel, "m_FinishTextPrefab", Label("FinishText", travelGo.transform, "FINISH").gameObject);
        // The shop prefab is the MarketText path registered in Register, which BuildMarketText
        // makes into a Canvas with a MARKET label.
        Set(travel, "m_ShopPrefab", Resources.Load<GameObject>("GeneralMap/MarketText"));

        World("StarMapPlay", root.transform, Vector3.zero).AddComponent<StarMapPlay>();
    }

    /// <summary>The inactive star point template the loader clones for each point of a map.</summary>
    static GameObject BuildStarPoint(Transform parent)
    {
        var go = World("StarPoint", parent, Vector3.zero);
        go.tag = "StarPoint";
        Sprite(go, null);
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        var point = go.AddComponent<StarPoint>();
        // Sprite names go in as strings, while the jump beacon sprite is loaded here as a Sprite
        // asset.
        Set(point, "m_spriteName", "StarMap_Point");
        Set(point, "m_jumpBeaconSprite", Resources.Load<Sprite>("StarMap_JumpBeacon"));
        Set(point, "m_selection", World("Selection", go.transform, Vector3.zero));
        Set(point, "m_currentSelection", World("CurrentSelection", go.transform, Vector3.zero));
        Set(point, "m_backlight", World("Backlight", go.transform, Vector3.zero));
        // The Container child carries its own Canvas; the tooltip and the market tooltip both live
        // under it, and the tooltip text starts empty.
        var container = Ui("Container", go.transform);
        container.AddComponent<Canvas>();
        var tooltip = Ui("Tooltip", container.transform);
        Set(point, "m_container", container);
        Set(point, "m_TooltipText", Label("TooltipText", tooltip.transform, ""));
        Set(point, "m_MarketTooltip", Label("MarketTooltip", container.transform, "Market").gameObject);
        Set(point, "m_FinalPoint", World("FinalPoint", go.transform, Vector3.zero));
        Set(point, "m_BossIcon", World("BossIcon", go.transform, Vector3.zero));
        var additional = World("AdditionalSprite", go.transform, Vector3.zero);
        Sprite(additional, null);
        Set(point, "_additionalSprite", additional);
        // Deactivation comes after every field is wired; an instantiated copy of an inactive
        // object is also inactive until activated.
        go.SetActive(false);
        return go;
    }

    static GameObject BuildStarWayLine(Transform parent)
    {
        var go = World("StarWayLine", parent, Vector3.zero);
        var line = go.AddComponent<StarWayLine>();
        // The line keeps two LineRenderers, one for available and one for known ways, each on its
        // own child.
        Set(line, "m_avialableLineRenderer", World("AvailableLine", go.transform, Vector3.zero).AddComponent<LineRenderer>());
        Set(line, "m_knownLineRenderer", World("KnownLine", go.transform, Vector3.zero).AddComponent<LineRenderer>());
        go.SetActive(false);
        return go;
    }

    static void BuildOrderCanvas(GameObject root)
    {
        root.AddComponent<Canvas>();
        var order = root.AddComponent<Quest_StarGameOrder>();
        Label("OrderText", root.transform, "ORDER: lead the fleet through the sectors to the finish point.");
        // The scene file's two persistent calls: StartQuest("Quest_Sector1_Start"), then the canvas hides.
        var accept = Btn("AcceptOrder", root.transform, "ACCEPT");
        // EditorArgumentCall.Call looks for a public one-parameter method named StartQuest on the
        // order; a string parameter takes StringArgument, so it is called with
        // Quest_Sector1_Start.
        var startQuest = accept.gameObject.AddComponent<EditorArgumentCall>();
        startQuest.Target = order;
        startQuest.Method = "StartQuest";
        startQuest.StringArgument = "Quest_Sector1_Start";
        accept.onClick.AddListener(startQuest.Call);
        // BoolArgument is never set and stays false, so Call ends in root.SetActive(false); this
        // listener is added second, after the StartQuest call.
        var hide = accept.gameObject.AddComponent<EditorArgumentCall>();
        hide.Target = root;
        hide.Method = "SetActive";
        accept.onClick.AddListener(hide.Call);
    }

    static void BuildMarketText(GameObject root)
    {
        // MarketText is only a Canvas with one label; ShipTravelController receives it as
        // m_ShopPrefab.
        root.AddComponent<Canvas>();
        Label("Text", root.transform, "MARKET");
    }
}
