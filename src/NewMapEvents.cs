/*
 * Serializable data that describes a general map as a name plus an array of sectors. Each sector
 * lists how many good and battle points it has and which event identifiers go with each kind of
 * point. The event lists are split into required and random groups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GeneralMapEventsData
{
    public string MapName;
    public GeneralMapSector[] Sectors;
}

[Serializable]
public class GeneralMapSector
{
    [Header("Main")]
    public string SectorName;
    public string Background;
    public int GoodPointsCount;
    public int BattlePointsCount;
    [Header("No Fuel Events")]
    public List<string> NoFuelEvents;
    [Header("Final Point Events")]
    public List<string> FinalPointEvents;
    [Header("Battle events")]
    public List<string> RequiredBattleEvents;
    public List<string> RandomBattleEvents;
    [Header("Neutral Events")]
    public List<string> RequiredNeutralEvents;
    public List<string> RandomNeutralEvents;
    [Header("Good Events")]
    public List<string> RequiredGoodEvents;
    public List<string> RandomGoodEvents;

    /// <summary>
    /// Gives new sectors defaults of 3 good and 3 battle points and three no-fuel quest
    /// identifiers. Background and the other event lists are left unset.
    /// </summary>
    public GeneralMapSector()
    {
        SectorName = "Sector";
        GoodPointsCount = 3;
        BattlePointsCount = 3;
        NoFuelEvents = new List<string>
        {
            "Quest_Sector1_Nofuel1",
            "Quest_Sector1_Nofuel2",
            "Quest_Sector1_Nofuel3",
        };
    }
}
