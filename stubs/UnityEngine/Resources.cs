// Stand-in for UnityEngine.Resources: reads the Resources folder next to the program (or the host's folder).
// P.view → template GameObject, P.txt → TextAsset, P.tex ("W H") → blank Texture2D; missing → null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string root;

        internal static string Root
        {
            get => root ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set { root = value; cache.Clear(); }
        }

        internal static void Clear() { cache.Clear(); root = null; }

        public static Object Load(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            string key = path.ToLowerInvariant();
            if (cache.TryGetValue(key, out Object cached) && cached != null) return cached;
            Object result = null;
            string file;
            if ((file = FindFile(path + ".view")) != null)
                result = ViewLoader.Load(file, File.ReadAllText(file));
            else if ((file = FindFile(path + ".txt")) != null)
                result = new TextAsset { content = File.ReadAllText(file), name = Path.GetFileNameWithoutExtension(file) };
            else if ((file = FindFile(path + ".tex")) != null)
            {
                string[] wh = File.ReadAllText(file).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                int w = wh.Length > 0 ? int.Parse(wh[0]) : 1, h = wh.Length > 1 ? int.Parse(wh[1]) : w;
                result = new Texture2D(w, h) { name = Path.GetFileNameWithoutExtension(file) };
            }
            if (result != null) cache[key] = result;
            return result;
        }

        /// <summary>
        /// Takes only the first file found for the path, in view, text, texture order, and gives
        /// null if that one is not a T even when another file under the path would give one; Unity
        /// loads the asset of type T.
        /// </summary>
        public static T Load<T>(string path) where T : Object => Load(path) as T;

        // Exact path first; else the same path ignoring case (Unity's Resources do not mind case).
        static string FindFile(string relative)
        {
            string full = Path.Combine(Root, relative);
            if (File.Exists(full)) return full;
            string dir = Root;
            string[] parts = relative.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir)) return null;
                bool last = i == parts.Length - 1;
                IEnumerable<string> entries = last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir);
                string match = entries.FirstOrDefault(e => string.Equals(Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase));
                if (match == null) return null;
                dir = match;
            }
            return dir;
        }
    }
}
