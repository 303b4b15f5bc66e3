/*
 * Runs one-shot events stored in Profile.SaveGameData.GlobalEventsData. Each matching event is
 * passed to GlobalEventsBuilder, removed from the list and the profile is saved, so it never runs
 * twice. Events are found by key or by type, and Action_StartEvent tells listeners whenever a type
 * is triggered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GlobalEventsController
{
    /// <summary>
    /// Starts with an empty handler, so invoking it with no subscribers does not throw.
    /// </summary>
    public static Action<GlobalEventType> Action_StartEvent = _event => { };

    /// <summary>
    /// Only the first event with the key runs. If none matches, nothing is started or saved.
    /// </summary>
    public static void StartEvent(GlobalEventKey key)
    {
        GlobalEvent instance = null;
        foreach (GlobalEvent value in Profile.SaveGameData.GlobalEventsData)
        {
            if (value.Key == key)
            {
                instance = value;
                break;
            }
        }

        if (instance == null)
            return;

        GlobalEventsBuilder.StartEvent(instance);
        Profile.SaveGameData.GlobalEventsData.Remove(instance);
        Profile.SaveGame();
    }

    public static void StartEvent(GlobalEventType type)
    {
        // Listeners hear the type before the stored events run, even when none are stored.
        Action_StartEvent(type);
        if (type == GlobalEventType.StartBattle)
            RewardsController.Instance.SurrenderedShips.Clear();

        for (int i = 0; i < Profile.SaveGameData.GlobalEventsData.Count; i++)
        {
            if (Profile.SaveGameData.GlobalEventsData[i].Type == type)
            {
                GlobalEventsBuilder.StartEvent(Profile.SaveGameData.GlobalEventsData[i]);
                Profile.SaveGameData.GlobalEventsData.Remove(Profile.SaveGameData.GlobalEventsData[i]);
                // Steps back so the event that slid into slot i runs too.
                i--;
            }
        }
        // The sector map also saves the game through SaveController; the profile is saved in every
        // case.
        if (type == GlobalEventType.StartSectorMap)
            SaveController.Instance.SaveGame();
        Profile.SaveGame();
    }

    /// <summary>
    /// Removes matching events without running them.
    /// </summary>
    public static void ClearEvents(GlobalEventType type)
    {
        for (int i = 0; i < Profile.SaveGameData.GlobalEventsData.Count; i++)
        {
            if (Profile.SaveGameData.GlobalEventsData[i].Type == type)
            {
                Profile.SaveGameData.GlobalEventsData.Remove(Profile.SaveGameData.GlobalEventsData[i]);
                i--;
            }
        }
        Profile.SaveGame();
    }
}
