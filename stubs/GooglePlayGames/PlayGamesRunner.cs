// Part of the Google Play Games stand-in (GooglePlayGames): the MonoBehaviour that gives the service's answers on later frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    internal sealed class PlayGamesRunner : MonoBehaviour
    {
        private class Answer
        {
            public int dueFrame;
            public Action action;
        }

        private static PlayGamesRunner _runner;
        private static readonly List<Answer> _answers = new List<Answer>();

        // False before the first call and after PlayerLoop.Reset destroyed the runner.
        public static bool IsRunning
        {
            get
            {
                return _runner != null;
            }
        }

        public static void EnsureRunning()
        {
            if (_runner == null)
            {
                // Answers still waiting belong to the world that was reset.
                _answers.Clear();
                _runner = new GameObject("PlayGamesPlatform").AddComponent<PlayGamesRunner>();
            }
        }

        // Runs action frames frames from now (at least one: never inside the caller's call).
        public static void Later(int frames, Action action)
        {
            EnsureRunning();

            Answer answer = new Answer();
            answer.dueFrame = Time.frameCount + Math.Max(1, frames);
            answer.action = action;
            _answers.Add(answer);
        }

        private void Update()
        {
            foreach (Answer answer in _answers.ToArray())
            {
                if (Time.frameCount >= answer.dueFrame && _answers.Remove(answer))
                {
                    answer.action();
                }
            }
        }
    }
}
