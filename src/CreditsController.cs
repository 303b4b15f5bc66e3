using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Credits scene: scrolls the credits text up with the music at the volumes handed over by
/// the main menu or the end video, then returns to the main menu.
/// </summary>
public class CreditsController : MonoBehaviour
{
    public static float MusicVolume = 1f;
    public static float SoundVolume = 1f;

    [SerializeField] private RectTransform _content;
    [SerializeField] private AudioSource _music;
    [SerializeField] private float _speed = 50f;
    [SerializeField] private float _endPosition = 1000f;

    private void Start()
    {
        if (_music)
        {
            _music.volume = MusicVolume;
            _music.Play();
        }
    }

    private void Update()
    {
        _content.anchoredPosition += Vector2.up * _speed * Time.deltaTime;
        if (_content.anchoredPosition.y >= _endPosition)
        {
            enabled = false;
            SceneManager.LoadScene(0);
        }
    }
}
