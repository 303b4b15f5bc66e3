/*
 * Static helpers behind the asteroid-generator panel and its preview. LoadAsteroidsData fills the
 * list of obstacle buttons, and UpdateAsteroidsData fills the panel from a generator object.
 * Add/RemoveAsteroid and LoadGeneratorDataFomUI write changes to every field generator with the
 * same number, so one number stands for one shared setup. The panel is found by child index under
 * AsteroidsGeneratorUIParent's parent: 1 is the asteroid list and 2 the input fields. Simulate
 * spawns runtime generators from map data, and StopSimulation removes them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class MapFieldEditorAsteroidsGenerators : MonoBehaviour
{
    /// <summary>
    /// Nine colours; a generator's number is the index.
    /// </summary>
    private static List<Color> Colors = new List<Color>() { Color.red, Color.black, Color.blue, Color.cyan, Color.gray, Color.green, Color.magenta, Color.white, Color.yellow };

    public static Color GetColor(int number)
    {
        // Out-of-range numbers clamp to the ends. Example: -1 gives red, 20 gives yellow.
        number = Mathf.Clamp(number, 0, Colors.Count - 1);
        return Colors[number];
    }

    public static int GetMaxColorsCount()
    {
        return Colors.Count();
    }

    /// <summary>
    /// The first child is a template button: it is cloned for each obstacle whose data has a name,
    /// then hidden. The panel's parent is hidden, so the panel starts closed. Each button is
    /// labelled with the bundle entry name, not ObstacleName.
    /// </summary>
    public static void LoadAsteroidsData()
    {
        Transform ui_parent = MapFieldEditorController.Instance.AsteroidsGeneratorUIParent;
        GameObject _prefab = ui_parent.GetChild(0).gameObject;
        var mapData = MapFieldEditorController.Instance.MapData;

        foreach (var obstacleName in MapFieldEditorController.Instance.BundlesList.Obstacles)
        {
            var obstacle = DataLoader.LoadDataFile(obstacleName, AssetBundleType.obstacles);
            ObstacleData obstacleData = JsonBuilder.LoadData<ObstacleData>(new ObstacleData(), obstacle);
            if (string.IsNullOrEmpty(obstacleData.ObstacleName))
                continue;

            GameObject _button = Instantiate(_prefab, ui_parent);
            _button.transform.localScale = Vector3.one;
            _button.transform.GetChild(0).gameObject.GetComponent<Text>().text = obstacleName;
        }
        _prefab.SetActive(false);
        ui_parent.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Duplicates are allowed. Each generator sharing the number gets its own array. currentObj's
    /// own list changes only through this loop, so it must be in FieldObjects for the panel to show
    /// the new name.
    /// </summary>
    public static void AddAsteroid(DragFieldEditorObject currentObj, string newName)
    {
        List<string> asteroids = currentObj.Objects.ToList();
        asteroids.Add(newName);

        foreach (var obj in MapFieldEditorController.Instance.FieldObjects)
        {
            if (obj.Type != FieldEditorObjectType.generator)
                continue;

            if (obj.Number != currentObj.Number)
                continue;

            obj.Objects = asteroids.ToArray();
        }
        UpdateAsteroidsData(currentObj);
    }

    public static void RemoveAsteroid(DragFieldEditorObject currentObj, string asteroidName)
    {
        List<string> asteroids = currentObj.Objects.ToList();
        // List.Remove drops only the first match; an absent name leaves the list as it was, and it
        // is still copied out.
        asteroids.Remove(asteroidName);

        foreach (var obj in MapFieldEditorController.Instance.FieldObjects)
        {
            if (obj.Type != FieldEditorObjectType.generator)
                continue;

            if (obj.Number != currentObj.Number)
                continue;

            obj.Objects = asteroids.ToArray();
        }
        UpdateAsteroidsData(currentObj);
    }
    public static void UpdateAsteroidsData(DragFieldEditorObject currentObj)
    {
        Transform ui_parent = MapFieldEditorController.Instance.AsteroidsGeneratorUIParent.parent.GetChild(1);
        GameObject _prefab = ui_parent.GetChild(0).gameObject;
        Transform Data = MapFieldEditorController.Instance.AsteroidsGeneratorUIParent.parent.GetChild(2);
        // Only the five named input fields are filled; other children are skipped. Floats are
        // formatted in the current culture.
        foreach (Transform child in Data)
        {
            string data = string.Empty;
            switch (child.name)
            {
                case "minTime":
                    data = currentObj.MinMaxTime.x.ToString();
                    break;
                case "maxTime":
                    data = currentObj.MinMaxTime.y.ToString();
                    break;
                case "minSpeed":
                    data = currentObj.MinMaxSpeed.x.ToString();
                    break;
                case "maxSpeed":
                    data = currentObj.MinMaxSpeed.y.ToString();
                    break;
                case "NameField":
                    data = currentObj.ObjectName;
                    break;
                default:
                    continue;
            }
            child.gameObject.GetComponent<InputField>().text = data;
        }

        // Child 0 is the template and is kept hidden. Destroy is deferred to the end of the frame,
        // so iterating while destroying still visits every child.
        int i = 0;
        foreach (Transform child in ui_parent)
        {
            if (i == 0) { i++; child.gameObject.SetActive(false); continue; }
            i++;
            Destroy(child.gameObject);
        }

        // One visible clone per asteroid name, so the list is rebuilt from scratch each time.
        foreach (var asteroidName in currentObj.Objects)
        {
            GameObject _button = Instantiate(_prefab, ui_parent);
            _button.transform.localScale = Vector3.one;
            _button.transform.GetChild(0).gameObject.GetComponent<Text>().text = asteroidName;
            _button.SetActive(true);
        }
        _prefab.SetActive(false);
    }

    public static void LoadGeneratorDataFomUI(DragFieldEditorObject currentObj)
    {
        Transform Data = MapFieldEditorController.Instance.AsteroidsGeneratorUIParent.parent.GetChild(2);
        foreach (Transform child in Data)
        {          
            switch (child.name)
            {
                case "minTime":
                    // Empty or malformed text keeps the old value; parsing follows the current
                    // culture.
                    currentObj.MinMaxTime.x = float.TryParse(child.gameObject.GetComponent<InputField>().text, out float minTime) ? minTime : currentObj.MinMaxTime.x;
                    break;
                case "maxTime":
                    currentObj.MinMaxTime.y = float.TryParse(child.gameObject.GetComponent<InputField>().text, out float maxTime) ? maxTime : currentObj.MinMaxTime.y;
                    break;
                case "minSpeed":
                    currentObj.MinMaxSpeed.x = float.TryParse(child.gameObject.GetComponent<InputField>().text, out float minSpeed) ? minSpeed : currentObj.MinMaxSpeed.x;
                    break;
                case "maxSpeed":
                    currentObj.MinMaxSpeed.y = float.TryParse(child.gameObject.GetComponent<InputField>().text, out float maxSpeed) ? maxSpeed : currentObj.MinMaxSpeed.y;
                    break;
                case "NameField":
                    currentObj.ObjectName = child.gameObject.GetComponent<InputField>().text;
                    break;
                default:
                    break;
            }
        }
        // Vector2 is a struct, so each generator gets its own copy of the ranges. The asteroid
        // list is not copied here.
        foreach (var obj in MapFieldEditorController.Instance.FieldObjects)
        {
            if (obj.Type != FieldEditorObjectType.generator)
                continue;

            if (obj.Number != currentObj.Number)
                continue;

            obj.ObjectName = currentObj.ObjectName;
            obj.MinMaxTime = currentObj.MinMaxTime;
            obj.MinMaxSpeed = currentObj.MinMaxSpeed;
        }
    }

    /// <summary>
    /// One prefab per stored generator, named with its index; for example, the third becomes
    /// "AsteroidsGenerator(Clone)2".
    /// </summary>
    public static void Simulate(MapFieldData MapDataToLoad)
    {
        for (int i = 0; i < MapDataToLoad.AsteroidsGenerators.Count; i++)
        {
            var asteroidsData = MapDataToLoad.AsteroidsGenerators[i];
            GameObject generatorObject = Instantiate(Resources.Load("Obstacles/AsteroidsGenerator")) as GameObject;
            generatorObject.name += i;
            AsteroidGenerator generator = generatorObject.GetComponent<AsteroidGenerator>();
            generator.Init(asteroidsData.Direction,
                asteroidsData.Asteroids,
                asteroidsData.Cells,
                asteroidsData.MinMaxTimePeriod,
                asteroidsData.MinMaxSpeed);
        }
    }

    /// <summary>
    /// Finds every active AsteroidGenerator in the scene, not only those from Simulate. Asteroids
    /// are destroyed before their generator.
    /// </summary>
    public static void StopSimulation()
    {
        var generators = FindObjectsOfType<AsteroidGenerator>();
        foreach (var generator in generators)
        {
            generator.DestroyAllAsteroids();
            Destroy(generator.gameObject);
        }
    }
}
