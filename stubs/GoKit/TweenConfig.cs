// Stand-in for GoKit's TweenConfig: the float properties to tween and removeWhenComplete.
using System;
using System.Collections.Generic;

public class TweenConfig
{
    internal readonly List<TweenFloatProperty> properties = new List<TweenFloatProperty>();
    internal bool removeTargetWhenComplete;

    public TweenConfig()
    {
    }

    // Tweens the float property (or field) called propertyName to endValue, or by endValue when relative.
    public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        properties.Add(new TweenFloatProperty(propertyName, endValue, isRelative));

        return this;
    }

    // At the end the target node is removed from its container.
    public TweenConfig removeWhenComplete()
    {
        removeTargetWhenComplete = true;

        return this;
    }
}

// One tweened float: start value read at the first step, then a linear move to the end value.
internal sealed class TweenFloatProperty
{
    public readonly string name;
    public readonly float endValue;
    public readonly bool isRelative;

    public float from;
    public float to;

    public TweenFloatProperty(string name, float endValue, bool isRelative)
    {
        this.name = name;
        this.endValue = endValue;
        this.isRelative = isRelative;
    }
}
