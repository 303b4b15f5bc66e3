/*
 * Base for game sound emitters. Each instance registers with the SoundController, gathers clips
 * from the inspector and from audio bundle names, and plays them in order or at random. Enabling
 * sets the source volume from the player's sound volume and divides it among registered objects
 * that hold the same clip. Playing a clip lowers other sources already playing that clip.
 * Subclasses hook EnableSound and DisableSound, which run from OnEnable and OnDisable.
 */
using System.Linq;
using UnityEngine;

public class SoundObject : MonoBehaviour
{
	[SerializeField] protected bool m_Random = false;

	/// <summary>
	/// List of sounds
	/// </summary>
	[SerializeField] public AudioClip[] m_AudioClips = new AudioClip[0];

	/// <summary>
	/// These names are loaded through DataLoader in Awake and added after the inspector clips; a
	/// name that loads nothing is skipped.
	/// </summary>
	[SerializeField] protected string[] m_AudioClipsFromAssets = new string[0];
	/// <summary>
	/// Volume of this sound
	/// </summary>
	[Range(0, 1)]
	[SerializeField] protected float m_volume = 1f;

	protected int currentClip = 0;

	[HideInInspector] public AudioSource audioSource;

	protected virtual void Awake()
	{
		audioSource = GetComponent<AudioSource>();

		CreateSingletonGameObject<SoundController>.Instance.AddSoundObject(this);

		SetAudioClips(m_AudioClips.ToList(), m_AudioClipsFromAssets);
	}

	/// <summary>
	/// Replaces m_AudioClips with the given list plus whatever loads from clipNames; with no
	/// arguments the result is an empty array.
	/// </summary>
	public virtual void SetAudioClips(System.Collections.Generic.List<AudioClip> clips = null, string[] clipNames = null)
	{
		if (clips == null)
			clips = new System.Collections.Generic.List<AudioClip>();

		if (clipNames != null)
		{
			foreach (string clipName in clipNames)
			{
				var clip = DataLoader.LoadAudioClip(clipName, AssetBundleType.audio);
				if (clip)
					clips.Add(clip);
			}
		}

		m_AudioClips = clips.ToArray();
	}

	protected void OnEnable()
	{
		EnableSound();
	}

	public virtual void EnableSound()
	{
		audioSource = GetComponent<AudioSource>();
		// A missing AudioSource is added at runtime with playOnAwake off, so it stays silent until
		// played.
		if (!audioSource)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.playOnAwake = false;
		}

		audioSource.volume = Profile.PlayerSettings.SoundVolume * m_volume;

		if(audioSource != null && CreateSingletonGameObject<SoundController>.Instance != null)
			if(audioSource.clip != null)
            {
				// The count includes this object, since it registered in Awake. With sound volume
				// 0.8, m_volume 1 and three objects on the same clip, the newly enabled one starts
				// at about 0.27.
				var isExists = CreateSingletonGameObject<SoundController>.Instance.CheckAudio(audioSource.clip.name, out var counter);
			    if(isExists && counter > 0)
                {
			        var currentVolume = audioSource.volume / counter;
					audioSource.volume = currentVolume;
                }
			}
	}

	protected void OnDisable()
	{
		DisableSound();
	}

	public virtual void DisableSound()
	{
	}

	/// <summary>
	/// This overload only switches the AudioSource component on or off; the parameterless
	/// EnableSound is the one that sets volume.
	/// </summary>
	public void EnableSound(bool enabled)
	{
		if (audioSource)
			audioSource.enabled = enabled;
	}

	public virtual void ChangeVolume(float value)
	{
		if (audioSource != null)
			audioSource.volume = value;
	}

	/// <summary>
	/// A single clip or a params array replaces the stored clips first; the array wins when both
	/// are given.
	/// </summary>
	public virtual void PlayAudioClip(AudioClip clip = null, params AudioClip[] clips)
	{
		int counter = 1;

		if (clip)
			m_AudioClips = new[] { clip };

		if (clips.Length > 0)
			m_AudioClips = clips;

		if (m_AudioClips == null || m_AudioClips.Length == 0)
		{
			return;
		}

		// In order mode currentClip wraps to 0 past the end, so with three clips the fourth call
		// plays clip 0 again.
		if (m_Random == false)
		{
			if (m_AudioClips.Length <= currentClip)
			{
				currentClip = 0;
			}

			audioSource.clip = m_AudioClips[currentClip];

			// Each playing source with the same clip is divided by 2, then 4, then 6 as counter
			// grows. This source is then reset to the plain sound volume, without m_volume.
			foreach (var item in CreateSingletonGameObject<SoundController>.Instance.SoundObjects)
			{
				if (item.audioSource.clip == audioSource.clip && item.audioSource.isPlaying)
				{
					item.audioSource.volume /= 2 * counter;
					counter++;
				}
			}

			audioSource.volume = Profile.PlayerSettings.SoundVolume;
			audioSource.Play();

			currentClip++;

			return;
		}

		// Random mode picks any index and never advances currentClip.
		audioSource.clip = m_AudioClips[Random.Range(0, m_AudioClips.Length)];
		foreach (var item in CreateSingletonGameObject<SoundController>.Instance.SoundObjects)
		{
			if (item.audioSource.clip == audioSource.clip && item.audioSource.isPlaying )
			
			{
				item.audioSource.volume /= 2 * counter;
				counter++;
			}
		}

		audioSource.volume = Profile.PlayerSettings.SoundVolume;
		audioSource.Play();
	}

	protected void StopAudioClip()
	{
		audioSource.Stop();
	}
}
