/*
 * Asset names loaded from AssetBundlesList.json; the enemy and obstacle palettes iterate its
 * arrays.
 */
using System;

[Serializable]
public class SavedAssetBundlesList {
	public string[] Backgrounds;
	public string[] EnemiesShips;
	public string[] Obstacles;
}
