using System;
using System.Collections.Generic;

/// <summary>
/// Reuses objects: GetObject hands out one that was put back, or makes a new one with the factory.
/// objects lists the objects handed out and not yet put back.
/// </summary>
public class ObjectPool<T>
{
    private Func<T> _factory;
    private Stack<T> _available = new Stack<T>();
    private List<T> _objects = new List<T>();

    public ObjectPool(Func<T> factory, int initialCount = 0)
    {
        _factory = factory;

        for (int i = 0; i < initialCount; i++)
        {
            _available.Push(_factory());
        }
    }

    public T GetObject()
    {
        T obj = _available.Count > 0 ? _available.Pop() : _factory();

        _objects.Add(obj);

        return obj;
    }

    /// <summary>
    /// Takes the object back for reuse.
    /// </summary>
    public void PutObject(T obj)
    {
        _objects.Remove(obj);
        _available.Push(obj);
    }

    /// <summary>
    /// The objects handed out now (the live list: it changes as objects are taken and put back).
    /// </summary>
    public List<T> objects
    {
        get { return _objects; }
    }
}
