// Part of the plug-in stand-ins (AdMob, Twitter): the MonoBehaviour that raises the plug-ins' events on later frames.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class PluginsRunner : MonoBehaviour
{
    private class Pending
    {
        public int dueFrame;
        public Action action;
    }

    private static PluginsRunner _runner;
    private static readonly List<Pending> _pending = new List<Pending>();

    // Counts the runners made: a new one means a new start of the app.
    public static int generation { get; private set; }

    // Creates the runner if there is none; true when it was created (the first call, or the first after
    // PlayerLoop.Reset destroyed the old one: a new start of the app).
    public static bool EnsureRunning()
    {
        if (_runner == null)
        {
            // Events still waiting belong to the world that was reset.
            _pending.Clear();
            _runner = new GameObject("Plugins").AddComponent<PluginsRunner>();
            generation++;
            return true;
        }

        return false;
    }

    // Runs action frames frames from now (at least one: never inside the caller's call).
    public static void Later(int frames, Action action)
    {
        EnsureRunning();

        Pending pending = new Pending();
        pending.dueFrame = Time.frameCount + Math.Max(1, frames);
        pending.action = action;
        _pending.Add(pending);
    }

    private void Update()
    {
        foreach (Pending pending in _pending.ToArray())
        {
            if (Time.frameCount >= pending.dueFrame && _pending.Remove(pending))
            {
                pending.action();
            }
        }
    }
}
