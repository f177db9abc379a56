// Stand-in for the Unity player's frame loop (UnityEngine). Not a Unity API: the host drives it
// (RunFrame, SendApplicationPause, Quit; Reset for tests). Messages are found by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
        private static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();

        // An exception thrown by a message or a coroutine is, as in Unity, written to standard error and kept in
        // `exceptions`, and the frame goes on.
        public static readonly List<Exception> exceptions = new List<Exception>();

        // One frame of 1/60 s: input edges, Time, Start/Update on every enabled MonoBehaviour in the order added, the
        // actions due this frame, then coroutines.
        public static void RunFrame()
        {
            Input.BeginFrame();
            Time.Advance();

            Component[] present = components.ToArray();
            foreach (Component component in present)
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour == null || !behaviour.IsActiveAndEnabled())
                {
                    continue;
                }
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    SendMessage(behaviour, "Start");
                    if (!behaviour.IsActiveAndEnabled())
                    {
                        continue;
                    }
                }
                SendMessage(behaviour, "Update");
            }

            foreach (KeyValuePair<int, Action> pending in later.ToArray())
            {
                if (pending.Key <= Time.frameCount && later.Remove(pending))
                {
                    try
                    {
                        pending.Value();
                    }
                    catch (Exception e)
                    {
                        Report(e);
                    }
                }
            }

            ResumeCoroutines();
        }

        // Stand-in only, for the service stand-ins: runs action the given number of frames from now (at least
        // one), as a service answers after its round trip and never inside the call.
        public static void Later(int frames, Action action)
        {
            later.Add(new KeyValuePair<int, Action>(Time.frameCount + Math.Max(1, frames), action));
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame();
            }
        }

        // The app goes to (true) or comes back from (false) the background.
        public static void SendApplicationPause(bool paused)
        {
            foreach (Component component in components.ToArray())
            {
                if (Object.IsAlive(component))
                {
                    SendMessage(component, "OnApplicationPause", paused);
                }
            }
        }

        // The app ends: OnApplicationQuit to every component, OnDisable to every enabled one, PlayerPrefs saved.
        public static void Quit()
        {
            Component[] present = components.ToArray();
            foreach (Component component in present)
            {
                if (Object.IsAlive(component))
                {
                    SendMessage(component, "OnApplicationQuit");
                }
            }
            foreach (Component component in present)
            {
                if (component.IsActiveAndEnabled())
                {
                    SendMessage(component, "OnDisable");
                }
            }
            PlayerPrefs.Save();
        }

        // For tests: every Object destroyed (without messages), components, coroutines, Time and Input cleared.
        public static void Reset()
        {
            Object.DestroyAllSilently();
            components.Clear();
            coroutines.Clear();
            later.Clear();
            exceptions.Clear();
            Time.Clear();
            Input.Clear();
        }

        internal static void Register(Component component)
        {
            components.Add(component);
        }

        // Calls the message method NAME (public or private, declared on the type or a base type) if the component has one.
        internal static void SendMessage(Component component, string name, params object[] args)
        {
            MethodInfo method = FindMessage(component.GetType(), name, args.Length);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
        }

        private static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (messageCache.TryGetValue(key, out found))
            {
                return found;
            }
            Type[] parameterTypes = argCount == 0 ? Type.EmptyTypes : new Type[] { typeof(bool) };
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethod(name, flags, null, parameterTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            messageCache[key] = found;
            return found;
        }

        private static void Report(Exception e)
        {
            exceptions.Add(e);
            Console.Error.WriteLine(e.ToString());
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine();
            coroutine.owner = owner;
            coroutine.stack.Push(routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        private static void ResumeCoroutines()
        {
            Coroutine[] running = coroutines.ToArray();
            foreach (Coroutine coroutine in running)
            {
                if (coroutine.finished)
                {
                    continue;
                }
                if (!Object.IsAlive(coroutine.owner))
                {
                    coroutine.finished = true;
                    continue;
                }
                if (Time.frameCount < coroutine.resumeFrame)
                {
                    continue;
                }
                if (coroutine.waitingFor != null)
                {
                    if (!coroutine.waitingFor.finished)
                    {
                        continue;
                    }
                    coroutine.waitingFor = null;
                }
                Step(coroutine);
            }
            coroutines.RemoveAll(c => c.finished);
        }

        // Runs the coroutine up to its next yield (into and out of nested routines).
        private static void Step(Coroutine coroutine)
        {
            while (coroutine.stack.Count > 0 && !coroutine.finished)
            {
                IEnumerator top = coroutine.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    coroutine.finished = true;
                    Report(e);
                    return;
                }
                if (!moved)
                {
                    coroutine.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                coroutine.resumeFrame = Time.frameCount + 1;
                Coroutine other = yielded as Coroutine;
                if (other != null && !other.finished)
                {
                    coroutine.waitingFor = other;
                }
                return;
            }
            coroutine.finished = true;
        }
    }
}
