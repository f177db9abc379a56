// Stand-in for the audio toolkit's AudioObject: one played sound (its id, category, volume and pitch).
using System;

public class AudioObject
{
    public float volume = 1f;
    public float pitch = 1f;

    internal float elapsed;
    internal int playFrame;
    internal bool isMusic;

    public string audioID { get; private set; }
    public AudioCategory category { get; private set; }
    public float delay { get; private set; }

    internal AudioObject(AudioItem item, float volume, float delay, bool isMusic)
    {
        audioID = item.Name;
        category = item.category;
        this.volume = volume;
        this.delay = delay;
        this.isMusic = isMusic;
        playFrame = UnityEngine.Time.frameCount;
    }

    // What the listener hears: the category volume times the object's own.
    internal float effectiveVolume
    {
        get
        {
            return category.Volume * volume;
        }
    }
}
