/*
 * Plays game-wide music on two AudioSources, exploration and battle, that both keep running;
 * switching between them is done by crossfading their volumes rather than by stopping clips. A
 * third source plays shop music. The first mixer to run EnableSound becomes the persistent
 * Instance, restores the track names saved in PlayerPrefs, starts both sources and subscribes to
 * global events; any later mixer destroys itself. Global start events launch fade coroutines, and
 * the shop event hands the exploration volume to a shop track after a short delay. Update follows
 * a finished shop track with a looping ambient clip, and track names are saved on quit for the
 * next session.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MusicObjectMixer : MusicObject
{
	/// <summary>
	/// Set only at the end of EnableSound; a later mixer that finds it set destroys itself. After
	/// the instance is destroyed, Unity's bool check on it turns false, so a new mixer can take
	/// over.
	/// </summary>
	public static MusicObjectMixer Instance;

	[SerializeField] private AudioSource m_ExplorationMusicSource;

	[SerializeField] private AudioSource m_BattleMusicSource;
	[SerializeField] private AudioSource m_shopMusic;

	[SerializeField] private List<AudioClip> _exploration = new List<AudioClip>();
	[SerializeField] private List<AudioClip> _battle = new List<AudioClip>();
    [SerializeField] private List<AudioClip> _shopTracks = new List<AudioClip>();

    [SerializeField] private AudioClip _tutorial;

	private float _shopClipTime;

	public void Awake()
	{
		// Shop tracks play once; Update swaps in the looping ambient clip when the track ends.
		m_shopMusic.loop = false;
	}

	/// <summary>
	/// The one tutorial clip goes on both sources, so a crossfade between exploration and battle
	/// keeps the same music.
	/// </summary>
	public void SetTutorialMusic()
	{
		var exploration = _tutorial;
		var battle = _tutorial;

		m_ExplorationMusicSource.clip = exploration;
		m_BattleMusicSource.clip = battle;

		//Don't remove this code
		m_BattleMusicSource.Play();
		m_ExplorationMusicSource.Play();

		// Battle starts silent and exploration at the player's music volume; the fade coroutines
		// later move volume between the two.
		m_BattleMusicSource.volume = 0;
		m_ExplorationMusicSource.volume = Profile.PlayerSettings.MusicVolume;
	}

	/// <summary>
	/// id indexes both lists, so _exploration and _battle need an entry at that index; an id past
	/// either list throws.
	/// </summary>
	public void ChangeMusic(int id)
	{

		var exploration = _exploration[id];
		var battle = _battle[id];
		m_ExplorationMusicSource.clip = exploration;
		m_BattleMusicSource.clip = battle;

		//Don't remove this code
		m_BattleMusicSource.Play();
		m_ExplorationMusicSource.Play();

		m_BattleMusicSource.volume = 0;
		m_ExplorationMusicSource.volume = Profile.PlayerSettings.MusicVolume;
	}

	public override void EnableSound()
	{
		// Check for existing music source and if exists - destory new music source
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}

		CollectTracks();

		// The sector number is used directly as a list index, so each list needs an entry at that
		// position.
		int sector = StarMapGenerator.SectorNumber;
		AudioClip exploration, battle;
		// Saved track names win over the sector choice only when both are present; a name no
		// longer in the list gives way to the sector's track.
		if (!string.IsNullOrEmpty(PlayerPrefs.GetString("last_track_exploration")) &&
		    !string.IsNullOrEmpty(PlayerPrefs.GetString("last_track_battle")))
		{
			exploration = _exploration.FirstOrDefault(x => x.name == PlayerPrefs.GetString("last_track_exploration")) ?? _exploration[sector];
			battle = _battle.FirstOrDefault(x => x.name == PlayerPrefs.GetString("last_track_battle")) ?? _battle[sector];
		}
		else
		{
			exploration = _exploration[sector];
			battle = _battle[sector];
		}

		m_ExplorationMusicSource.clip = exploration;
		m_BattleMusicSource.clip = battle;

		//Don't remove this code
		m_BattleMusicSource.Play();
		m_ExplorationMusicSource.Play();

		//Don't remove this code
		m_BattleMusicSource.volume = 0;
		m_ExplorationMusicSource.volume = Profile.PlayerSettings.MusicVolume;

		// Instance is set only after setup is done, and DontDestroyOnLoad keeps the music across
		// scene loads until StartMainMenu destroys it.
		Instance = this;
		DontDestroyOnLoad(gameObject);
		
		GlobalEventsController.Action_StartEvent += startEvent;
		InventoryManager.OnShopShowed += DelayChangeShopMusicVolumes;
    }

    /// <summary>
    /// Opening the shop mutes exploration, resets the clip timer and plays the shop track whose
    /// name equals ScrollingText.NewsLabel; with no match the clip is null. Closing restores the
    /// exploration volume and silences the shop source without stopping it.
    /// </summary>
    private void ChangeShopMusicVolumes(bool isShopShown)
	{
		if (isShopShown && m_ExplorationMusicSource != null && m_shopMusic != null)
		{
			_shopClipTime = 0f;
			var shopTrack = _shopTracks.FirstOrDefault(x => x.name == ScrollingText.NewsLabel);
			m_ExplorationMusicSource.volume = 0f;
			m_shopMusic.clip = shopTrack;
			m_shopMusic.volume = Profile.PlayerSettings.MusicVolume;
			m_shopMusic.loop = false;
			m_shopMusic.Play();
		}
		else if(m_ExplorationMusicSource != null && m_shopMusic != null)
		{
			m_ExplorationMusicSource.volume = Profile.PlayerSettings.MusicVolume;
			m_shopMusic.volume = 0f;
		}
	}

    /// <summary>
    /// this != null uses Unity's overloaded comparison, so a destroyed mixer that is still
    /// subscribed schedules nothing. The strings must match the WithTrue and WithFalse method
    /// names, and the change takes effect 0.1 seconds later.
    /// </summary>
    private void DelayChangeShopMusicVolumes(bool isShopShown)
	{
	    if (this != null)
	    {
            if (isShopShown)
                Invoke("WithTrue", 0.1f);
            else
                Invoke("WithFalse", 0.1f);
        }
	}

	/// <summary>
	/// Scaled frame time is counted only while the shop source is audible. Once the count reaches
	/// the clip length, for example 90 for a 90-second track, the looping Music_NoiseOfShop clip
	/// takes over. The name check then stops the swap from repeating.
	/// </summary>
	public void Update()
	{
		if (m_shopMusic.volume > 0 && m_shopMusic.clip != null && m_shopMusic.clip.name != "Music_NoiseOfShop")
		{
			_shopClipTime += Time.deltaTime;
			if (_shopClipTime >= m_shopMusic.clip.length)
			{
				m_shopMusic.clip = _shopTracks.FirstOrDefault(x => x.name == "Music_NoiseOfShop");
				m_shopMusic.loop = true;
				m_shopMusic.Play();
			}
		}
	}

	private void WithTrue()
	{
		ChangeShopMusicVolumes(true);
	}

	private void WithFalse()
	{
		ChangeShopMusicVolumes(false);
	}

	private void CollectTracks()
	{
	}

	private void OnApplicationQuit()
	{
		SaveMusic();
	}

	/// <summary>
	/// The stored clip names are what EnableSound matches against list entries on the next start.
	/// </summary>
	public void SaveMusic()
	{
		PlayerPrefs.SetString("last_track_exploration", m_ExplorationMusicSource.clip.name);
		PlayerPrefs.SetString("last_track_battle", m_BattleMusicSource.clip.name);
	}

	/// <summary>
	/// A non-null CurrentMapData sends the volume to battle and silences exploration; otherwise
	/// exploration gets it and battle stays at zero.
	/// </summary>
	public override void ChangeVolume(float value)
	{
		if (CreateSingletonGameObject<GlobalGameController>.Instance.CurrentMapData != null)
		{
			m_BattleMusicSource.volume = value;
			m_ExplorationMusicSource.volume = 0;
		}
		else
		{
			if (m_ExplorationMusicSource != null)
				m_ExplorationMusicSource.volume = value;
			if (m_BattleMusicSource != null)
				m_BattleMusicSource.volume = 0;
		}
	}

	public override void DisableSound()
	{
		GlobalEventsController.Action_StartEvent -= startEvent;
	}

	private void startEvent(GlobalEventType type)
	{
		if (type == GlobalEventType.StartMainMenu)
		{
			Destroy(gameObject);
		}
		else if (type == GlobalEventType.StartSectorMap || type == GlobalEventType.ExitBattle)
		{
			StartCoroutine(startExploration());
		}
		else if (type == GlobalEventType.StartBattle)
		{
			StartCoroutine(startBattle());
		}
	}

	/// <summary>
	/// Each step raises battle and lowers exploration by 0.01 and waits 0.01 real seconds, so a
	/// music volume of 0.8 takes about 80 steps. The realtime waits keep the fade moving even when
	/// the time scale is zero. Exploration is set to exactly zero at the end.
	/// </summary>
	private IEnumerator startBattle()
	{
		while (m_BattleMusicSource.volume < Profile.PlayerSettings.MusicVolume)
		{
			m_BattleMusicSource.volume += 0.01f;
			m_ExplorationMusicSource.volume -= 0.01f;
			yield return new WaitForSecondsRealtime(0.01f);
		}
		m_ExplorationMusicSource.volume = 0;
	}

	/// <summary>
	/// Works like startBattle with the roles swapped: exploration fades up and battle fades down,
	/// and battle ends at zero.
	/// </summary>
	private IEnumerator startExploration()
	{
		while (m_ExplorationMusicSource.volume < Profile.PlayerSettings.MusicVolume)
		{
			m_ExplorationMusicSource.volume += 0.01f;
			m_BattleMusicSource.volume -= 0.01f;
			yield return new WaitForSecondsRealtime(0.01f);
		}
		m_BattleMusicSource.volume = 0;
	}

	public void OffAllMusic()
	{
		StartCoroutine(gameOverMusicVolume());
	}

	/// <summary>
	/// Exploration is cut at once, while battle fades out in steps of 0.01.
	/// </summary>
	private IEnumerator gameOverMusicVolume()
	{
		m_ExplorationMusicSource.volume = 0;
		while (m_BattleMusicSource.volume > 0)
		{
			m_BattleMusicSource.volume -= 0.01f;
			yield return new WaitForSecondsRealtime(0.01f);
		}
	}
}
