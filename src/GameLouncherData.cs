/*
 * Serializable launcher settings: a custom temp folder and asset path list.
 */
using UnityEngine;

[System.Serializable]
public class GameLouncherData
{
    public string CustomTempFolderPath;
    public string[] AssetsPath = new []{"Data/2d/backgrounds",string.Empty, string.Empty};
}
