/*
 * Loads text data, prefabs, materials, audio clips and sprites by name. Each loader checks a
 * Resources "Temp/" folder first and then falls back to asset bundle files under
 * Application.dataPath in the Data folder. Opened bundles are kept in three static caches, one per
 * folder (gamedata, objects, 2d), and are reused across calls until ClearAllAssetsBundles unloads
 * them and starts empty caches. Each typed loader appends a success flag, the name and the source
 * to Profile.DataLoaderLog. The ship, asteroid and weapon sprite loaders end with a built-in
 * Resources template, and LoadGameObject substitutes a placeholder prefab.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

public class DataLoader : MonoBehaviour
{
    /// <summary>
    /// The caches are static and shared by every caller, and each is keyed by the AssetBundleType
    /// name. So "ships" in TwoDAssetBundles and "ships" in GameObjectsBundles are separate entries
    /// opened from different folders.
    /// </summary>
    static Dictionary<string, AssetBundle> TwoDAssetBundles = new Dictionary<string, AssetBundle>();
    static Dictionary<string, AssetBundle> GameDataBundles = new Dictionary<string, AssetBundle>();
    static Dictionary<string, AssetBundle> GameObjectsBundles = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Loaded lazily on first access. Unity's boolean check treats a destroyed object as false, so
    /// the getter also reloads it after the cached object has been destroyed.
    /// </summary>
    private static GameObject missingObject;
    public static GameObject MissingObject
    {
        get
        {
            if (!missingObject)
            {
                missingObject = Resources.Load<GameObject>("Temp/MissingObject");
            }
            return missingObject;
        }
    }

    /// <summary>
    /// Only its sortingLayerID is read. LoadGameObject copies it onto the particle renderers of
    /// effect and prefab objects.
    /// </summary>
    private static ParticleSystemRenderer defaultEffect;
    public static ParticleSystemRenderer DefaultEffect
    {
        get
        {
            if (!defaultEffect)
            {
                defaultEffect = Resources.Load<ParticleSystemRenderer>("DefaultEffect");
            }
            return defaultEffect;
        }
    }

    /// <summary>
    /// Unloads every cached bundle, passing isDestroyObjects to AssetBundle.Unload, so true also
    /// unloads assets already loaded from those bundles. Later calls then reopen the files from
    /// disk.
    /// </summary>
    public static void ClearAllAssetsBundles(bool isDestroyObjects)
    {
        foreach (KeyValuePair<string, AssetBundle> ab in TwoDAssetBundles)
            if (ab.Value != null)
                ab.Value.Unload(isDestroyObjects);
        foreach (KeyValuePair<string, AssetBundle> ab in GameDataBundles)
            if (ab.Value != null)
                ab.Value.Unload(isDestroyObjects);
        foreach (KeyValuePair<string, AssetBundle> ab in GameObjectsBundles)
            if (ab.Value != null)
                ab.Value.Unload(isDestroyObjects);
        // The dictionaries are replaced after the loops have finished, so no collection is changed
        // while it is being enumerated.
        TwoDAssetBundles = new Dictionary<string, AssetBundle>();
        GameDataBundles = new Dictionary<string, AssetBundle>();
        GameObjectsBundles = new Dictionary<string, AssetBundle>();
    }

    /// <summary>
    /// Bundles are cached by the enum name, not by path, so each cache is used with one folder
    /// only. A null cached entry or a failed file load triggers a reload attempt; failures are
    /// never cached.
    /// </summary>
    private static AssetBundle LoadAssetBundle(Dictionary<string, AssetBundle> dictionary, string path, AssetBundleType bundle)
    {
        AssetBundle myLoadedAssetBundle = null;
        // The lookup uses the enum's name, e.g. AssetBundleType.ships looks up "ships".
        if (dictionary.ContainsKey(bundle.ToString())) {
            myLoadedAssetBundle = dictionary[bundle.ToString()];
        }
        if (myLoadedAssetBundle == null)
        {
            // The folder is joined by concatenation because path starts with a slash, and
            // Path.Combine would treat such a second argument as rooted and drop dataPath. For
            // example, "/Data/2d/" with ships opens dataPath + "/Data/2d/ships".
            myLoadedAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.dataPath + path, bundle.ToString()));
            if (myLoadedAssetBundle != null)
                dictionary.Add(bundle.ToString(), myLoadedAssetBundle);
        }
        return myLoadedAssetBundle;
    }

    /// <summary>
    /// The data folder caches into GameDataBundles and the 2d folder into TwoDAssetBundles, the
    /// same caches the data and sprite loaders use.
    /// </summary>
    public static AssetBundle LoadAssetBundle(AssetBundleType bundleType, bool isData = false)
    {
        string path = isData ? "/Data/gamedata/" : "/Data/2d/";
        AssetBundle myLoadedAssetBundle = LoadAssetBundle(isData ? GameDataBundles : TwoDAssetBundles, path, bundleType);
        return myLoadedAssetBundle;
    }

    /// <summary>
    /// The lookup order is Resources "Temp/"+name, then the gamedata bundle for bundleType, then
    /// Resources at resourcesPath if one is given. A null or empty name returns null without
    /// logging.
    /// </summary>
    public static TextAsset LoadDataFile(string name, AssetBundleType bundleType, string resourcesPath="")
    {
        if (string.IsNullOrEmpty(name)) return null;

        TextAsset text = Resources.Load<TextAsset>("Temp/" + name);

        if (text == null)
        {
            AssetBundle myLoadedAssetBundle = LoadAssetBundle(GameDataBundles, "/Data/gamedata/", bundleType);
            // A missing bundle file leaves text null, so the resourcesPath fallback is tried.
            if (myLoadedAssetBundle)
                text = myLoadedAssetBundle.LoadAsset(name, typeof(TextAsset)) as TextAsset;
        }

        // The log line is written before the resourcesPath fallback runs, so text found only there
        // is logged as False.
        Profile.DataLoaderLog += "\n" + (text != null) + " LoadDataFile " + name + "   from " + bundleType;

        if (text == null && !string.IsNullOrEmpty(resourcesPath))
        {
            text = Resources.Load<TextAsset>(resourcesPath);
        }

        return text;
    }

    /// <summary>
    /// A null or empty name returns null. Any other name that is missing from both Temp and the
    /// objects bundle returns MissingObject instead of null.
    /// </summary>
    public static GameObject LoadGameObject(string name, AssetBundleType bundle)
    {
        GameObject gameObject = null;
        if (string.IsNullOrEmpty(name)) return gameObject;

        gameObject = Resources.Load<GameObject>("Temp/" + name);

        if (!gameObject)
        {
            AssetBundle myLoadedAssetBundle = LoadAssetBundle(GameObjectsBundles, "/Data/objects/", bundle);
            if (myLoadedAssetBundle)
                gameObject = myLoadedAssetBundle.LoadAsset(name, typeof(GameObject)) as GameObject;
        }

        Profile.DataLoaderLog += "\n" + (gameObject != null) + " LoadGameObject " + name + "   from " + bundle;

        if (!gameObject)
        {
            return MissingObject;
        }
        // For effects and prefabs bundles, each ParticleSystemRenderer that
        // GetComponentsInChildren finds takes DefaultEffect's sorting layer. The loaded asset
        // itself is changed, so every later instance created from it shares the new layer.
        if (bundle == AssetBundleType.effects || bundle == AssetBundleType.prefabs)
        {
            ParticleSystemRenderer[] effects = gameObject.transform.GetComponentsInChildren<ParticleSystemRenderer>();
            foreach (var e in effects)
            {
                e.sortingLayerID = DefaultEffect.sortingLayerID;
            }
        }

        return gameObject;
    }

    /// <summary>
    /// Follows the same Temp-then-objects-bundle order as LoadGameObject, but has no placeholder:
    /// the result is null when neither source has the material.
    /// </summary>
    public static Material LoadMaterial(string name, AssetBundleType bundle)
    {
        Material material = null;
        if (string.IsNullOrEmpty(name)) return material;

        material = Resources.Load<Material>("Temp/" + name);

        if (!material)
        {
            AssetBundle myLoadedAssetBundle = LoadAssetBundle(GameObjectsBundles, "/Data/objects/", bundle);
            material = myLoadedAssetBundle.LoadAsset(name, typeof(Material)) as Material;
        }
        Profile.DataLoaderLog += "\n" + (material != null) + " LoadMaterial " + name + "   from " + bundle;

        return material;
    }

    /// <summary>
    /// Same lookup order as LoadMaterial, typed as AudioClip.
    /// </summary>
    public static AudioClip LoadAudioClip(string name, AssetBundleType bundle)
    {
        AudioClip clip = null;
        if (string.IsNullOrEmpty(name)) return clip;

        clip = Resources.Load<AudioClip>("Temp/" + name);

        if (!clip)
        {
            AssetBundle myLoadedAssetBundle = LoadAssetBundle(GameObjectsBundles, "/Data/objects/", bundle);
            clip = myLoadedAssetBundle.LoadAsset(name, typeof(AudioClip)) as AudioClip;
        }
        Profile.DataLoaderLog += "\n" + (clip != null) + " LoadAudioClip " + name + "   from " + bundle;

        return clip;
    }

    /// <summary>
    /// Does not check name itself: LoadSpriteFromBundle returns null for an empty name or a missing
    /// bundle.
    /// </summary>
    public static Sprite LoadSprite(string name, AssetBundleType bundleName)
    {
        Sprite sprite = LoadSpriteFromResources("Temp/", name);
        if (!sprite) {
            AssetBundle myLoadedAssetBundle = LoadAssetBundle(TwoDAssetBundles, "/Data/2d/", bundleName);
            sprite = LoadSpriteFromBundle(myLoadedAssetBundle, name);
        }

        Profile.DataLoaderLog += "\n" + (sprite != null) + " LoadAudioClip " + name + "   from " + bundleName;

        return sprite;
    }

    /// <summary>
    /// After Temp and the ships bundle, falls back to a Resources template named from the cell
    /// size. For example, cells (3,2) for an enemy ship gives
    /// "Ships/Graphics/EnemyShip_Template3x2", since whole float values print without a decimal
    /// point.
    /// </summary>
    public static Sprite LoadShipSprite(string name, Vector2 cells, bool isEnemyShip = false)
    {
        Sprite sprite = LoadSpriteFromResources("Temp/", name);
        if (!sprite) {
            AssetBundle myLoadedAssetBundle = LoadAssetBundle(TwoDAssetBundles, "/Data/2d/", AssetBundleType.ships);
            sprite = LoadSpriteFromBundle(myLoadedAssetBundle, name);
        }

        if (!sprite) {
            // Reassigning name makes the log record the template name instead of the requested one
            // whenever this fallback runs.
            name = isEnemyShip ? "EnemyShip_Template" : "Ship_Template";
            sprite = LoadSpriteFromResources("Ships/Graphics/", name + cells.x + "x" + cells.y);
        }
        Profile.DataLoaderLog += "\n" + (sprite != null) + " LoadAudioClip " + name + "   from ships";

        return sprite;
    }

    public static Sprite LoadBackgroundSprite(string name)
    {
        Sprite sprite = LoadSpriteFromResources("Temp/", name);
        if (!sprite) {
            AssetBundle myLoadedAssetBundle = LoadAssetBundle(TwoDAssetBundles, "/Data/2d/", AssetBundleType.background);
            sprite = LoadSpriteFromBundle(myLoadedAssetBundle, name);
        }

        Profile.DataLoaderLog += "\n" + (sprite != null) + " LoadAudioClip " + name + "   from backgrounds";

        return sprite;
    }

    public static Sprite LoadAsteroidSprite(string name, int size, bool isStatic)
    {
        Sprite sprite = LoadSpriteFromResources("Temp/", name);
        if (!sprite)
        {
            AssetBundle myLoadedAssetBundle = LoadAssetBundle(TwoDAssetBundles, "/Data/2d/", AssetBundleType.obstacles);
            sprite = LoadSpriteFromBundle(myLoadedAssetBundle, name);
        }
        // Unlike LoadShipSprite, this logs before the fallback, so the requested name is recorded.
        Profile.DataLoaderLog += "\n" + (sprite != null) + " LoadAudioClip " + name + "   from asteroids";

        if (!sprite)
        {
            name = "Asteroid_Static";
            if (!isStatic)
                name = "Asteroid_Flying";
            // Uses size for both dimensions, e.g. size 4 with isStatic false gives
            // "Asteroids/Graphics/Asteroid_Flying4x4".
            sprite = LoadSpriteFromResources("Asteroids/Graphics/", name + size + "x" + size);
        }
        return sprite;
    }

    /// <summary>
    /// Weapon sprites are read from the ships bundle. The fallback is a single
    /// "Weapon/Graphics/WeaponTemplate" sprite with no size suffix.
    /// </summary>
    public static Sprite LoadWeaponSprite(string name)
    {
        Sprite sprite = LoadSpriteFromResources("Temp/", name);
        if (!sprite) {
            AssetBundle myLoadedAssetBundle = LoadAssetBundle(TwoDAssetBundles, "/Data/2d/", AssetBundleType.ships);
            sprite = LoadSpriteFromBundle(myLoadedAssetBundle, name);
        }
        Profile.DataLoaderLog += "\n" + (sprite != null) + " LoadAudioClip " + name + "   from weapon";

        if (!sprite)
        {
            name = "WeaponTemplate";
            sprite = LoadSpriteFromResources("Weapon/Graphics/", name);
        }
        return sprite;
    }

    /// <summary>
    /// Returns null instead of throwing for an empty name, a missing bundle or a missing asset.
    /// Only the missing bundle case writes a debug message.
    /// </summary>
    private static Sprite LoadSpriteFromBundle(AssetBundle myLoadedAssetBundle, string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        if (myLoadedAssetBundle == null)
        {
            Debug.Log("Failed to load AssetBundle!");
            return null;
        }
        UnityEngine.Object result = myLoadedAssetBundle.LoadAsset(name, typeof(Sprite));
        if (!result)
        {
            return null;
        }
        return result as Sprite;
    }

    /// <summary>
    /// filepath is a Resources-relative folder ending in a slash and is joined to name by plain
    /// concatenation.
    /// </summary>
    private static Sprite LoadSpriteFromResources(string filepath, string name)
    {
        Sprite result = Resources.Load<Sprite>(filepath + name);
        return result;
    }

    /// <summary>
    /// Lists the asset names in the starmaps gamedata bundle with their folders stripped. For
    /// example, "assets/maps/a.json" becomes "a.json".
    /// </summary>
    public static List<string> GetStarMapsNames()
    {
        AssetBundle myLoadedAssetBundle = LoadAssetBundle(GameDataBundles, "/Data/gamedata/", AssetBundleType.starmaps);
        List<string> list = new List<string>();
        foreach (string assetPath in myLoadedAssetBundle.GetAllAssetNames())
        {
            string[] strs = assetPath.Split('/');
            list.Add(strs[strs.Length - 1]);
        }
        return list;
    }
}
