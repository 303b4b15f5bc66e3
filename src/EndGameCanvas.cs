using UnityEngine;

/// <summary>
/// The end of game screen, shown by the endgamewithvideo mood command.
/// </summary>
public class EndGameCanvas : MonoBehaviour
{
    public static EndGameCanvas Instance;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }
}
