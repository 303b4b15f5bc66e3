using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers for the campaign scene and prefabs built in code: UI objects, labels, buttons,
/// world objects, and setting a private serialized field by name as a scene file would.
/// </summary>
public static class CampaignBuild
{
    public static void Set(object target, string field, object value)
    {
        SceneBuilder.Set(target, field, value);
    }

    public static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = SceneBuilder.Make(name, parent, true);
        go.SetActive(active);
        return go;
    }

    public static GameObject World(string name, Transform parent, Vector3 position)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static Text Label(string name, Transform parent, string text)
    {
        return SceneBuilder.Label(name, parent, text);
    }

    public static Button Btn(string name, Transform parent, string caption, UnityAction action = null)
    {
        var button = SceneBuilder.Button(name, parent, caption ?? "", action);
        button.targetGraphic = button.GetComponent<Image>();
        return button;
    }

    public static SpriteRenderer Sprite(GameObject go, string spriteName)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        if (spriteName != null) renderer.sprite = Resources.Load<Sprite>(spriteName);
        return renderer;
    }
}
