using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class EnergyData {
    public Dictionary<GeneratorType, int> _energy = new Dictionary<GeneratorType, int>();

    // JsonUtility skips Dictionary fields, so the entries are stored in these two lists.
    public List<GeneratorType> _types = new List<GeneratorType>();
    public List<int> _values = new List<int>();

    /// <summary>
    /// Adds or overwrites the value for the type, then saves the whole dictionary and reads it
    /// back.
    /// </summary>
    public void CollectEnergyData(GeneratorType type, int val) {
        if (_energy.ContainsKey(type))
            _energy[type] = val;
        else
            _energy.Add(type, val);

        _types = new List<GeneratorType>(_energy.Keys);
        _values = new List<int>(_energy.Values);
        string json = JsonUtility.ToJson(this);
        PlayerPrefs.SetString("energyData", json);  // save data to playerprefs

        _energy.Clear();
        _energy = JsonUtility.FromJson<EnergyData>(PlayerPrefs.GetString("energyData")).StoredEnergy(); // load data from playerprefs
        Debug.Log(_energy.Count);
    }

    /// <summary>
    /// The button argument is not used, and the loop body is empty, so this only reloads _energy.
    /// </summary>
    public void LoadEnergy(Button_Energy btn) {
        if (PlayerPrefs.HasKey("energyData")) {
            _energy = JsonUtility.FromJson<EnergyData>(PlayerPrefs.GetString("energyData")).StoredEnergy(); // load data from playerprefs
            Debug.Log(_energy.Count);
            if (_energy.Count > 0) {
                foreach (KeyValuePair<GeneratorType, int> item in _energy) {
                }
            }
        }
    }

    /// <summary>
    /// The stored lists put back into the dictionary.
    /// </summary>
    Dictionary<GeneratorType, int> StoredEnergy() {
        for (int i = 0; i < _types.Count; i++)
            _energy[_types[i]] = _values[i];
        return _energy;
    }
}
