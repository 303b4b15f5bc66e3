// Stand-in for the Unity engine: UnityEngine.Bounds.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    // An axis-aligned box stored as centre and half-size; both are plain fields so serialisers write only them.
    [Serializable]
    public struct Bounds : IEquatable<Bounds>, IFormattable
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        [JsonIgnore] public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
        [JsonIgnore] public Vector3 min { get => center - extents; set => SetMinMax(value, max); }
        [JsonIgnore] public Vector3 max { get => center + extents; set => SetMinMax(min, value); }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            extents = (max - min) * 0.5f;
            center = min + extents;
        }

        public void Encapsulate(Vector3 point) => SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

        public void Expand(float amount) { extents += new Vector3(amount, amount, amount) * 0.5f; }

        public bool Equals(Bounds other) => center.Equals(other.center) && extents.Equals(other.extents);
        public override bool Equals(object other) => other is Bounds b && Equals(b);
        public override int GetHashCode() => HashCode.Combine(center, extents);

        public override string ToString() => ToString(null, null);
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (string.IsNullOrEmpty(format)) format = "F2";
            formatProvider ??= CultureInfo.InvariantCulture;
            return "Center: " + center.ToString(format, formatProvider) + ", Extents: " + extents.ToString(format, formatProvider);
        }
    }
}
