using UnityEngine;

/// <summary>
/// The news line: NewsLabel names the current news, and the shop music picks its track by it.
/// </summary>
public class ScrollingText : MonoBehaviour
{
    public static string NewsLabel;
}
