/*
 * A persistent singleton that keeps a registry of SoundObjects and applies the player's sound and
 * music settings, saving Profile after each change. SoundObjects add themselves in their Awake,
 * and the SoundObjects property prunes destroyed entries before returning the list. Sound volume
 * goes to registered objects that are not music, and the on/off switch goes to each live one.
 * Music volume is written to a single AudioSource, chosen by scene state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SoundController : CreateSingletonGameObject<SoundController>
{
	private AudioClip hightlightedSound;
	private AudioClip pressedSound;
	private List<SoundObject> soundObjects = new List<SoundObject>();

	public List<SoundObject> SoundObjects
	{
		get
		{
			// Unity's overloaded null check drops destroyed objects, and reassigning the field
			// keeps the pruned list for later calls.
			soundObjects = soundObjects.Where(x => x != null).ToList();
			return soundObjects;
		}
	}

	protected void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	protected void Start()
	{
		// A disabled sound setting mutes all audio through the global AudioListener at startup.
		if(!Profile.PlayerSettings.isSound)
			AudioListener.volume = 0;
	}

	/// <summary>
	/// Only the flag is stored and saved; no audio source is changed here.
	/// </summary>
	public void ToggleMusic(bool isOn)
	{
		Profile.PlayerSettings.isMusic = isOn;
		Profile.SavePlayer();
	}

	public void ToggleSound(bool isOn)
	{
		foreach (SoundObject soundObject in SoundObjects)
		{
			if (soundObject)
				soundObject.EnableSound(isOn);
		}

		// Sound turned on lifts the global mute that Start puts on a disabled setting.
		if (isOn)
			AudioListener.volume = 1;

		Profile.PlayerSettings.isSound = isOn;
		Profile.SavePlayer();
	}

	public void SoundVolume(float volume)
	{
		Profile.PlayerSettings.SoundVolume = volume;
		foreach (SoundObject soundObject in SoundObjects)
		{
			// Music objects are skipped so that only MusicVolume sets their level.
			if ((soundObject is MusicObject) == false)
				soundObject.ChangeVolume(volume);
		}

		Profile.SavePlayer();
	}

	/// <summary>
	/// Candidates come from one of three places: the GameMusic object when there is no mixer and no
	/// active tutorial, the tutorial ship's source during the tutorial, or every child source of
	/// the mixer. Only the first candidate that fits the scene gets the volume. That means a Battle
	/// source during battle, a Shop source with an open market, an Exploration source while paused
	/// outside battle, or any source while the main menu exists.
	/// </summary>
	public void MusicVolume(float volume)
	{
        Profile.PlayerSettings.MusicVolume = volume;

		var music = FindObjectOfType<MusicObjectMixer>();

		var tracks = new List<AudioSource>();

		if (music == null && (TutorialShipData.Instance == null || TutorialShipData.Instance._isTutor == false))
		{
			tracks.Clear();
			GameObject mPlaySong = GameObject.Find("GameMusic");
			if(mPlaySong != null)
            {
                AudioSource mPlaySongAS = mPlaySong.GetComponent<AudioSource>();
                if ((mPlaySong != null) && (mPlaySongAS != null))
                    tracks.Add(mPlaySongAS);
            }
		}
		else if (TutorialShipData.Instance != null && TutorialShipData.Instance._isTutor)
		{
			tracks.Clear();
			tracks.Add(TutorialShipData.Instance.GetComponent<AudioSource>());
		}
		else
        {
            tracks.Clear();
			tracks = music.GetComponentsInChildren<AudioSource>().ToList();
        }


		foreach(var track in tracks)
		{
			if (((track.name.Contains("Battle") && BattleController.Instance != null) ||
				((track.name.Contains("Shop") && InventoryManager.Instance != null && InventoryManager.Instance.CurrentMarket != null) ||
				(track.name.Contains("Exploration") && PauseUI.IsPaused && BattleController.Instance == null)) || MainMenu.Instance != null))
		    {
				track.volume = volume;
				break;
			}
		}

        Profile.SavePlayer();
    }

	public void AddSoundObject(SoundObject sound)
	{
		soundObjects.Add(sound);
	}

	/// <summary>
	/// Counts registered objects whose current clip has this name; with no match, counter stays 0
	/// and the result is false.
	/// </summary>
	public bool CheckAudio(string name, out int counter)
	{
		counter = 0;
		foreach (var soundObject in soundObjects)
		{
			if (soundObject.audioSource != null && soundObject.audioSource.clip != null && soundObject.audioSource.clip.name == name)
				counter++;
		}

		if (counter > 0)
			return true;

		return false;
	}
}
