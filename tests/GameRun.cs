using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does (a GameObject holding Futile, then JumpCarMain), runs
/// frames and gives touches and keys. Each test starts from clean statics and its own
/// persistent-data folder.
/// </summary>
public abstract class GameRun : IDisposable
{
    protected readonly string dataPath;
    protected readonly StringWriter output = new StringWriter();
    private readonly TextWriter _console = Console.Out;
    private Vector3 _touch;

    protected GameRun()
    {
        dataPath = Path.Combine(Path.GetTempPath(), "jumpcar-tests", Guid.NewGuid().ToString("N"));
        Console.SetOut(output);
        ResetStatics();
        Application.persistentDataPath = dataPath;
    }

    public void Dispose()
    {
        Console.SetOut(_console);
        ResetStatics();
        try { Directory.Delete(dataPath, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
    }

    /// <summary>
    /// Every static of the game and the stand-ins back to its initial value, as in a new process.
    /// </summary>
    protected static void ResetStatics()
    {
        PlayerLoop.Reset();
        foreach (Assembly assembly in new[] { typeof(JumpCarMain).Assembly, typeof(Futile).Assembly })
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsLiteral)
                    {
                        continue;
                    }
                    if (field.IsInitOnly)
                    {
                        object value = field.GetValue(null);
                        if (value is IList && !(value is Array)) ((IList)value).Clear();
                        else if (value is IDictionary) ((IDictionary)value).Clear();
                        continue;
                    }
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
                if (type.TypeInitializer != null)
                {
                    // Reflection will not run a type initializer twice; a call from IL does.
                    DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, type.Module, true);
                    ILGenerator il = rerun.GetILGenerator();
                    il.Emit(OpCodes.Call, type.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    rerun.Invoke(null, null);
                }
            }
        }
    }

    /// <summary>
    /// Starts the scene; a restart keeps the persistent data, as a second run of the app does.
    /// </summary>
    protected void Start(bool signedIn = false, float seconds = 3.0f)
    {
        GooglePlayGames.PlayGamesPlatform.deviceSignedIn = signedIn;
        GameObject scene = new GameObject("Scene");
        scene.AddComponent<Futile>();
        scene.AddComponent<JumpCarMain>();
        Wait(seconds);
    }

    protected void Restart(bool signedIn = false)
    {
        PlayerLoop.Quit();
        ResetStatics();
        Application.persistentDataPath = dataPath;
        Start(signedIn);
    }

    protected static void Wait(float seconds)
    {
        PlayerLoop.RunFrames((int)Math.Round(seconds * 60.0f));
    }

    protected void Down(float x, float y)
    {
        _touch = new Vector3((x + 160.0f) * 2.0f, (y + 240.0f) * 2.0f, 0.0f);
        Input.SetMouse(true, _touch);
        PlayerLoop.RunFrame();
    }

    protected void Up()
    {
        Input.SetMouse(false, _touch);
        PlayerLoop.RunFrame();
    }

    protected void Tap(float x, float y)
    {
        Down(x, y);
        Up();
    }

    protected void Tap(FNode node)
    {
        Vector2 position = node.LocalToGlobal(Vector2.zero);
        Tap(position.x, position.y);
    }

    protected static void Back()
    {
        Input.SendKeyUp(KeyCode.Escape);
        PlayerLoop.RunFrame();
    }

    /// <summary>
    /// The visible nodes on every stage in drawing order, as the example's screen listing sees
    /// them.
    /// </summary>
    protected static List<FNode> Visible()
    {
        List<FNode> nodes = new List<FNode>();
        foreach (FStage stage in Futile.stages)
        {
            Collect(stage, 1.0f, nodes);
        }
        return nodes;
    }

    private static void Collect(FNode node, float alpha, List<FNode> nodes)
    {
        alpha *= node.alpha;
        if (!node.isVisible || alpha < 0.01f)
        {
            return;
        }
        nodes.Add(node);
        if (node is FContainer && !(node is FLabel))
        {
            FContainer container = (FContainer)node;
            for (int i = 0; i < container.GetChildCount(); i++)
            {
                Collect(container.GetChildAt(i), alpha, nodes);
            }
        }
    }

    /// <summary>
    /// The visible sprite, button or label with this element name or text, or null.
    /// </summary>
    protected static FNode Find(string nameOrText)
    {
        foreach (FNode node in Visible())
        {
            if (node is FButton && ((FButton)node).sprite.element.name == nameOrText) return node;
            if (node is FLabel && ((FLabel)node).text == nameOrText) return node;
            if (node is FSprite && ((FSprite)node).element.name == nameOrText) return node;
        }
        return null;
    }

    protected static T Field<T>(object target, string name)
    {
        Type type = target.GetType();
        while (type != null)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null) return (T)field.GetValue(target);
            type = type.BaseType;
        }
        throw new MissingFieldException(name);
    }
}
