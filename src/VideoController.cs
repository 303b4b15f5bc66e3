/*
 * Plays named clips from a serialized list on the main camera and silences the music mixer while
 * they run. PlayVideo starts a one-shot clip. PlayEndVideo also writes the current volumes to
 * PlayerPrefs and CreditsController, remembers them, mutes the sound controller and arms the skip
 * flag. Each frame, Update checks playback. When an ending clip reaches its recorded length, or
 * the player presses Escape, Space or the left mouse button during an armed clip, LoadEndGameScene
 * restores the remembered volumes and loads the Credits scene. The object survives scene loads and
 * exposes itself through the static Instance.
 */
using UnityEngine;
using UnityEngine.Video;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine.SceneManagement;

public class VideoController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the most recently awakened controller is the one other classes reach.
    /// </summary>
    public static VideoController Instance;
    public VideoPlayer _videoPlayer;
    public AudioSource _audioPlayer;
    /// <summary>
    /// Clips are matched by asset name, and the first match wins.
    /// </summary>
    [SerializeField] List<VideoClip> _clips = new List<VideoClip>();
    /// <summary>
    /// Only PlayEndVideo sets this. Skip input acts only while it is true, and LoadEndGameScene
    /// clears it so a second press cannot load the scene again.
    /// </summary>
    bool _needToEnd;
    /// <summary>
    /// Captured in Awake and again in PlayEndVideo, before audio is muted, so LoadEndGameScene can
    /// write real values back.
    /// </summary>
    float _prevSoundValue;
    float _prevMusicValue;

    void Awake()
    {
        _prevSoundValue = Profile.PlayerSettings.SoundVolume;
        _prevMusicValue = Profile.PlayerSettings.MusicVolume;
        Instance = this;
        // контроллер не пропадает при перезапуске сцены
        // можно вызватть индексированный доступ из другого класса последующим вызовом <имя класса>.Instance.<свойство класса>
        DontDestroyOnLoad(gameObject);
        _videoPlayer = GetComponent<VideoPlayer>();
        _audioPlayer = GetComponent<AudioSource>();
    }

    void Start()
    {
    }

    public void PlayVideo(string name)
    {
        AudioSource audioPlayer = GetComponent<AudioSource>();
        if (audioPlayer)
        {
            audioPlayer.volume = Profile.PlayerSettings.MusicVolume;
        }
        // get video by name
        VideoClip video = _clips.FirstOrDefault(x => x.name == name);
        if (video)
        {
            _videoPlayer.gameObject.SetActive(true);
            _videoPlayer.clip = video;
            _videoPlayer.isLooping = false;
            if(MusicObjectMixer.Instance) {
                // Update re-mutes the mixer every frame while the clip plays.
                MusicObjectMixer.Instance.ChangeVolume(0);
            }
                
            // Update also reassigns this every frame, so the video follows whichever camera is
            // main after a scene change.
            _videoPlayer.targetCamera = Camera.main;
            _videoPlayer.Play();
        }
        else
        {
            var text = "Dont have video with name " + name;
            Debug.LogError(text);
        }
    }

    public void PlayEndVideo(string name)
    {
        AudioSource audioPlayer = GetComponent<AudioSource>();
        // if this is endding video - play anyway data by PlayerPrefs settings
        PlayerPrefs.SetFloat("Music_vol", Profile.PlayerSettings.MusicVolume);
        PlayerPrefs.SetFloat("Sound_vol", Profile.PlayerSettings.SoundVolume);
        CreditsController.MusicVolume = audioPlayer.volume = Profile.PlayerSettings.MusicVolume;
        CreditsController.SoundVolume = Profile.PlayerSettings.SoundVolume;
        if (audioPlayer)
        {
            audioPlayer.volume = Profile.PlayerSettings.MusicVolume;
        }

        // get video by name
        VideoClip video = _clips.FirstOrDefault(x => x.name == name);
        if (video)
        {
            _needToEnd = true;
            _videoPlayer.gameObject.SetActive(true);
            _videoPlayer.clip = video;
            _videoPlayer.isLooping = false;
            if (MusicObjectMixer.Instance)
                MusicObjectMixer.Instance.ChangeVolume(0);
            // These are the values LoadEndGameScene restores after the mute below.
            _prevSoundValue = Profile.PlayerSettings.SoundVolume;
            _prevMusicValue = Profile.PlayerSettings.MusicVolume;
            if (CreateSingletonGameObject<SoundController>.Instance)
            {
                CreateSingletonGameObject<SoundController>.Instance.SoundVolume(0);
                CreateSingletonGameObject<SoundController>.Instance.MusicVolume(0);
            }

            _videoPlayer.targetCamera = Camera.main;
            _videoPlayer.Play();

            // Length in seconds. For a 95.5 second clip, Update treats playback as finished once
            // _videoPlayer.time reaches 95.5.
            _videoLenght = (float)(video.length);
            StartCoroutine("ReachVideo");
        }
        else
        {
            var text = "Dont have video with name " + name;
            Debug.LogError(text);
        }
    }

    /// <summary>
    /// Stays zero until PlayEndVideo sets it.
    /// </summary>
    float _videoLenght;
    IEnumerator ReachVideo()
    {
        yield return new WaitForSeconds(_videoLenght);
    }

    void Update()
    {
        double currentPosition = _videoPlayer.time;

        // This check runs whether or not the player is playing, but only clips whose name contains
        // "Video_Ending" act on it. The return skips the rest of the frame's handling.
        if (currentPosition >= _videoLenght)
        {
            if (_videoPlayer.clip != null && _videoPlayer.clip.name.Contains("Video_Ending"))
            {
                MusicObjectMixer.Instance.gameObject.SetActive(false);
                Profile.PlayerSettings.SoundVolume = _prevSoundValue;
                Profile.PlayerSettings.MusicVolume = _prevMusicValue;
                _audioPlayer.volume = _prevMusicValue;
                _videoPlayer.Stop();
                PlayerProfile profile = Profile.PlayerSettings;
                LoadEndGameScene();
                return;
            }
        }

        if (_videoPlayer.isPlaying)
        {
            // Restores normal scaled time during playback, which WaitForSeconds and other
            // scaled-time logic depend on.
            Time.timeScale = 1;
            _videoPlayer.targetCamera = Camera.main;
            if (MusicObjectMixer.Instance != null)
            {
                MusicObjectMixer.Instance.ChangeVolume(0);
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Mouse0))
        {
            if (_needToEnd)
            {
                _videoPlayer.Stop();
                _needToEnd = false;
                LoadEndGameScene();
            }
        }

        // During the Introduction clip, the audio source follows the profile music volume every
        // frame, so settings changes apply at once.
        if (_videoPlayer.clip != null && _videoPlayer.clip.name.Contains("Introduction"))
        {
            _audioPlayer.volume = Profile.PlayerSettings.MusicVolume;
        }
    }

    /// <summary>
    /// Puts the remembered volumes back into the profile, and into the mixer and sound controller
    /// when the mixer exists, then loads Credits.
    /// </summary>
    void LoadEndGameScene()
    {
        Profile.PlayerSettings.SoundVolume = _prevSoundValue;
        Profile.PlayerSettings.MusicVolume = _prevMusicValue;
        if (MusicObjectMixer.Instance != null)
        {
            MusicObjectMixer.Instance.ChangeVolume(_prevMusicValue);
            CreateSingletonGameObject<SoundController>.Instance.SoundVolume(_prevSoundValue);
            CreateSingletonGameObject<SoundController>.Instance.MusicVolume(_prevMusicValue);
        }

        ReturnSound();
        _needToEnd = false;
        SceneManager.LoadScene("Credits");
    }

    void ReturnSound()
    {

    }
}
