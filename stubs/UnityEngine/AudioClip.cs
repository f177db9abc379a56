// Stand-in for Unity's AudioClip (UnityEngine): a sound file's name and length; nothing is played.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private string _filePath;
        private bool headerRead;
        private float _length;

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

        // Seconds, read from a WAV header; 0 when unknown (an .ogg, or the file not there yet).
        public float length
        {
            get { ReadHeader(); return _length; }
        }

        internal static AudioClip LoadFromFile(string path)
        {
            AudioClip clip = new AudioClip();
            clip._filePath = path;
            clip.name = Path.GetFileNameWithoutExtension(path);
            return clip;
        }

        private void ReadHeader()
        {
            if (headerRead || _filePath == null || !File.Exists(_filePath))
            {
                return;
            }
            headerRead = true;
            if (!_filePath.EndsWith(".wav", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(_filePath)))
                {
                    if (new string(reader.ReadChars(4)) != "RIFF")
                    {
                        return;
                    }
                    reader.ReadInt32();
                    if (new string(reader.ReadChars(4)) != "WAVE")
                    {
                        return;
                    }
                    int blockAlign = 0;
                    int frequency = 0;
                    while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
                    {
                        string chunk = new string(reader.ReadChars(4));
                        int size = reader.ReadInt32();
                        long next = reader.BaseStream.Position + size + (size & 1);
                        if (chunk == "fmt ")
                        {
                            reader.ReadInt16(); // format
                            reader.ReadInt16(); // channels
                            frequency = reader.ReadInt32();
                            reader.ReadInt32(); // byte rate
                            blockAlign = reader.ReadInt16();
                        }
                        else if (chunk == "data")
                        {
                            if (blockAlign > 0 && frequency > 0)
                            {
                                _length = (float)(size / blockAlign) / frequency;
                            }
                            return;
                        }
                        reader.BaseStream.Position = next;
                    }
                }
            }
            catch (IOException)
            {
                // A short or unreadable header leaves the length unknown (0).
            }
        }
    }
}
