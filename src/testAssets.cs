/*
 * Loads an asset bundle from StreamingAssets, prints the name of one sprite from it, and unloads
 * the bundle.
 */
using System.IO;
using UnityEngine;

public class testAssets : MonoBehaviour
{
	void Start ()
	{
        AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, "asteroids/flying"));
        
        if (myLoadedAssetBundle == null)
        {
            Debug.Log("Failed to load AssetBundle!");
            return;
        }
        Sprite sprite = myLoadedAssetBundle.LoadAsset<Sprite>("1x1_FlyingAsteroid_01");
        print(sprite.name);
        // Passing false keeps assets already loaded from the bundle, such as the sprite, in
        // memory.
        myLoadedAssetBundle.Unload(false);
    }

    void Update () {
	}
}
