/*
 * Handles one answer button of the quest dialog. When pressed, it removes its pointer trigger,
 * greys itself out, plays its click clip through the quest canvas and passes its Number to the
 * QuestTextBlock. Every frame it also mutes its sound while a video is playing and restores the
 * player's sound volume otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class QuestButton : MonoBehaviour
{

    /// <summary>
    /// Index handed to QuestTextBlock.PressQuestButton to tell which choice was pressed.
    /// </summary>
    [HideInInspector]
    public int Number;
    [SerializeField]
    private QuestTextBlock m_QuestBlock;
    [SerializeField]
    private Image m_back;
    Button _button;
	SoundObjectGUIButton _sound;

    void Awake()
    {
        _button = GetComponent<Button>();
		_sound = GetComponent<SoundObjectGUIButton>();
    }

    public void PressQuestButton()
    {

        var trigger = GetComponent<EventTrigger>();
        if (trigger)
        {
            // Removing the EventTrigger stops its pointer callbacks on the used button.
            Destroy(trigger);
        }
        var imgs = GetComponentsInChildren<Image>();
        // Only the first child Image that is not on this object is destroyed, because the loop
        // breaks after it.
        foreach (var img in imgs)
        {
            if (img.gameObject == gameObject)
            {
                continue;
            }
            Destroy(img.gameObject);
            break;
        }

        var text = GetComponentInChildren<Text>();
        if (text)
        {
            text.color = new Color(0.6f, 0.6f, 0.6f);
            m_back.enabled = false;
        }

        AudioSource audioSource = gameObject.AddComponent<AudioSource>();

		SoundObjectGUIButton buttonSound = GetComponent<SoundObjectGUIButton>();
		// Reading index 1 needs the button's sound to hold at least two clips.
		if (buttonSound != null &&  buttonSound.m_AudioClips[1] != null)
		{
			QuestCanvas.Instance.PlayQuestSound(buttonSound.m_AudioClips[1]);
		}

		m_QuestBlock.PressQuestButton(Number);

    }
    /// <summary>
    /// Для мутирования мелодий после запуска видео
    /// </summary>
    void Update () {
	if (VideoController.Instance._videoPlayer != null) 
		{
			if (VideoController.Instance._videoPlayer.isPlaying == true) 
			{
				this._sound.audioSource.volume = 0f;
			}
		else
			{
				this._sound.audioSource.volume = Profile.PlayerSettings.SoundVolume;
			}
	    }
	}
}
