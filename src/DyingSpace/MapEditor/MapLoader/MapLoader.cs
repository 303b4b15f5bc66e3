/*
 * Edit-mode holder for the active star map. It loads a JSON map into scene sector objects with
 * name labels, keeps the point, line and label lists, and turns them back into JSON. LoadMap first
 * wipes every sector and label in the scene. It then instantiates one sector per stored point,
 * picks its sprite from the point status and adds a label on the first Canvas found. SaveMap and
 * SaveMapAs rebuild the JSON from the sectors' current fields and positions, so edits made in the
 * scene are what get saved; SaveMap writes a file, while SaveMapAs only returns the text.
 */
using System.Collections.Generic;
using SyroLio.Common.JsonModels;
using UnityEngine;
using MapEditor.UI;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.IO;

namespace DyingSpace.MapEditor.MapLoader
{
    // Скрипт содержит информацию об активной карте 
    [ExecuteInEditMode]
    public class MapLoader : MonoBehaviour
    {
        // Список всех линий
        [SerializeField] private List<WayLineJson> _lines = new List<WayLineJson>();

        /// <summary>
        /// JSON source read by LoadMap; SaveMap does not use it and writes to the path built from
        /// mapFolder and _loadingMapName.
        /// </summary>
        [SerializeField] private TextAsset _file;

        [SerializeField] private EditorStarSector _sectorPrefab;

        /// <summary>
        /// Sprites chosen by point status in LoadMap; _default covers any status without its own
        /// case.
        /// </summary>
        [SerializeField] [HideInInspector] private Sprite _complete;

        [SerializeField] [HideInInspector] private Sprite _neutralEvent;

        [SerializeField] [HideInInspector] private Sprite _battle;

        [SerializeField] [HideInInspector] private Sprite _goodEvent;

        [SerializeField] [HideInInspector] private Sprite _uncharted;

        [SerializeField] [HideInInspector] private Sprite _default;

        /// <summary>
        /// Start point id, read from the file's CurrentPointId and written back by both save
        /// methods.
        /// </summary>
        [SerializeField] private int _startedPoint;

        // Список имен всех точек
        private List<UISectorName> _names = new List<UISectorName>();

        // Префаб имени точки
        [SerializeField] private UISectorName _sectorNameLabelPrefab;
        /// <summary>
        /// Last map read by LoadMap; the save methods build their own local StarMapJson instead.
        /// </summary>
        private StarMapJson map;

        // Список все точек
        private List<EditorStarSector> _stars = new List<EditorStarSector>();

        // Имя файла карты
        [SerializeField] private string _loadingMapName;

        /// <summary>
        /// Relative path, so File.CreateText resolves it against the process working directory.
        /// </summary>
        private string mapFolder = "Assets/Data_Game/StarMaps/";

        // Список всех точек звездной карты
        public List<EditorStarSector> Stars
        {
            get { return _stars; }
        }

        // Список всех линий звездной карты
        public List<WayLineJson> Lines
        {
            get { return _lines; }
        }

        // Список имен звездной карты
        public List<UISectorName> Names
        {
            get { return _names; }
        }

        // Сбор всех точек на сцене
        public void CollectAllStart()
        {
            // Replaces the list with every EditorStarSector in the scene, in the order the search
            // returns them.
            _stars.Clear();
            _stars.AddRange(FindObjectsOfType<EditorStarSector>());
        }

        // Загрузка карты
        public void LoadMap()
        {
            _stars.Clear();
            _names.Clear();
            // Destroys existing sectors and labels so a reload never stacks a second copy of the
            // map; it also empties _lines, which is refilled below.
            ClearWholeMap();
            map = JsonBuilder.LoadData<StarMapJson>(new StarMapJson(), _file);
            _startedPoint = map.CurrentPointId;
            foreach (var el in map.Points)
            {
                var sector = Instantiate(_sectorPrefab);
                sector.transform.position = el.Position;
                sector.transform.SetParent(transform);
                sector.Id = el.Id;
                sector.Event = el.Event;
                sector.Status = el.Status;
                sector.IsHidden = el.IsHidden;
                sector.TypeStatus = el.TypeStatus;
                // Example: a point with status Battle gets _battle, and a status with no case here
                // gets _default.
                switch (el.Status)
                {
                    case PointStatus.Battle:
                        sector.SetColor(_battle);
                        break;
                    case PointStatus.Complete:
                        sector.SetColor(_complete);
                        break;
                    case PointStatus.GoodEvent:
                        sector.SetColor(_goodEvent);
                        break;
                    case PointStatus.NeutralEvent:
                        sector.SetColor(_neutralEvent);
                        break;
                    case PointStatus.Uncharted:
                        sector.SetColor(_uncharted);
                        break;
                    default:
                        sector.SetColor(_default);
                        break;
                }

                // Для хранения в иерархии Unity
                sector.gameObject.name = "Sector_" + sector.Id;
                _stars.Add(sector);
                // A Canvas must exist in the scene, because the label is parented under the first
                // one found.
                var sectorName = Instantiate(_sectorNameLabelPrefab, FindObjectOfType<Canvas>().transform, false);
                sectorName.Init(sector);
                _names.Add(sectorName);
            }

            _lines.Clear();
            _lines.AddRange(map.Lines);
            // Re-collects _stars from the scene, so afterwards its order follows the scene search
            // rather than necessarily the file's point order.
            CollectAllStart();
        }

        /// <summary>
        /// Adds a sector at the prefab's own position and Id, with a label; unlike LoadMap, it does
        /// not parent the sector under this object and sets no sprite or object name.
        /// </summary>
        public void InstantiateNewSector()
        {
            var sector = Instantiate(_sectorPrefab);
            var sectorName = Instantiate(_sectorNameLabelPrefab, FindObjectOfType<Canvas>().transform, false);
            sectorName.Init(sector);
            _names.Add(sectorName);
            _stars.Add(sector);
        }

        public void SaveMap()
        {
            var map = new StarMapJson();
            var list = new List<StarPointJson>();
            // Points are written in _stars order, each with its transform position at save time.
            foreach (var star in _stars)
                list.Add(new StarPointJson
                {
                    Id = star.Id,
                    Event = star.Event,
                    IsHidden = star.IsHidden,
                    Position = star.transform.position,
                    Status = star.Status,
                    TypeStatus = star.TypeStatus
                });
            map.Points = list.ToArray();
            map.CurrentPointId = _startedPoint;
            map.Lines = _lines.ToArray();
            var json = JsonUtility.ToJson(map);

            // CreateText creates the file or overwrites an existing one with the same name.
            var writer = File.CreateText(mapFolder + _loadingMapName + ".json");
            Debug.Log(writer);
            writer.Write(json);
            writer.Close();
        }

        // Сохранить карту как...
        public string SaveMapAs()
        {
            var map = new StarMapJson();
            var list = new List<StarPointJson>();
            foreach (var star in _stars)
                list.Add(new StarPointJson
                {
                    Id = star.Id,
                    Event = star.Event,
                    IsHidden = star.IsHidden,
                    Position = star.transform.position,
                    Status = star.Status,
                    TypeStatus = star.TypeStatus
                });
            map.Points = list.ToArray();
            map.CurrentPointId = _startedPoint;
            map.Lines = _lines.ToArray();
            var json = JsonUtility.ToJson(map);
            return json;
        }

        // Очистить карту
        public void ClearWholeMap()
        {
            // DestroyImmediate also works in edit mode, where this component runs as well.
            var points = FindObjectsOfType<EditorStarSector>();
            foreach (var el in points) DestroyImmediate(el.gameObject);
            var names = FindObjectsOfType<UISectorName>();
            foreach (var n in names) DestroyImmediate(n.gameObject);
            _stars.Clear();
            _names.Clear();
            _lines.Clear();
        }
    }
}
