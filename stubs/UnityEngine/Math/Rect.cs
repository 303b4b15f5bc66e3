// Stand-in for the Unity engine: UnityEngine.Rect.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    // x, y, width and height are plain fields so that serialisers write exactly these four values.
    [Serializable]
    public struct Rect : IEquatable<Rect>, IFormattable
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);

        [JsonIgnore] public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
        [JsonIgnore] public Vector2 center { get => new Vector2(x + width / 2f, y + height / 2f); set { x = value.x - width / 2f; y = value.y - height / 2f; } }

        [JsonIgnore] public float xMin { get => x; set { float old = xMax; x = value; width = old - x; } }
        [JsonIgnore] public float yMin { get => y; set { float old = yMax; y = value; height = old - y; } }
        [JsonIgnore] public float xMax { get => x + width; set { width = value - x; } }
        [JsonIgnore] public float yMax { get => y + height; set { height = value - y; } }

        public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

        public bool Overlaps(Rect other) =>
            other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;

        public bool Equals(Rect other) => x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height);
        public override bool Equals(object other) => other is Rect r && Equals(r);
        public override int GetHashCode() => HashCode.Combine(x, y, width, height);

        public override string ToString() => ToString(null, null);
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F2";
            formatProvider ??= CultureInfo.InvariantCulture;
            return "(x:" + x.ToString(format, formatProvider) + ", y:" + y.ToString(format, formatProvider)
                + ", width:" + width.ToString(format, formatProvider) + ", height:" + height.ToString(format, formatProvider) + ")";
        }
    }
}
