// Stand-in for UnityEngine's Resources and TextAsset (the engine is not on this machine): assets
// the start program registers under a path, and text assets read from the Resources folder of the
// build output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// Unity also reads other text extensions, such as .xml, .html and .yaml, as a TextAsset;
        /// this stub finds only these four.
        /// </summary>
        private static readonly string[] TextExtensions = { ".txt", ".csv", ".json", ".bytes" };
        private static readonly List<KeyValuePair<string, Object>> assets = new List<KeyValuePair<string, Object>>();

        public static void Register(string path, Object asset)
        {
            assets.RemoveAll(a => a.Key == path && a.Value.GetType() == asset.GetType());
            assets.Add(new KeyValuePair<string, Object>(path, asset));
            if (string.IsNullOrEmpty(asset.name))
            {
                asset.name = Path.GetFileName(path);
            }
        }

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            foreach (KeyValuePair<string, Object> asset in assets)
            {
                if (asset.Key == path && asset.Value is T found)
                {
                    return found;
                }
            }
            foreach (string extension in TextExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file))
                {
                    TextAsset text = new TextAsset(File.ReadAllBytes(file));
                    text.name = Path.GetFileName(path);
                    return text as T;
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = path.TrimEnd('/');
            return assets
                .Where(a => a.Value is T && Path.GetDirectoryName(a.Key).Replace('\\', '/') == folder)
                .OrderBy(a => Path.GetFileName(a.Key), StringComparer.Ordinal)
                .Select(a => (T)a.Value)
                .ToArray();
        }

        /// <summary>
        /// Nothing is freed here; Unity's version returns an AsyncOperation and unloads assets that
        /// are no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        internal static void ResetState()
        {
            assets.Clear();
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            data = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            data = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return data; }
        }
    }
}
