/*
 * Screen handlers that each clear RewardsController's SurrenderedShips list, in Awake and before
 * every action. Update keeps the AudioSource volume equal to the player's sound setting each
 * frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathCanvas : MonoBehaviour
{
    private AudioSource _source;
    void Awake()
    {
        RewardsController.Instance.SurrenderedShips.Clear();
        _source = GetComponent<AudioSource>();
    }
    public void LoadLevel(string name)
    {
        RewardsController.Instance.SurrenderedShips.Clear();
        SceneManager.LoadScene(name);
    }

    public void TryAgain()
    {
        RewardsController.Instance.SurrenderedShips.Clear();
        // TryAgain and Continue behave the same way and reload the last save through
        // SaveController.
        SaveController.Instance.LoadLast();
    }

    public void ExitGame()
    {
        RewardsController.Instance.SurrenderedShips.Clear();
        Application.Quit();
    }
    public void Continue()
    {
        RewardsController.Instance.SurrenderedShips.Clear();
        SaveController.Instance.LoadLast();
    }

    public void ClearData()
    {
        RewardsController.Instance.SurrenderedShips.Clear();
    }

    private void Update()
    {
        _source.volume = Profile.PlayerSettings.SoundVolume;
    }
}
