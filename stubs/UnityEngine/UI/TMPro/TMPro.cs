// Stand-in for the Unity engine: the TMPro (TextMesh Pro) types the scripts use: TMP_Text with
// TextMeshProUGUI and TextMeshPro, TMP_FontAsset and the option enums. The text and settings are kept.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224,
        Converted = 65535
    }

    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }

    public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

    public abstract class TMP_Asset : ScriptableObject
    {
        public int hashCode;
        public Material material;
    }

    public class TMP_FontAsset : TMP_Asset { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected float m_fontSizeMin = 18f;
        [SerializeField] protected float m_fontSizeMax = 72f;
        [SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected float m_characterSpacing;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; } }
        public bool enableWordWrapping { get { return m_enableWordWrapping; } set { m_enableWordWrapping = value; } }
        public bool richText { get { return m_isRichText; } set { m_isRichText = value; } }
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { m_enableAutoSizing = value; } }
        public float fontSizeMin { get { return m_fontSizeMin; } set { m_fontSizeMin = value; } }
        public float fontSizeMax { get { return m_fontSizeMax; } set { m_fontSizeMax = value; } }
        public TextOverflowModes overflowMode { get { return m_overflowMode; } set { m_overflowMode = value; } }
        public virtual Vector4 margin { get { return m_margin; } set { m_margin = value; } }
        public float characterSpacing { get { return m_characterSpacing; } set { m_characterSpacing = value; } }
        public float lineSpacing { get { return m_lineSpacing; } set { m_lineSpacing = value; } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; } }
        public Color32 faceColor { get { return color; } set { color = value; } }
        public bool isTextOverflowing { get { return false; } }
        public float preferredWidth { get { return m_text.Length * m_fontSize * 0.5f; } }
        public float preferredHeight { get { return m_text.Split('\n').Length * m_fontSize * 1.2f; } }

        public void SetText(string sourceText) { text = sourceText; }
        public void SetText(string sourceText, bool syncTextInputBox) { text = sourceText; }
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
        public Vector2 GetPreferredValues() { return new Vector2(preferredWidth, preferredHeight); }

        public override string ToString() { return name + " (TMP: \"" + m_text + "\")"; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>The world-space text (drawn by a renderer in Unity).</summary>
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }
}
