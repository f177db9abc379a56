// Stand-in for Unity's AudioClip (UnityEngine): a sound file's name; nothing is played.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private string _filePath;

        private AudioClip()
        {
        }

        // Stand-in only: the file the clip comes from.
        public string filePath
        {
            get { return _filePath; }
        }

        // True once the clip's file exists.
        public bool isReadyToPlay
        {
            get { return _filePath != null && File.Exists(_filePath); }
        }

        internal static AudioClip LoadFromFile(string path)
        {
            AudioClip clip = new AudioClip();
            clip._filePath = path;
            clip.name = Path.GetFileNameWithoutExtension(path);
            return clip;
        }
    }
}
