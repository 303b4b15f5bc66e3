/*
 * Serializable player preferences: tutorial toggle, music and sound switches, and their volumes.
 */
using System.Xml.Serialization;

[System.Serializable]
public class PlayerProfile
{
    public bool isDisableTutorial = false;
    public bool isMusic = true;
    public bool isSound = true;
    public float SoundVolume = 0.501f;
    public float MusicVolume = 0.501f;
}
