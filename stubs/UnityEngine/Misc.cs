// Stand-in for Unity's attributes, Random, WWW, SendMessageOptions and the SceneManagement/Assertions namespaces (engine not rebuilt here)
using System;
using System.Net;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    // Unity's xorshift128 generator, seeded by the Host.
    public sealed class Random
    {
        Random() { }
        static uint x, y, z, w;
        static Random() { InitState(0); }

        public static void InitState(int seed)
        {
            x = (uint)seed;
            y = x * 1812433253u + 1u;
            z = y * 1812433253u + 1u;
            w = z * 1812433253u + 1u;
        }
        public static int seed { get => (int)x; set => InitState(value); }
        static uint Next()
        {
            uint t = x ^ (x << 11);
            x = y; y = z; z = w;
            return w = w ^ (w >> 19) ^ t ^ (t >> 8);
        }
        public static float value => (Next() & 0x7FFFFFu) / 8388607f;
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return min + (int)(Next() % (uint)(max - min));
            return min - (int)(Next() % (uint)(min - max));
        }
        public static int RandomRange(int min, int max) => Range(min, max);
    }

    // No network here: a download completes on the next frame with the error "no network" and a blank texture.
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int frame;
        Texture2D m_texture;
        public WWW(string url) { frame = Runtime.frameCount; }
        public bool isDone => Runtime.frameCount > frame;
        public override bool keepWaiting => !isDone;
        public string error => isDone ? "no network" : null;
        public Texture2D texture => m_texture ?? (m_texture = new Texture2D(8, 8) { name = "" });
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        /// <summary>
        /// Dispose does nothing in this stub; in Unity it aborts a download still in progress and
        /// releases the request.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Runtime.sceneName, buildIndex = Runtime.sceneIndex };
        public static void LoadScene(string sceneName) => Runtime.RequestLoad(sceneName, false);
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition)
        {
            if (!condition) Debug.LogError("Assertion failed. Value was False");
        }
    }
}
