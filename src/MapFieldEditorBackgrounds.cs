/*
 * Keeps MapData.Backgrounds, the map's list of background names. It builds one button per bundle
 * background and shows the first entry as the editor backdrop. Each change is mirrored into a
 * fixed set of text labels.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapFieldEditorBackgrounds : MonoBehaviour {

    public static void LoadBackgrounds()
    {
        var data = MapFieldEditorController.Instance.MapData;
        // With no map data, nothing is built.
        if (data == null)
            return;

        // An empty list or a blank first entry is replaced by a single entry holding the first
        // bundle background. Example: ["", "b"] becomes [first bundle name]; "b" is lost.
        if (data.Backgrounds.Length == 0 || string.IsNullOrEmpty(data.Backgrounds[0]))
            data.Backgrounds = new List<string>() { MapFieldEditorController.Instance.BundlesList.Backgrounds[0] }.ToArray();

        GameObject _prefab = MapFieldEditorController.Instance.BackgroundUIButtonsParent.GetChild(0).gameObject;

        foreach (var backgroundName in MapFieldEditorController.Instance.BundlesList.Backgrounds)
        {
            GameObject _button = Instantiate(_prefab, MapFieldEditorController.Instance.BackgroundUIButtonsParent);
            _button.transform.localScale = Vector3.one;
            _button.transform.GetChild(0).gameObject.GetComponent<Text>().text = backgroundName;
        }
        _prefab.SetActive(false);
        MapFieldEditorController.Instance.BackgroundUIButtonsParent.gameObject.SetActive(false);
        // Only the first entry is shown; Add and Remove do not change the sprite.
        MapFieldEditorController.Instance.Background.sprite = DataLoader.LoadSprite(data.Backgrounds[0], AssetBundleType.background);
        UpdateBacgroundsUI();
    }

    /// <summary>
    /// The same name can be added more than once.
    /// </summary>
    public static void AddBackgrount(Text text)
    {
        var data = MapFieldEditorController.Instance.MapData;
        List<string> Backgrounds = data.Backgrounds.ToList();
        Backgrounds.Add(text.text);
        data.Backgrounds = Backgrounds.ToArray();
        UpdateBacgroundsUI();
    }

    /// <summary>
    /// Only the first matching entry is removed.
    /// </summary>
    public static void RemoveBackground(Text text)
    {
        var data = MapFieldEditorController.Instance.MapData;
        List<string> Backgrounds = data.Backgrounds.ToList();
        for (int i = 0; i < Backgrounds.Count; i++)
        {
            if (text.text == Backgrounds[i])
            {
                Backgrounds.RemoveAt(i);
                break;
            }
        }

        data.Backgrounds = Backgrounds.ToArray();
        UpdateBacgroundsUI();
    }

    /// <summary>
    /// There is one preset label per entry. Example: with 3 labels and 5 backgrounds the first 3
    /// show; with 1 background, labels 1 and 2 are hidden. Entries past the label count are never
    /// shown.
    /// </summary>
    public static void UpdateBacgroundsUI()
    {
        var data = MapFieldEditorController.Instance.MapData;
        for (int i = 0; i < MapFieldEditorController.Instance.BackgroundListUIParent.childCount; i++)
        {
            bool hasBackgrounds = i < data.Backgrounds.Count();
            GameObject text = MapFieldEditorController.Instance.BackgroundListUIParent.GetChild(i).gameObject;
            text.SetActive(hasBackgrounds);
            if (hasBackgrounds)
                text.GetComponent<Text>().text = data.Backgrounds[i];
        }
    }
}
