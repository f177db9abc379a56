// Stand-in for Unity's WWW (UnityEngine): a request that is done at once; a file:// URL reads the local file.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW
    {
        private readonly string _url;
        private readonly string localPath;
        private AudioClip clip;

        public WWW(string url)
        {
            _url = url;
            if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                localPath = Uri.UnescapeDataString(url.Substring("file://".Length));
            }
        }

        // The clip in the file (the same clip on every call); isReadyToPlay once the file exists.
        public AudioClip audioClip
        {
            get
            {
                if (clip == null)
                {
                    clip = AudioClip.LoadFromFile(localPath ?? _url ?? "");
                }
                return clip;
            }
        }

        // Null once the request has worked; a file:// URL whose file is missing gives its message.
        public string error
        {
            get { return localPath != null && !File.Exists(localPath) ? "Couldn't open file " + localPath : null; }
        }

        public AudioClip GetAudioClip(bool threeD)
        {
            return audioClip;
        }
    }
}
