// Stand-in for the audio toolkit's AudioItem and AudioSubItem: an item (one per clip file) and the sub-item holding its clip.
using System;

public class AudioItem
{
    public string Name;
    public AudioCategory category;
    public AudioSubItem[] subItems;

    public AudioItem()
    {
        subItems = new AudioSubItem[0];
    }
}

public class AudioSubItem
{
    public UnityEngine.AudioClip Clip;

    public AudioSubItem()
    {
    }
}
