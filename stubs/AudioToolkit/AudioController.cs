// Stand-in for the audio toolkit's AudioController: categories and items built from the clip files in
// Resources/Audio/CATEGORY/ID.wav; a played sound prints one line when it starts (after its delay).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class AudioController
{
    // Stand-in only: a sound that started, for tests.
    public class StartedSound
    {
        public string id;
        public string category;
        public float volume;
        public float pitch;

        public override string ToString()
        {
            return id + " (category " + category + ", volume " + Format(volume) + ", pitch " + Format(pitch) + ")";
        }
    }

    public const string MusicCategory = "Music";

    // Stand-in only, for tests: every sound that started (effective volume above 0), in order.
    public static readonly List<StartedSound> startedSounds = new List<StartedSound>();

    // Stand-in only, for tests: the music state.
    public static bool musicEnabled = true;
    public static bool musicPaused;
    public static bool musicStopped;
    public static bool allPaused;
    public static string currentMusicId;

    private static AudioControllerRunner _runner;
    private static List<AudioCategory> _categories;
    private static readonly Dictionary<string, AudioItem> _items = new Dictionary<string, AudioItem>();
    private static readonly List<AudioObject> _pending = new List<AudioObject>();

    /// <summary>
    /// Unlike the toolkit, which plays the item's clip through an AudioSource, this stub never
    /// plays audio. The object waits in a queue and, when started, only prints a line and is added
    /// to startedSounds.
    /// </summary>
    public static AudioObject Play(string audioID)
    {
        return Play(audioID, 1f, 0f);
    }

    public static AudioObject Play(string audioID, float volume, float delay)
    {
        return PlayItem(audioID, volume, delay, false);
    }

    public static bool Stop(string audioID)
    {
        EnsureReady();

        bool stopped = false;

        foreach (AudioObject audioObject in _pending.ToArray())
        {
            if (audioObject.audioID == audioID)
            {
                _pending.Remove(audioObject);
                stopped = true;
            }
        }

        if (currentMusicId == audioID && !musicStopped)
        {
            musicStopped = true;
            stopped = true;
        }

        return stopped;
    }

    public static AudioObject PlayMusic(string audioID, float volume, float delay)
    {
        return PlayItem(audioID, volume, delay, true);
    }

    /// <summary>
    /// fadeOut is ignored and the music pauses at once, whereas the toolkit fades the music out
    /// over that many seconds. The fade times of UnpauseMusic, StopMusic, PauseAll and UnpauseAll
    /// are ignored in the same way.
    /// </summary>
    public static void PauseMusic(float fadeOut)
    {
        EnsureReady();
        musicPaused = true;
        Console.WriteLine("[music] paused");
    }

    public static void UnpauseMusic(float fadeIn)
    {
        EnsureReady();
        musicPaused = false;
        Console.WriteLine("[music] resumed");
    }

    public static void StopMusic(float fadeOut)
    {
        EnsureReady();

        foreach (AudioObject audioObject in _pending.ToArray())
        {
            if (audioObject.isMusic)
            {
                _pending.Remove(audioObject);
            }
        }

        musicStopped = true;
        musicPaused = false;
        Console.WriteLine("[music] stopped");
    }

    // Pauses every sound and the music; sounds still waiting for their delay wait until UnpauseAll.
    public static void PauseAll(float fadeOut)
    {
        EnsureReady();
        allPaused = true;
        musicPaused = true;
        Console.WriteLine("[music] paused");
    }

    public static void UnpauseAll(float fadeIn)
    {
        EnsureReady();
        allPaused = false;
        musicPaused = false;
        Console.WriteLine("[music] resumed");
    }

    public static void EnableMusic(bool enabled)
    {
        EnsureReady();
        musicEnabled = enabled;
        Console.WriteLine(enabled ? "[music] enabled" : "[music] disabled");
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        EnsureReady();

        AudioCategory category = GetCategory(name);

        if (category == null)
        {
            category = new AudioCategory(name);
            _categories.Add(category);
        }

        category.Volume = volume;
    }

    private static AudioCategory GetCategory(string name)
    {
        EnsureReady();

        foreach (AudioCategory category in _categories)
        {
            if (category.Name == name)
            {
                return category;
            }
        }

        return null;
    }

    public static AudioItem GetAudioItem(string audioID)
    {
        EnsureReady();

        AudioItem item;

        if (audioID != null && _items.TryGetValue(audioID, out item))
        {
            return item;
        }

        return null;
    }

    private static AudioObject PlayItem(string audioID, float volume, float delay, bool isMusic)
    {
        EnsureReady();

        AudioItem item = GetAudioItem(audioID);

        if (item == null)
        {
            Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
            return null;
        }

        AudioObject audioObject = new AudioObject(item, volume, delay, isMusic);
        _pending.Add(audioObject);

        return audioObject;
    }

    // The runner and the items are made on the first call.
    private static void EnsureReady()
    {
        if (_runner == null)
        {
            _runner = new GameObject("AudioController").AddComponent<AudioControllerRunner>();
        }

        if (_categories == null)
        {
            BuildCategories();
        }
    }

    private static void BuildCategories()
    {
        _categories = new List<AudioCategory>();
        _items.Clear();

        // Here, categories and items come from the clip folders under Resources/Audio. The toolkit
        // takes them from the categories and items set up on its AudioController in the editor.
        string audioFolder = Path.Combine(AppContext.BaseDirectory, "Resources", "Audio");

        if (Directory.Exists(audioFolder))
        {
            string[] folders = Directory.GetDirectories(audioFolder);
            Array.Sort(folders, StringComparer.Ordinal);

            foreach (string folder in folders)
            {
                AudioCategory category = new AudioCategory(Path.GetFileName(folder));
                _categories.Add(category);

                string[] files = Directory.GetFiles(folder);
                Array.Sort(files, StringComparer.Ordinal);

                foreach (string file in files)
                {
                    string extension = Path.GetExtension(file).ToLowerInvariant();

                    if (extension != ".wav" && extension != ".ogg")
                    {
                        continue;
                    }

                    string id = Path.GetFileNameWithoutExtension(file);

                    if (_items.ContainsKey(id))
                    {
                        continue;
                    }

                    AudioItem item = new AudioItem();
                    item.Name = id;
                    item.category = category;

                    AudioSubItem subItem = new AudioSubItem();
                    subItem.Clip = Resources.Load("Audio/" + category.Name + "/" + id) as AudioClip;
                    item.subItems = new AudioSubItem[] { subItem };

                    _items.Add(id, item);
                }
            }
        }

        if (GetCategoryUnchecked(MusicCategory) == null)
        {
            _categories.Add(new AudioCategory(MusicCategory));
        }
    }

    private static AudioCategory GetCategoryUnchecked(string name)
    {
        foreach (AudioCategory category in _categories)
        {
            if (category.Name == name)
            {
                return category;
            }
        }

        return null;
    }

    // Called once a frame by the runner: sounds whose delay has passed start.
    internal static void Step(float deltaTime)
    {
        if (allPaused)
        {
            return;
        }

        foreach (AudioObject audioObject in _pending.ToArray())
        {
            // A sound never starts on the frame it was played in, so settings made right after Play count.
            if (Time.frameCount <= audioObject.playFrame)
            {
                continue;
            }

            audioObject.elapsed += deltaTime;

            if (audioObject.elapsed + 0.0001f < audioObject.delay)
            {
                continue;
            }

            _pending.Remove(audioObject);
            StartSound(audioObject);
        }
    }

    private static void StartSound(AudioObject audioObject)
    {
        float volume = audioObject.effectiveVolume;

        if (audioObject.isMusic)
        {
            currentMusicId = audioObject.audioID;
            musicStopped = false;
            musicPaused = false;

            if (!musicEnabled)
            {
                volume = 0f;
            }
        }

        if (volume <= 0f)
        {
            return;
        }

        StartedSound sound = new StartedSound();
        sound.id = audioObject.audioID;
        sound.category = audioObject.category.Name;
        sound.volume = volume;
        sound.pitch = audioObject.pitch;
        startedSounds.Add(sound);

        Console.WriteLine("[sound] " + sound);
    }

    private static string Format(float value)
    {
        return value.ToString("0.###", CultureInfo.InvariantCulture);
    }
}

// The MonoBehaviour that starts delayed sounds, once a frame.
internal sealed class AudioControllerRunner : MonoBehaviour
{
    private void Update()
    {
        AudioController.Step(Time.deltaTime);
    }
}
