// Stand-in for the Unity engine: the art assets Sprite, Texture, Texture2D, RenderTexture, Material, Shader and Font.
// Placeholders made by Resources are blank (a 100 x 100 pixel texture, a sprite of one world unit).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, DefaultHDR = 9 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }

    public class Texture : Object
    {
        protected int texWidth = 100, texHeight = 100;

        protected internal Texture() { }

        public virtual int width { get { return texWidth; } set { texWidth = value; } }
        public virtual int height { get { return texHeight; } set { texHeight = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize { get { return new Vector2(1f / Math.Max(1, width), 1f / Math.Max(1, height)); } }
    }

    public sealed class Texture2D : Texture
    {
        Color[] pixels;

        Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            texWidth = width; texHeight = height; format = textureFormat;
            pixels = new Color[Math.Max(0, width * height)];
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public bool isReadable { get { return true; } }
        public int mipmapCount { get { return 1; } }

        public static Texture2D whiteTexture { get { return Filled(Color.white); } }
        public static Texture2D blackTexture { get { return Filled(Color.black); } }
        static Texture2D Filled(Color c)
        {
            var t = new Texture2D(4, 4);
            for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = c;
            return t;
        }

        Color[] Pixels()
        {
            if (pixels == null || pixels.Length != width * height) pixels = new Color[Math.Max(0, width * height)];
            return pixels;
        }

        int Index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Repeat)
            {
                x = ((x % width) + width) % width; y = ((y % height) + height) % height;
            }
            else { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); }
            return y * width + x;
        }

        public void SetPixel(int x, int y, Color color) { if (width > 0 && height > 0) Pixels()[Index(x, y)] = color; }
        public Color GetPixel(int x, int y) { return width > 0 && height > 0 ? Pixels()[Index(x, y)] : Color.clear; }
        public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * width), (int)(v * height)); }
        public void SetPixels(Color[] colors)
        {
            Color[] p = Pixels();
            Array.Copy(colors, p, Math.Min(colors.Length, p.Length));
        }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color[] GetPixels() { return (Color[])Pixels().Clone(); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    result[j * blockWidth + i] = GetPixel(x + i, y + j);
            return result;
        }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public bool Resize(int width, int height) { texWidth = width; texHeight = height; pixels = null; return true; }
        public bool Reinitialize(int width, int height) { return Resize(width, height); }
    }

    public sealed class RenderTexture : Texture
    {
        RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { texWidth = width; texHeight = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool IsCreated() { return true; }
        public bool Create() { return true; }
        public void Release() { }
        public void DiscardContents() { }
        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0) { return new RenderTexture(width, height, depthBuffer); }
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        Texture2D tex;
        Rect spriteRect = new Rect(0f, 0f, 100f, 100f);
        Vector2 pivotPixels = new Vector2(50f, 50f);
        float ppu = 100f;
        Vector4 spriteBorder;

        Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite
            {
                tex = texture,
                spriteRect = rect,
                pivotPixels = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                ppu = pixelsPerUnit <= 0f ? 100f : pixelsPerUnit,
                spriteBorder = border,
            };
        }

        /// <summary>The sprite's texture; a placeholder sprite gets a blank one of its size.</summary>
        public Texture2D texture
        {
            get
            {
                if (tex == null) tex = new Texture2D((int)spriteRect.width, (int)spriteRect.height) { name = name };
                return tex;
            }
        }
        public Rect rect { get { return spriteRect; } }
        public Rect textureRect { get { return spriteRect; } }
        public Vector2 textureRectOffset { get { return Vector2.zero; } }
        public Vector2 pivot { get { return pivotPixels; } }
        public float pixelsPerUnit { get { return ppu; } }
        public Vector4 border { get { return spriteBorder; } }
        public bool packed { get { return false; } }
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(spriteRect.width, spriteRect.height) / ppu;
                Vector2 center = (new Vector2(spriteRect.width, spriteRect.height) * 0.5f - pivotPixels) / ppu;
                return new Bounds(center, new Vector3(size.x, size.y, 0.2f));
            }
        }
        public Vector2[] vertices
        {
            get
            {
                Bounds b = bounds;
                return new[] { new Vector2(b.min.x, b.min.y), new Vector2(b.min.x, b.max.y), new Vector2(b.max.x, b.max.y), new Vector2(b.max.x, b.min.y) };
            }
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        Shader() { }

        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!found.TryGetValue(name, out Shader s) || !s) found[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
        internal static string IdToName(int id)
        {
            foreach (var pair in ids) if (pair.Value == id) return pair.Key;
            return "#" + id;
        }
        public bool isSupported { get { return true; } }
        public int renderQueue { get { return 2000; } }
    }

    /// <summary>A material's named properties, kept in dictionaries.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();

        Material() { shader = Shader.Find("Standard"); }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public string[] shaderKeywords { get { return new List<string>(keywords).ToArray(); } set { keywords.Clear(); if (value != null) keywords.UnionWith(value); } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

        T Get<T>(string name, T fallback) { return properties.TryGetValue(name, out object v) && v is T t ? t : fallback; }

        public bool HasProperty(string name) { return properties.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        public bool HasProperty(int nameID) { return HasProperty(Shader.IdToName(nameID)); }

        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetColor(int nameID, Color value) { SetColor(Shader.IdToName(nameID), value); }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : new Color(0f, 0f, 0f, 0f)); }
        public Color GetColor(int nameID) { return GetColor(Shader.IdToName(nameID)); }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public void SetFloat(int nameID, float value) { SetFloat(Shader.IdToName(nameID), value); }
        public float GetFloat(string name) { return Get(name, 0f); }
        public float GetFloat(int nameID) { return GetFloat(Shader.IdToName(nameID)); }
        public void SetInt(string name, int value) { properties[name] = (float)value; }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public void SetVector(string name, Vector4 value) { properties[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public void SetTexture(int nameID, Texture value) { SetTexture(Shader.IdToName(nameID), value); }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public Texture GetTexture(int nameID) { return GetTexture(Shader.IdToName(nameID)); }
        public void SetTextureOffset(string name, Vector2 value) { properties[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { properties[name + "_ST.scale"] = value; }
        public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
        public void CopyPropertiesFromMaterial(Material source)
        {
            foreach (var pair in source.properties) properties[pair.Key] = pair.Value;
            keywords.UnionWith(source.keywords);
        }
    }

    public sealed class Font : Object
    {
        Material fontMaterial;

        public Font() { }
        public Font(string name) { this.name = name; }

        public Material material
        {
            get { return fontMaterial ?? (fontMaterial = new Material(Shader.Find("GUI/Text Shader")) { name = "Font Material" }); }
            set { fontMaterial = value; }
        }
        public int fontSize { get; set; } = 16;
        public bool dynamic { get { return true; } }
        public int lineHeight { get { return fontSize; } }
        public string[] fontNames { get; set; } = new string[0];
        public bool HasCharacter(char c) { return true; }
        public void RequestCharactersInTexture(string characters) { }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
        public static string[] GetOSInstalledFontNames() { return new string[0]; }
    }
}
