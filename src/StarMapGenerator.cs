/*
 * Assigns a status and an event string to the star points of a sector map, using per-sector counts
 * and event pools read from the GalaxyMapSectorEvents JSON resource. DefinePointsColor shuffles
 * the points and gives the Finish point a final event. It then fills the good and battle quotas
 * and turns every leftover point neutral; in each category, market events are placed first and
 * count against the quota. Events are drawn from the category's required list before its random
 * list, and drawn entries are removed from those lists. The chosen sector index is kept in
 * SectorNumber and in the save profile.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class StarMapGenerator {

    public static int SectorNumber;

    public static void DefinePointsColor() {
        TextAsset asset = Resources.Load<TextAsset>("GeneralMap/GalaxyMapSectorEvents");
        GeneralMapEventsData data = JsonBuilder.LoadData<GeneralMapEventsData>(new GeneralMapEventsData(), asset);
        int sectorNM = 0;
        if (GalaxyMapController.Instance.SelectedPoint) //if selected point is not null then we just use it
        {
            // Sector ids start at 1 while the Sectors array is indexed from 0, so a selected point
            // with Id 3 reads Sectors[2]; with no selection, sector 0 is used.
            sectorNM = GalaxyMapController.Instance.SelectedPoint.Id - 1;
        }
        var allPoints = StarPoint.GetAllPoints();
        var listPoints = GetRandomizeList(allPoints);
        for (int i = 0; i < listPoints.Count; i++) {
            if (listPoints[i].TypeStatus == PointType.Start) {
                listPoints.RemoveAt(i);
            }
        }

        int good_points_count = data.Sectors[sectorNM].GoodPointsCount;
        int battle_points_count = data.Sectors[sectorNM].BattlePointsCount;

        List<string> required = new List<string>();
        List<string> random = new List<string>();

        // If the sector lists no final events, the Finish point stays in the list and is given a
        // status by the quotas below like any other point.
        for (int i = 0; i < listPoints.Count; i++) {
            if (listPoints[i].TypeStatus == PointType.Finish) {
                int amount = data.Sectors[sectorNM].FinalPointEvents.Count;
                if (amount > 0) {
                    listPoints[i].SetStatus(PointStatus.Battle, true);
                    listPoints[i].Event = data.Sectors[sectorNM].FinalPointEvents[UnityEngine.Random.Range(0, amount)];
                    listPoints.RemoveAt(i);
                }
                break;
            }
        }

        getEvents(PointStatus.GoodEvent, data, sectorNM, out required, out random);
        // Markets count toward the quota: with GoodPointsCount 5 and one StartMarket entry in the
        // good pools, one market and four plain good points are assigned.
        int added_markets = BuildMarketEvents(required, random, listPoints, PointStatus.GoodEvent);
        good_points_count -= added_markets;

        // Each assigned point is taken from the front of the shuffled list and removed from it.
        for (int i = 0; i < good_points_count; i++) {
            listPoints[0].SetStatus(PointStatus.GoodEvent, false);
            listPoints[0].Event = GetEvent(required, random);
            listPoints.RemoveAt(0);
        }

        getEvents(PointStatus.Battle, data, sectorNM, out required, out random);
        added_markets = BuildMarketEvents(required, random, listPoints, PointStatus.Battle);
        battle_points_count -= added_markets;

        for (int i = 0; i < battle_points_count; i++) {
            listPoints[0].SetStatus(PointStatus.Battle, false);
            listPoints[0].Event = GetEvent(required, random);
            listPoints.RemoveAt(0);
        }

        getEvents(PointStatus.NeutralEvent, data, sectorNM, out required, out random);
        BuildMarketEvents(required, random, listPoints, PointStatus.NeutralEvent);

        // Whatever remains after the good and battle quotas becomes neutral.
        for (int i = 0; i < listPoints.Count; i++) {
            listPoints[i].SetStatus(PointStatus.NeutralEvent, false);
            listPoints[i].Event = GetEvent(required, random);
        }

        // The Start point is marked Complete, so landing there fires no event.
        var startPoint = StarPoint.GetPointWithStatus(PointType.Start);
        startPoint.SetStatus(PointStatus.Complete, false);

        SectorNumber = sectorNM;
        Profile.SaveGameData.CurrentSector = SectorNumber;
    }

    /// <summary>
    /// A loaded save's sector wins over the argument; without one, the argument (default -1) is
    /// stored.
    /// </summary>
    public static void SetSectorNumber(int i = -1) {
        if (SaveController._lastSaveLoaded != null) {
            SectorNumber = SaveController._lastSaveLoaded.SectorNumber;
            Profile.SaveGameData.CurrentSector = SaveController._lastSaveLoaded.SectorNumber;
        } else {
            SectorNumber = i;
            Profile.SaveGameData.CurrentSector = i;
        }
    }

    /// <summary>
    /// The out lists are the lists held inside data, so later removals change that object; any
    /// other status yields null lists.
    /// </summary>
    static void getEvents(PointStatus status, GeneralMapEventsData data, int sectorNM, out List<string> required, out List<string> random) {
        switch (status) {
            case PointStatus.Battle:
                required = data.Sectors[sectorNM].RequiredBattleEvents;
                random = data.Sectors[sectorNM].RandomBattleEvents;
                break;
            case PointStatus.GoodEvent:
                required = data.Sectors[sectorNM].RequiredGoodEvents;
                random = data.Sectors[sectorNM].RandomGoodEvents;
                break;
            case PointStatus.NeutralEvent:
                required = data.Sectors[sectorNM].RequiredNeutralEvents;
                random = data.Sectors[sectorNM].RandomNeutralEvents;
                break;
            default:
                required = null;
                random = null;
                break;
        }
    }
    /// <summary>
    /// Repeatedly pulls a market event and places it on a random non-Finish point, removing that
    /// point from the pool; a roll that lands on the Finish point simply rolls again. Returns how
    /// many markets were placed.
    /// </summary>
    static int BuildMarketEvents(List<string> required, List<string> random, List<StarPoint> points, PointStatus status) {
        int added_markets = 0;

        string evt = GetMarketEvent(required, random);
        while (!string.IsNullOrEmpty(evt)) {
            int index = UnityEngine.Random.Range(0, points.Count);
            if (points[index].TypeStatus != PointType.Finish) {
                points[index].SetStatus(status, false);
                points[index].Event = evt;
                points.RemoveAt(index);
                evt = GetMarketEvent(required, random);
                added_markets++;
            }
        }
        return added_markets;
    }



    /// <summary>
    /// Looks for an entry whose first space-separated word is StartMarket, searching the required
    /// list first, and removes it so each is placed once. Returns an empty string when none is
    /// left, which ends the loop in BuildMarketEvents.
    /// </summary>
    static string GetMarketEvent(List<string> required, List<string> random) {
        string evt = string.Empty;
        for (int i = 0; i < required.Count; i++) {
            string[] parts = required[i].Split(' ');
            if (parts[0] == "StartMarket") {
                evt = required[i];
                required.RemoveAt(i);
                return evt;
            }
        }
        for (int i = 0; i < random.Count; i++) {
            string[] parts = random[i].Split(' ');
            if (parts[0] == "StartMarket") {
                evt = random[i];
                random.RemoveAt(i);
                return evt;
            }
        }
        return evt;
    }

    /// <summary>
    /// Required events are drawn at random and used once each. After that, random events are drawn
    /// and removed only while more than one remains, so the last one repeats: with random ["a"],
    /// every later call returns "a".
    /// </summary>
    static string GetEvent(List<string> required, List<string> random) {
        string evt = string.Empty;

        int index = UnityEngine.Random.Range(0, required.Count);
        if (required.Count > 0) {
            evt = required[index];
            required.RemoveAt(index);
            return evt;
        }
        index = UnityEngine.Random.Range(0, random.Count);
        evt = random[index];
        if (random.Count > 1) {
            random.RemoveAt(index);
        }

        return evt;
    }

    /// <summary>
    /// Works on a copy, so the caller's list keeps its order. Each position, from the end down, is
    /// swapped with one chosen from the positions before it, using a generator seeded from the
    /// current clock ticks.
    /// </summary>
    static List<StarPoint> GetRandomizeList(List<StarPoint> points) {
        var rand = new System.Random((int)DateTime.Now.Ticks);
        var listPoints = new List<StarPoint>(points);
        int num = listPoints.Count;
        for (int i = num - 1; i > 0; i--) {
            int randIndex = rand.Next(i);
            var temp = listPoints[i];
            listPoints[i] = listPoints[randIndex];
            listPoints[randIndex] = temp;
        }
        return listPoints;
    }

}
