/*
 * Holds a serializable list of achievement names; Add appends a name only if it is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class AchievemntsCollection
{
    [SerializeField]
    public List<string> _achievemntsNames = new List<string>();

    public void Add(string name)
    {
        if (!_achievemntsNames.Contains(name))
        {
            _achievemntsNames.Add(name);
        }
    }
}
