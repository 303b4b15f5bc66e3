// Stand-in for the Unity engine: UnityEngine.UI.Text (the string kept).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [TextArea(3, 10)] [SerializeField] protected string m_Text = string.Empty;

        protected Text() { }

        /// <summary>The string shown; null is kept as empty, as Unity does.</summary>
        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }

        public override string ToString() { return name + " (Text: \"" + m_Text + "\")"; }
    }
}
