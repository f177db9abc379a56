// Stand-in for GoKit's Go (the tween library's entry point): only Go.to, as this game calls it.
using System;
using System.Collections.Generic;

public static class Go
{
    private static GoKitRunner _runner;
    private static readonly List<GoTween> _tweens = new List<GoTween>();

    // Starts a tween of target's properties named in config; it advances on the next frames.
    public static GoTween to(object target, float duration, TweenConfig config)
    {
        GoTween tween = new GoTween(target, duration, config);

        EnsureRunner();
        _tweens.Add(tween);

        return tween;
    }

    private static void EnsureRunner()
    {
        if (_runner == null)
        {
            _runner = new UnityEngine.GameObject("GoKit").AddComponent<GoKitRunner>();
        }
    }

    // Called once a frame by the runner.
    internal static void Step(float deltaTime)
    {
        GoTween[] running = _tweens.ToArray();

        foreach (GoTween tween in running)
        {
            tween.Step(deltaTime);

            if (tween.isComplete)
            {
                _tweens.Remove(tween);
            }
        }
    }
}

// The MonoBehaviour that advances every tween each frame.
internal sealed class GoKitRunner : UnityEngine.MonoBehaviour
{
    private void Update()
    {
        Go.Step(UnityEngine.Time.deltaTime);
    }
}
