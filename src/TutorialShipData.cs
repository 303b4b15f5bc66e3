/*
 * Scene singleton with the tutorial's ships and a flag telling whether this run is the tutorial.
 * Awake reads and then deletes the "IsTutor" PlayerPrefs key, so only the first load after the key
 * is written sees the flag. Update keeps the attached AudioSource looping at music volume during
 * the tutorial and muted otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialShipData : MonoBehaviour {

    public bool _isTutor = false;

    private static TutorialShipData _instance;

    public static TutorialShipData Instance {
        get { return _instance; }
    }

    private AudioSource audio;

    public bool IsThisTutorial {
        get { return _isTutor; }
        set { _isTutor = value; }
    }

    [SerializeField] private ShipData _ship_1;
    [SerializeField] private ShipData _ship_2;
    [SerializeField] private ShipData _mothership;

    /// <summary>
    /// Returns only the two ships; the mothership comes from Mothership.
    /// </summary>
    public List<ShipData> ShipsList() {    

       List<ShipData> ships = new List<ShipData>();

        ships.Add(_ship_1);
        ships.Add(_ship_2);

        return ships;
    }

    public ShipData Mothership {
        get { return _mothership; }
    }

    private void Awake() {

        _isTutor = PlayerPrefs.HasKey("IsTutor");
        PlayerPrefs.DeleteKey("IsTutor");

        
        _instance = this;

        audio = GetComponent<AudioSource>();
    }

    private void Update() {
        if (audio) {
            if (IsThisTutorial) {
                audio.volume = Profile.PlayerSettings.MusicVolume;
                audio.loop = true;
            } else {
                audio.volume = 0f;
            }
        }
    }
}
