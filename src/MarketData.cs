using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Market setup. Required items always appear; RandomItemsCount entries are picked from
/// RandomItems.
/// </summary>
[System.Serializable]
public class MarketData
{
    public string MarketName;
    public string Description;
    public string Graphics;

    [Header("Market Items")]
    public List<string> RequiredItems;
    public List<string> RandomItems;

    [Header("Ship Items")]
    public List<string> MarketShips;

    [Space(15)]
    public int RandomItemsCount = 1;
}
