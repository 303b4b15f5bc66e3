// Stand-in for the Unity engine: UnityEngine.UI.Text (the string and font settings kept; sizes estimated).
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [TextArea(3, 10)] [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_RichText = true;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MinSize = 10;
        [SerializeField] int m_MaxSize = 40;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] bool m_AlignByGeometry;

        protected Text() { }

        /// <summary>The string shown; null is kept as empty, as Unity does.</summary>
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
        public float pixelsPerUnit { get { return 1f; } }
        public override Texture mainTexture { get { return null; } }

        string Plain { get { return m_RichText ? Regex.Replace(m_Text, "<[^>]*>", "") : m_Text; } }

        /// <summary>An estimate: half the font size per character of the longest line.</summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Plain.Split('\n')) if (line.Length > longest) longest = line.Length;
                return longest * m_FontSize * 0.5f;
            }
        }
        /// <summary>An estimate: the lines times the font size and line spacing.</summary>
        public virtual float preferredHeight { get { return (Plain.Split('\n').Length) * m_FontSize * m_LineSpacing * 1.15f; } }
        public virtual float minWidth { get { return 0f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        public void FontTextureChanged() { }

        public override string ToString() { return name + " (Text: \"" + m_Text + "\")"; }
    }
}
