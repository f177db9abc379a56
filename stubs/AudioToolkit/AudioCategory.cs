// Stand-in for the audio toolkit's AudioCategory: a named group of items with one volume.
using System;
using System.Collections.Generic;

public class AudioCategory
{
    public string Name;
    public float Volume = 1f;

    public AudioCategory(string name)
    {
        Name = name;
    }
}
