// Stand-in for Unity's Application (UnityEngine): where data lives, the device language, URLs and screenshots.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");

        // Settable (stand-in only): tests and the host point it at their own folder. Created when something is written there.
        public static string persistentDataPath
        {
            get { return _persistentDataPath; }
            set { _persistentDataPath = value; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        // Settable (stand-in only): the device's language.
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        public static int targetFrameRate = -1;

        // Stand-in only: the URLs opened, in order.
        public static readonly System.Collections.Generic.List<string> openedUrls = new System.Collections.Generic.List<string>();

        // Stand-in only: the screenshots written (full paths), in order.
        public static readonly System.Collections.Generic.List<string> screenshots = new System.Collections.Generic.List<string>();

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Console.WriteLine("[url] " + url);
        }

        // Writes a blank (black) PNG of the screen's size at persistentDataPath/filename.
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllBytes(path, PngFile.Blank(Screen.width, Screen.height));
            screenshots.Add(path);
            Console.WriteLine("[screenshot] " + path);
        }
    }
}
