// Stand-in for the Unity engine: UnityEngine.AnimationCurve, Gradient and their keys, evaluated linearly.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] keyArray;

        public AnimationCurve() { keyArray = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { keyArray = keys == null ? new Keyframe[0] : keys.OrderBy(k => k.time).ToArray(); }

        public Keyframe[] keys { get { return (Keyframe[])keyArray.Clone(); } set { keyArray = value == null ? new Keyframe[0] : value.OrderBy(k => k.time).ToArray(); } }
        public int length { get { return keyArray.Length; } }
        public Keyframe this[int index] { get { return keyArray[index]; } }
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key)
        {
            keyArray = keyArray.Append(key).OrderBy(k => k.time).ToArray();
            return Array.IndexOf(keyArray, key);
        }
        public void RemoveKey(int index) { keyArray = keyArray.Where((k, i) => i != index).ToArray(); }
        public int MoveKey(int index, Keyframe key) { RemoveKey(index); return AddKey(key); }

        public float Evaluate(float time)
        {
            if (keyArray.Length == 0) return 0f;
            if (time <= keyArray[0].time) return keyArray[0].value;
            for (int i = 1; i < keyArray.Length; i++)
                if (time <= keyArray[i].time)
                {
                    Keyframe a = keyArray[i - 1], b = keyArray[i];
                    float span = b.time - a.time;
                    return span <= 0f ? b.value : Mathf.Lerp(a.value, b.value, (time - a.time) / span);
                }
            return keyArray[keyArray.Length - 1].value;
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) { return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value)); }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)); }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) { return Linear(timeStart, valueStart, timeEnd, valueEnd); }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] colors = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] alphas = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientColorKey[] colorKeys { get { return (GradientColorKey[])colors.Clone(); } set { if (value != null && value.Length > 0) colors = value.OrderBy(k => k.time).ToArray(); } }
        public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])alphas.Clone(); } set { if (value != null && value.Length > 0) alphas = value.OrderBy(k => k.time).ToArray(); } }
        public GradientMode mode { get; set; }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            Color c = Pick(colors.Select(k => (k.time, (Vector4)k.color)).ToArray(), time);
            c.a = Pick(alphas.Select(k => (k.time, new Vector4(k.alpha, 0f, 0f, 0f))).ToArray(), time).x;
            return c;
        }

        Vector4 Pick((float time, Vector4 value)[] keys, float t)
        {
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    if (mode == GradientMode.Fixed) return keys[i].value;
                    float span = keys[i].time - keys[i - 1].time;
                    return span <= 0f ? keys[i].value : Vector4.Lerp(keys[i - 1].value, keys[i].value, (t - keys[i - 1].time) / span);
                }
            return keys[keys.Length - 1].value;
        }
    }
}
