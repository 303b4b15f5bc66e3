/*
 * Serializable classes mirror the quest JSON: QuestData holds Assets, and each conversation lists
 * dialog nodes joined by OutgoingLinks, each node with a Fields record. QuestDataLoader reads the
 * named file through DataLoader under the quests bundle type. It deserializes the file with
 * JsonBuilder, passing rules that rename JSON keys containing spaces to field names.
 */
using System;
using System.Diagnostics.Tracing;
using UnityEngine;
using Random = UnityEngine.Random;
using GameQuests;
using UnityEngine.Assertions;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace GameQuests
{
    /// <summary>
    /// Класс описывающий джсон файл
    /// </summary>

    #region json template

    [Serializable]
    public class Conversations
    {
        public int ID;
        public int ConversationID;
        public bool IsRoot;
        public DialogNodes[] DialogNodes;
        public Fields Fields;
    }

    [Serializable]
    public class DialogNodes
    {
        public int ID;
        /// <summary>
        /// QuestCanvas looks targets up by ID in the first conversation and treats link order as
        /// answer order.
        /// </summary>
        public OutgoingLinks[] OutgoingLinks;
        public int ConversationID;
        public bool IsRoot;
        public bool IsGroup;
        public Fields Fields;
    }

    [Serializable]
    public class OutgoingLinks
    {
        public int OriginDialogID;
        public int DestinationDialogID;
    }

    [Serializable]
    public class Fields
    {
        public string Name;
        public string Title;
        public string Description;
        public int Act;
        public int Chapter;
        /// <summary>
        /// QuestCanvas passes Mood to MoodCommands each time the node is reached.
        /// </summary>
        public string Mood;
        public int Actor;
        public int Conversant;
        /// <summary>
        /// DialogueText is shown unless the main language is "RU", in which case RUS is shown.
        /// QuestTextBlock reads Description as answer conditions.
        /// </summary>
        public string MenuText;
        public string DialogueText;
        public string RUS;
    }

    [Serializable]
    public class QuestData
    {
        public string Title;
        public Assets Assets;
    }

    [Serializable]
    public class Assets
    {
        public Actors[] Actors;
        public Items[] Items;
        public Locations[] Locations;
        public Conversations[] Conversations;
    }

    [Serializable]
    public class Actors
    {
        public int ID;
        public Fields Fields;
    }

    [Serializable]
    public class Items
    {
        public int ID;
        public Fields Fields;
    }

    [Serializable]
    public class Locations
    {
        public int ID;
        public Fields Fields;
    }

    [Serializable]
    public class UserVariables
    {
    }

    #endregion
}

public static class QuestDataLoader
{
    /// <summary>
    /// Загружает данные о квесте
    /// </summary>
    /// <param name="_name"> Имя квеста </param>
    /// <returns> Данные квеста </returns>
    public static QuestData LoadQuestData(string _name)
    {
        var textAsset = DataLoader.LoadDataFile(_name, AssetBundleType.quests, "Quests/QuestTemplate");
        QuestData data = null;
        // With data null, the result is whatever JsonBuilder returns.
        data = JsonBuilder.LoadData(data, textAsset,GetReplacementRules());

        return data;
    }

    /// <summary>
    /// Описывает правила подмены полей в джсон файлах.
    /// </summary>
    /// <returns> Массив правил </returns>
    public static StringReplacementRules[] GetReplacementRules()
    {
        // Each rule pairs a JSON key that contains a space with a field name of these classes,
        // e.g. "Dialogue Text" with DialogueText.
        StringReplacementRules[] rules = new StringReplacementRules[3];
        rules[0] = new StringReplacementRules("Menu Text", "MenuText");
        rules[1] = new StringReplacementRules("Dialogue Text", "DialogueText");
        rules[2] = new StringReplacementRules("Primary Race", "PrimaryRace");
        return rules;
    }
}
