// Stand-in for Unity's UnityEngine.Resources and TextAsset (engine not rebuilt): Load(path) reads
// <AppContext.BaseDirectory>/Resources/<path>.<ext> (names matched without regard to case, as Unity does);
// .txt/.json/.bytes files give a TextAsset, PNG/JPEG a Texture2D; no file (every prefab among them) gives null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] data) { this.data = data; }
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
    }

    public static class Resources
    {
        static readonly string[] textExt = { ".txt", ".json", ".bytes" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            string key = path.Replace('\\', '/').Trim('/').ToLowerInvariant();
            Object asset;
            lock (loaded)
            {
                if (!loaded.TryGetValue(key, out asset) || !asset)
                {
                    asset = Read(key);
                    if (asset == null) return null;
                    loaded[key] = asset;
                }
            }
            // Only the first matching file is read for a path, so if a .txt and a .png share a
            // name, asking for the other file's type gives null here, while Unity would load the
            // asset of the requested type.
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static Object Read(string key)
        {
            string file = FindFile(Path.Combine(AppContext.BaseDirectory, "Resources"), key.Split('/'), 0);
            if (file == null) return null;
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(file);
            if (Array.IndexOf(imageExt, ext) >= 0)
            {
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(File.ReadAllBytes(file))) return null;
                tex.name = name;
                return tex;
            }
            if (Array.IndexOf(textExt, ext) >= 0) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            return null;
        }

        static string FindFile(string dir, string[] parts, int i)
        {
            if (!Directory.Exists(dir)) return null;
            if (i == parts.Length - 1)
            {
                foreach (var f in Directory.GetFiles(dir))
                {
                    var ext = Path.GetExtension(f).ToLowerInvariant();
                    if (Path.GetFileNameWithoutExtension(f).ToLowerInvariant() == parts[i]
                        && (Array.IndexOf(textExt, ext) >= 0 || Array.IndexOf(imageExt, ext) >= 0)) return f;
                }
                return null;
            }
            foreach (var d in Directory.GetDirectories(dir))
                if (Path.GetFileName(d).ToLowerInvariant() == parts[i])
                {
                    var found = FindFile(d, parts, i + 1);
                    if (found != null) return found;
                }
            return null;
        }

        internal static void ClearCache() { lock (loaded) loaded.Clear(); }
    }
}
