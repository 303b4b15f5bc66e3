/*
 * Serializable shapes for saving the sector (star) map and the galaxy-map position: points, lines
 * between points and lists of available map names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SyroLio.Common.JsonModels
{
    [System.Serializable]
    public class StarMapJson
    {
        public int CurrentPointId;
        public StarPointJson[] Points;
        public WayLineJson[] Lines;

        public List<string> AvialableMaps;
    }

    [System.Serializable]
    public class GalaxyMapJson
    {
        public bool ShipOnGalaxyMap;
        /// <summary>
        /// GalaxyMapLoader stores the current galaxy point id here, and LoadMap reads it back.
        /// </summary>
        public int GalaxyMapPositionId;

        public List<string> AvialableMapsNames;
    }

    [System.Serializable]
    public class StarPointJson
    {
        public int Id;
        public string Event;

        public Vector3 Position;

        public PointStatus Status;
        public bool IsHidden;

        public PointType TypeStatus;
    }

    [System.Serializable]
    public class WayLineJson
    {
        public LineStatus Status;
        /// <summary>
        /// A line refers to its two end points by id, not by reference, so the ids must match
        /// StarPointJson.Id values in the same save.
        /// </summary>
        public int FisrtPointId;
        public int SecondPointId;
    }
}
