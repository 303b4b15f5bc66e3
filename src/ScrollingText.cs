using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop's news line: it shows one news item of the news table, and NewsLabel names it, so the
/// shop music picks its track by it.
/// </summary>
public class ScrollingText : MonoBehaviour
{
    public static string NewsLabel;

    private void Start()
    {
        List<string> news = LocalizationManager.Instance.GetLocalizationCountByKey("news_");
        NewsLabel = news[Random.Range(0, news.Count)];
        GetComponent<Text>().text = LocalizationManager.GetString(NewsLabel);
    }
}
