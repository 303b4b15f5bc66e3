/*
 * A quest window that pauses game time while it is open. StartQuest loads the quest data and runs
 * the mood commands of the start node. buildNextQuestBlock then clones the template block, filling
 * it with the node's text and the answers found behind its first link. Each click reaches
 * SetAnswer through Instance, which walks the dialog graph, running mood commands that may
 * redirect to another node. SetAnswer then either ends the quest with a final block or replaces
 * the shown blocks. Each frame, Update refreshes resource counters and removes duplicate canvases.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GameQuests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Класс холла квеста.
/// </summary>
public class QuestCanvas : MonoBehaviour
{
    [SerializeField]
    private QuestTextBlock m_BaseTextBlock;
    /// <summary>
    /// Starts as the inactive template, then tracks the latest clone; new blocks are placed
    /// relative to it.
    /// </summary>
    private QuestTextBlock currentTextBlock;
    
    /// <summary>
    /// Each canvas sets Instance as it is enabled, and Update resets it to the first canvas found.
    /// QuestTextBlock sends clicks through it.
    /// </summary>
    public static QuestCanvas Instance;
    
    [SerializeField]
    private RectTransform _contentBlock;
    [SerializeField]
    private Scrollbar _scrollbar;
    [SerializeField]
    private Image m_avatar;


    private string rewardText;

    private int currentNodeID;
    private QuestData data;
    [SerializeField] private Text _fuel;
    [SerializeField] private Text _reputation;
    [SerializeField] private Text _credits;

    private AudioSource QuestAudio;

    public int Index { get; private set; }

    /// <summary>
    /// Counts enables across all canvases, so a canvas enabled later gets a larger Index.
    /// </summary>
    public static int INDEXER = 0;

    void OnEnable()
    {
        
        INDEXER++;
        Index = INDEXER;
        
        gameObject.name = "questCanvas =  " + Index;
        
        Instance = this;
        currentTextBlock = m_BaseTextBlock;
        m_BaseTextBlock.gameObject.SetActive(false);
        GetComponent<Canvas>().worldCamera = Camera.main;
        // Update keeps time at 0, and OnDestroy restores it to 1.
        Time.timeScale = 0;
    }

    public void Awake()
    {
        QuestAudio = gameObject.AddComponent<AudioSource>();
        QuestAudio.playOnAwake = false;
    }

    public void PlayQuestSound(AudioClip clip)
    {
        QuestAudio.clip = clip;   
        QuestAudio.Play();
    }
    void Update()
    {

        if (QuestAudio)
        {
            // The volume follows the player setting each frame, even while time is paused.
            QuestAudio.volume = Profile.PlayerSettings.SoundVolume;
        }
        
        _fuel.text = Profile.SaveGameData.Fuel.ToString();
        _credits.text = Profile.SaveGameData.PlayerMoney.ToString();
        _reputation.text = Profile.SaveGameData.PlayerReputation.ToString();

        // Canvases are compared in adjacent pairs, and the one with the larger Index is destroyed,
        // so Index 3 and 5 leaves 3. FindObjectsOfType returns only active objects, and Destroy
        // takes effect after the frame.
        List<QuestCanvas> questCanvases = new List<QuestCanvas>();
        questCanvases.AddRange(FindObjectsOfType<QuestCanvas>());
        
        if (questCanvases.Count >= 2)
        {
            for (int i = 0; i < questCanvases.Count-1; i++)
            {
                if (questCanvases[i].Index > questCanvases[i+1].Index)
                {
                    Destroy(questCanvases[i].gameObject);
                }
                else
                {
                    Destroy(questCanvases[i+1].gameObject);
                }
            }
        }
        Instance = questCanvases[0];
        Time.timeScale = 0;
    }

    /// <summary>
    /// Clears Instance, resumes time, hides every star point's container, calls each star point's
    /// OnMouseExit, and saves achievements.
    /// </summary>
    void OnDestroy()
    {
        Instance = null;
        Time.timeScale = 1f;
        var starpoints = FindObjectsOfType<StarPoint>();
        foreach (var starPoint in starpoints)
        {
            starPoint.m_container.SetActive(false);
            starPoint.OnMouseExit();
        }
        SaveController.Instance.SaveAchievements();
    }

    /// <summary>
    /// Старт нашего приключения
    /// </summary>
    public void StartQuest(string name = "TestQuest", int id = 1)
    {
        var textAsset = DataLoader.LoadDataFile(name, AssetBundleType.quests, "Quests/QuestTemplate");
        // data goes in with its current value and is replaced by the loader's result.
        data = JsonBuilder.LoadData(data, textAsset, QuestDataLoader.GetReplacementRules());
        if (data == null)
        {
            print("Quest " + name + " not loaded");
            return;
        }
        // SuspendQuest uses Title as the key for the suspended quest.
        data.Title = name;
        currentNodeID = id;
        // The mood commands return the id to continue from, which can differ from the one passed
        // in.
        currentNodeID = MoodCommands.ExecuteMoodCommands(getNode(currentNodeID).Fields.Mood, currentNodeID);

        buildNextQuestBlock(true);
        // Starting a quest by name clears any suspension stored under that name and saves at once.
        Profile.RemoveSuspendedQuest(name);
        Profile.SaveGame();
    }

    public void SetAvatar(string imageName)
    {
        Sprite sprite = DataLoader.LoadSprite(imageName, AssetBundleType.quests);
        
        if (sprite != null)
        {
            m_avatar.sprite = sprite;
        }
        else
        {
            Debug.Log("Cannot load image!");
        }
    }

    /// <summary>
    /// Стартует квест, принимая в себя данные по нужному нам событию 
    /// </summary>
    /// <param name="_data"> Данные по квесту </param>
    /// <param name="name"> имя квеста </param>
    public void StartQuest(QuestData _data, string name)
    {
        data = _data;
        data.Title = name;
        currentNodeID = 1;
        currentNodeID = MoodCommands.ExecuteMoodCommands(getNode(currentNodeID).Fields.Mood, currentNodeID);
        buildNextQuestBlock(true);
    }

    /// <summary>
    /// Ответ игрока
    /// </summary>
    /// <param name="text"> Кнопка </param>
    /// <param name="nm"> номер кнопочки </param>
    public void SetAnswer(string text, int nm)
    {
        currentNodeID = getNode(currentNodeID).OutgoingLinks[0].DestinationDialogID; 
        currentNodeID = MoodCommands.ExecuteMoodCommands(getNode(currentNodeID).Fields.Mood, currentNodeID);
        currentNodeID = getNode(currentNodeID).OutgoingLinks[nm].DestinationDialogID;
        currentNodeID = MoodCommands.ExecuteMoodCommands(getNode(currentNodeID).Fields.Mood, currentNodeID);
        if (MoodCommands.CheckBreakNode(getNode(currentNodeID)))
        {
            buildFinalQuestBlock(true);
            return;
        }
        currentNodeID = getNode(currentNodeID).OutgoingLinks[0].DestinationDialogID;
        currentNodeID = MoodCommands.ExecuteMoodCommands(getNode(currentNodeID).Fields.Mood, currentNodeID);

        if (getNode(currentNodeID).IsGroup)
        {
            
            currentNodeID = getNode(currentNodeID).OutgoingLinks[0].DestinationDialogID;
            currentNodeID = MoodCommands.ExecuteMoodCommands(getNode(currentNodeID).Fields.Mood, currentNodeID);
        }

        if (getNode(currentNodeID).OutgoingLinks.Length == 0)
        {
            
            buildFinalQuestBlock(false);
            return;
        }

        for (int i = 0; i < _contentBlock.transform.childCount; i++)
        {
            Transform t = _contentBlock.transform.GetChild(i);
            if (t.gameObject.activeInHierarchy)
            {
                // Hidden at once, so the new block's content height leaves it out.
                t.gameObject.SetActive(false);
                Destroy(t.gameObject);
            }
        }

        buildNextQuestBlock(true);
    }

    /// <summary>
    /// A start block keeps the current block's position; any other block is placed 0.75 units below
    /// the current block's answer button.
    /// </summary>
    private void buildNextQuestBlock(bool isStart)
    {
        Transform _textBlockTransform = currentTextBlock.transform;
        GameObject newBlock = Instantiate(m_BaseTextBlock.gameObject, _textBlockTransform.position, _textBlockTransform.rotation,
            _textBlockTransform.parent);

        newBlock.SetActive(true);

        if (!isStart)
        {
            var position = currentTextBlock.Button.gameObject.transform.position;
            position.y -= 0.75f;
            newBlock.transform.position = position;
        }
        currentTextBlock = newBlock.GetComponent<QuestTextBlock>();
        
        
        string text = loadQuestText(currentNodeID);

        int answersNodeID = currentNodeID;
        // The answers are the targets of this node's links, and their order gives the button
        // numbers that SetAnswer later uses as OutgoingLinks indexes.
        answersNodeID = getNode(currentNodeID).OutgoingLinks[0].DestinationDialogID;
        
        
        string[] btnText = loadQuestAnswers(answersNodeID);
        string[] descriptions = loadQuestDescriptions(answersNodeID);
           
        currentTextBlock.SetTextBlock(text + rewardText, btnText, descriptions);
        // Reward text appears once, in the next block built.
        rewardText = string.Empty;
        
        // The total is 50, plus each active block's height and each of its buttons' heights, each
        // with 20 added, then times 1.5. One block 200 high with two buttons 60 high gives (50 +
        // 220 + 80 + 80) × 1.5 = 645.
        float size = 50f;
        QuestTextBlock[] blocks = _contentBlock.GetComponentsInChildren<QuestTextBlock>();
        int len = blocks.Length;
        for (int i = 0; i < len; i++)
        {
            size += blocks[i].GetComponent<RectTransform>().sizeDelta.y;
            size += 20;
            QuestButton[] buttons = blocks[i].GetComponentsInChildren<QuestButton>();
            foreach (var btn in buttons)
            {
                size += btn.GetComponent<RectTransform>().sizeDelta.y;
                size += 20;
            }
        }

        RectTransform _contentRect = _contentBlock.GetComponent<RectTransform>();
         _contentRect.sizeDelta = new Vector2(_contentRect.sizeDelta.x, size * 1.5f);
    }

    /// <summary>
    /// Places the clone 100 units below the current answer button. When isPlayerEnd is true, the
    /// clone keeps the template's content.
    /// </summary>
    private void buildFinalQuestBlock(bool isPlayerEnd)
    {
        Transform _textBlockTransform = currentTextBlock.transform;
        GameObject newBlock = Instantiate(m_BaseTextBlock.gameObject, _textBlockTransform.position, _textBlockTransform.rotation,
            _textBlockTransform.parent);

        newBlock.SetActive(true);
        {
            var position = currentTextBlock.Button.gameObject.transform.position;
            position.y -= 100f;
            newBlock.transform.position = position;
        }

        currentTextBlock = newBlock.GetComponent<QuestTextBlock>();
        if (!isPlayerEnd)
        {
            string text = loadQuestText(currentNodeID);
            currentTextBlock.SetFinalBlock(text);
        }
    }

    /// <summary>
    /// The node behind link 0 of the current node is stored as the resume id under the quest title.
    /// The method then records a global event, saves, notifies the star map if one exists, and
    /// closes the window.
    /// </summary>
    public void SuspendQuest(string _data)
    {
        Profile.AddSuspendedQuest(data.Title,
            getNode(currentNodeID).OutgoingLinks[0].DestinationDialogID);
        Profile.AddGlobalEvent(_data, data.Title);
        Profile.SaveGame();
        if (StarMapController.Instance)
        {
            StarMapController.Action_OnEventEnded();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Выйти с квеста
    /// </summary>
    public void ExitQuest()
    {
        if (!StarMapController.Instance)
        {
            SceneManager.LoadScene("GeneralMap");
        }
        else
        {
            StarMapController.Action_OnEventEnded();
        }
        Destroy(gameObject);
    }

    public void CloseQuestWindow()
    {
        // Hidden at once, so a canvas opened in the same frame (the continue mood) is not taken
        // for a duplicate and destroyed by Update.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    // Загрузка квестовых текстов
    private string loadQuestText(int id)
    {
        string text = string.Empty;
        DialogNodes node = getNode(id);
        if (node == null) return string.Empty;
        if (LocalizationManager.Instance.MainLanguage == "RU")
        {
            text = node.Fields.RUS;
        }
        else
        {
            text = node.Fields.DialogueText;
        }
        return text;
    }

    /// <summary>
    /// Returns one text per link of node id, in link order, with the same language choice as
    /// loadQuestText.
    /// </summary>
    private string[] loadQuestAnswers(int id)
    {
        List<string> texts = new List<string>();
        List<int> outNumbers = new List<int>();
        foreach (var outgoing in getNode(id).OutgoingLinks)
        {
            outNumbers.Add(outgoing.DestinationDialogID);
        }

        foreach (var n in outNumbers)
        {
            if (LocalizationManager.Instance.MainLanguage == "RU")
            {
                texts.Add(getNode(n).Fields.RUS);
            }
            else
            {
                texts.Add(getNode(n).Fields.DialogueText);
            }
        }

        return texts.ToArray();
    }

    /// <summary>
    /// Keeps the order of loadQuestAnswers, so descriptions[i] belongs to answer i.
    /// </summary>
    private string[] loadQuestDescriptions(int id)
    {
        List<string> texts = new List<string>();
        List<int> outNumbers = new List<int>();
        foreach (var outgoing in getNode(id).OutgoingLinks)
        {
            outNumbers.Add(outgoing.DestinationDialogID);
        }

        foreach (var n in outNumbers)
        {
            texts.Add(getNode(n).Fields.Description);
        }

        return texts.ToArray();
    }

    /// <summary>
    /// Searches only the first conversation, and returns null when no node has the id.
    /// </summary>
    private DialogNodes getNode(int id)
    {
        foreach (var node in data.Assets.Conversations[0].DialogNodes)
        {
            if (node.ID == id)
            {
                return node;
            }
        }

        return null;
    }

    /// <summary>
    /// Replaces any reward text that has not yet been shown.
    /// </summary>
    public void AddRewardText(string txt)
    {
        rewardText = txt;
    }
}
