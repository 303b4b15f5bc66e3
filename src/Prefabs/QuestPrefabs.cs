using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneBuilder;

/// <summary>
/// The quest window prefab (Quests/QuestCanvas), and the video controller that the quest moods
/// (loadvideo, endgamewithvideo) and the answer buttons use.
/// </summary>
public static class QuestPrefabs
{
    public const string QuestCanvasPath = "Quests/QuestCanvas";

    /// <summary>The video clips the quests name (loadvideo, endgamewithvideo).</summary>
    public static readonly string[] VideoClips = { "Video_Sector1_Briefing", "Video_Ending_Drift" };

    public static void Register()
    {
        Resources.RegisterPrefab(QuestCanvasPath, BuildQuestCanvas);
    }

    /// <summary>
    /// QuestCanvas on a Canvas: the figures (fuel, reputation, credits), the avatar, and the content
    /// block holding the text block template, whose answer button is cloned once per answer.
    /// </summary>
    static void BuildQuestCanvas(GameObject root)
    {
        root.name = "QuestCanvas";
        var rect = root.AddComponent<RectTransform>();
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasGroup>();
        var quest = root.AddComponent<QuestCanvas>();

        Set(quest, "m_avatar", Add<Image>("Avatar", rect, true));
        Set(quest, "_fuel", Label("Fuel", rect));
        Set(quest, "_reputation", Label("Reputation", rect));
        Set(quest, "_credits", Label("Credits", rect));

        var content = Make("Content", rect, true);
        ((RectTransform)content.transform).sizeDelta = new Vector2(600, 0);
        Set(quest, "_contentBlock", (RectTransform)content.transform);

        var block = Make("QuestTextBlock", content.transform, true);
        ((RectTransform)block.transform).sizeDelta = new Vector2(600, 200);
        var textBlock = block.AddComponent<QuestTextBlock>();
        Set(textBlock, "m_Text", Label("QuestText", block.transform));
        Set(textBlock, "m_imageBackground", (RectTransform)Add<Image>("Background", block.transform, true).transform);

        var answer = Button("Answer", block.transform, "");
        ((RectTransform)answer.transform).sizeDelta = new Vector2(600, 40);
        Add<Image>("Image", answer.transform, true);
        var questButton = answer.gameObject.AddComponent<QuestButton>();
        Set(questButton, "m_QuestBlock", textBlock);
        Set(questButton, "m_back", answer.GetComponent<Image>());
        answer.gameObject.AddComponent<AudioSource>().playOnAwake = false;
        var sound = answer.gameObject.AddComponent<SoundObjectGUIButton>();
        sound.m_AudioClips = new[] { Resources.Load<AudioClip>("ButtonHighlight"), Resources.Load<AudioClip>("ButtonPress") };
        answer.gameObject.AddComponent<EventTrigger>();
        answer.onClick.AddListener(questButton.PressQuestButton);
        Set(textBlock, "m_Button", answer);

        var quit = Button("Quit", block.transform, "Quit", textBlock.PressExitButton);
        quit.gameObject.SetActive(false);
        Set(textBlock, "m_QuitButton", quit);

        block.SetActive(false);
        Set(quest, "m_BaseTextBlock", textBlock);
    }

    /// <summary>
    /// The VideoController the main menu holds (it keeps itself across scenes, so the quests on the
    /// map and in battle find it), with a placeholder of each clip the quests name.
    /// </summary>
    public static VideoController VideoController()
    {
        var go = Make("VideoController");
        var player = go.AddComponent<VideoPlayer>();
        player.playOnAwake = false;
        go.AddComponent<AudioSource>().playOnAwake = false;
        var controller = go.AddComponent<VideoController>();
        var clips = new List<VideoClip>();
        foreach (string clip in VideoClips) clips.Add(Resources.Load<VideoClip>(clip));
        Set(controller, "_clips", clips);
        return controller;
    }
}
