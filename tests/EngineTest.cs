using System;
using System.IO;
using UnityEngine;
using Xunit;

// There is one engine: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on an empty scene, clock and prefs, and keeps what it logs.</summary>
public abstract class EngineTest : IDisposable
{
    private readonly StringWriter _log = new StringWriter();
    private readonly TextWriter _console = Console.Out;

    protected EngineTest()
    {
        Engine.Reset();
        Console.SetOut(_log);
    }

    protected string Log => _log.ToString();

    /// <summary>The scene's UIRoot, which popups open under.</summary>
    protected static GameObject NewUIRoot()
    {
        var root = new GameObject("UIRoot");
        root.AddComponent<UIRoot>();
        return root;
    }

    protected static GameObject NewChild(string name, GameObject parent)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    public void Dispose() => Console.SetOut(_console);
}
