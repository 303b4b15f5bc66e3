// Stand-in for the Unity engine: the art assets Sprite, Texture, Texture2D, Material, Shader and Font.
// Placeholders made by Resources are blank (a 100 x 100 pixel texture, a sprite of one world unit).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }

    public class Texture : Object
    {
        protected int texWidth = 100;

        protected internal Texture() { }

        public virtual int width { get { return texWidth; } set { texWidth = value; } }
    }

    public sealed class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// Both the height and the mip chain flag are ignored here, so only the width and format
        /// are kept; Unity's Texture2D stores the height and builds the mip levels as asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            texWidth = width; format = textureFormat;
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
    }

    public sealed class Sprite : Object
    {
        Texture2D tex;
        Rect spriteRect = new Rect(0f, 0f, 100f, 100f);
        Vector2 pivotPixels = new Vector2(50f, 50f);
        float ppu = 100f;

        Sprite() { }

        /// <summary>The sprite's texture; a placeholder sprite gets a blank one of its size.</summary>
        public Texture2D texture
        {
            get
            {
                if (tex == null) tex = new Texture2D((int)spriteRect.width, (int)spriteRect.height) { name = name };
                return tex;
            }
        }
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(spriteRect.width, spriteRect.height) / ppu;
                Vector2 center = (new Vector2(spriteRect.width, spriteRect.height) * 0.5f - pivotPixels) / ppu;
                return new Bounds(center, new Vector3(size.x, size.y, 0.2f));
            }
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        Shader() { }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            // Any non-empty name gets a shader here, made on first use and reused after; Unity's
            // Shader.Find returns null for a name that matches no shader.
            if (!found.TryGetValue(name, out Shader s) || !s) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>A material; nothing reads its properties back, so they are not kept.</summary>
    public class Material : Object
    {
        Material() { shader = Shader.Find("Standard"); }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            name = source.name;
            shader = source.shader;
        }

        public Shader shader { get; set; }

        public void SetTextureScale(string name, Vector2 value) { }
    }

    public sealed class Font : Object
    {
        Material fontMaterial;

        public Font() { }

        public Material material
        {
            get { return fontMaterial ?? (fontMaterial = new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" }); }
            set { fontMaterial = value; }
        }
    }
}
