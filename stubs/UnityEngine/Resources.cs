// Stand-in for Unity's Resources and TextAsset: registered prefabs, files under Assets/Resources beside the build, blank art (engine not rebuilt here)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text ?? ""; }
        public string text => m_text;
        public byte[] bytes => Encoding.UTF8.GetBytes(m_text);
        public override string ToString() => m_text;
    }

    public sealed class Resources
    {
        Resources() { }
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void Reset() => cache.Clear();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // A registered prefab (the template: never alive, never in a scene), else a TextAsset for a file
        // Assets/Resources/<path>.<any extension>, else a blank asset of an art type (null for objects and text).
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            var template = Runtime.Template(path);
            if (template != null)
            {
                if (type.IsInstanceOfType(template)) return template;
                if (typeof(Component).IsAssignableFrom(type)) return template.GetComponent(type);
                return null;
            }
            var text = LoadText(path);
            if (text != null && type.IsInstanceOfType(text)) return text;
            if (type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type)) return null;
            // Unity's Resources.Load gives null when no asset is at the path; here an art type
            // gets a blank asset, made once for each type and path and then reused.
            string key = type.FullName + ":" + path;
            if (!cache.TryGetValue(key, out var blank))
                cache[key] = blank = Runtime.BlankAsset(type, Path.GetFileName(path));
            return blank;
        }

        static TextAsset LoadText(string path)
        {
            string key = "text:" + path;
            if (cache.TryGetValue(key, out var o)) return (TextAsset)o;
            var full = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path.Replace('/', Path.DirectorySeparatorChar));
            var dir = Path.GetDirectoryName(full);
            var name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir, name + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            if (file == null) return null;
            var asset = new TextAsset(File.ReadAllText(file)) { name = name };
            cache[key] = asset;
            return asset;
        }

        /// <summary>
        /// Nothing is unloaded here and the operation is already done when returned, unlike
        /// Unity's, which completes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
    }
}
