// Stand-in for Unity's Resources (UnityEngine): loads files from the output's Resources folder
// (AppContext.BaseDirectory/Resources/<path>.<ext>): text -> TextAsset, .png -> Texture2D, .wav/.ogg -> AudioClip.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".txt", ".bytes", ".json" };
        private static readonly string[] ImageExtensions = { ".png" };
        private static readonly string[] AudioExtensions = { ".wav", ".ogg" };

        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static string folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        // The asset at path (no extension) of the given type, or null when there is none.
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string basePath = Path.Combine(folder, path.Replace('\\', '/'));
            // Only .txt, .bytes, .json, .png, .wav and .ogg files are found, and when several
            // match, text wins over image and image over audio; Unity's Resources also loads other
            // imported asset types such as prefabs and materials.
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                Object asset = TryLoad(basePath, TextExtensions, file => new TextAsset(File.ReadAllBytes(file)));
                if (asset != null)
                {
                    return asset;
                }
            }
            if (type.IsAssignableFrom(typeof(Texture2D)))
            {
                Object asset = TryLoad(basePath, ImageExtensions, LoadTexture);
                if (asset != null)
                {
                    return asset;
                }
            }
            if (type.IsAssignableFrom(typeof(AudioClip)))
            {
                Object asset = TryLoad(basePath, AudioExtensions, AudioClip.LoadFromFile);
                if (asset != null)
                {
                    return asset;
                }
            }
            return null;
        }

        private static Object TryLoad(string basePath, string[] extensions, Func<string, Object> make)
        {
            foreach (string extension in extensions)
            {
                string file = basePath + extension;
                Object asset;
                if (loaded.TryGetValue(file, out asset) && asset != null)
                {
                    return asset;
                }
                if (File.Exists(file))
                {
                    asset = make(file);
                    asset.name = Path.GetFileNameWithoutExtension(file);
                    loaded[file] = asset;
                    return asset;
                }
            }
            return null;
        }

        private static Object LoadTexture(string file)
        {
            Texture2D texture = new Texture2D(0, 0);
            texture.LoadImage(File.ReadAllBytes(file));
            return texture;
        }
    }
}
