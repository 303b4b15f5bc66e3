// Stand-in for the Unity engine: UnityEngine.TextMesh (3D text, kept as data) with TextAnchor.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        string content = "Hello World";

        public string text { get { return content; } set { content = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public Color color { get; set; } = Color.white;
    }
}
