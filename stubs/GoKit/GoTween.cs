// Stand-in for GoKit's GoTween: a linear tween of float properties by reflection, advanced by Go's runner.
using System;
using System.Reflection;

public class GoTween
{
    private readonly TweenConfig _config;
    /// <summary>
    /// Only float properties and fields are tweened here, where GoKit's configs can also tween
    /// vector and color properties.
    /// </summary>
    private readonly TweenFloatProperty[] _properties;
    private bool _started;
    private readonly int _createdFrame;

    public object target { get; private set; }
    public float duration { get; private set; }
    public float elapsed { get; private set; }
    public bool isComplete { get; private set; }

    internal GoTween(object target, float duration, TweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        _config = config ?? new TweenConfig();
        _createdFrame = UnityEngine.Time.frameCount;

        if (target == null)
        {
            throw new ArgumentNullException("target");
        }

        // Each tween keeps its own copy, so a config may be used for more than one tween.
        _properties = new TweenFloatProperty[_config.properties.Count];

        for (int i = 0; i < _properties.Length; i++)
        {
            TweenFloatProperty property = _config.properties[i];
            _properties[i] = new TweenFloatProperty(property.name, property.endValue, property.isRelative);
        }

        foreach (TweenFloatProperty property in _properties)
        {
            if (FindMember(target.GetType(), property.name) == null)
            {
                throw new ArgumentException("GoKit: " + target.GetType().Name + " has no float property " + property.name);
            }
        }
    }

    internal void Step(float deltaTime)
    {
        if (isComplete)
        {
            return;
        }

        if (target == null || (target is UnityEngine.Object && (UnityEngine.Object)target == null))
        {
            isComplete = true;
            return;
        }

        // A tween begins on the frame after the one it was made in.
        if (UnityEngine.Time.frameCount <= _createdFrame)
        {
            return;
        }

        if (!_started)
        {
            _started = true;

            foreach (TweenFloatProperty property in _properties)
            {
                property.from = GetValue(property.name);
                property.to = property.isRelative ? property.from + property.endValue : property.endValue;
            }
        }

        elapsed += deltaTime;

        if (duration <= 0f || elapsed + 0.0001f >= duration)
        {
            foreach (TweenFloatProperty property in _properties)
            {
                SetValue(property.name, property.to);
            }

            isComplete = true;

            if (_config.removeTargetWhenComplete)
            {
                FNode node = target as FNode;

                if (node != null)
                {
                    node.RemoveFromContainer();
                }
            }
        }
        else
        {
            // The move is always linear here, while GoKit shapes it with the ease type set on the
            // config.
            float t = elapsed / duration;

            foreach (TweenFloatProperty property in _properties)
            {
                SetValue(property.name, property.from + (property.to - property.from) * t);
            }
        }
    }

    // The public instance property or field called name, searched from the most derived type up.
    internal static MemberInfo FindMember(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            PropertyInfo property = t.GetProperty(name, flags);

            if (property != null && property.CanRead && property.CanWrite)
            {
                return property;
            }

            FieldInfo field = t.GetField(name, flags);

            if (field != null)
            {
                return field;
            }
        }

        return null;
    }

    private float GetValue(string name)
    {
        MemberInfo member = FindMember(target.GetType(), name);
        PropertyInfo property = member as PropertyInfo;

        if (property != null)
        {
            return Convert.ToSingle(property.GetValue(target, null));
        }

        return Convert.ToSingle(((FieldInfo)member).GetValue(target));
    }

    private void SetValue(string name, float value)
    {
        MemberInfo member = FindMember(target.GetType(), name);
        PropertyInfo property = member as PropertyInfo;

        if (property != null)
        {
            property.SetValue(target, Convert.ChangeType(value, property.PropertyType), null);
        }
        else
        {
            FieldInfo field = (FieldInfo)member;
            field.SetValue(target, Convert.ChangeType(value, field.FieldType));
        }
    }
}
