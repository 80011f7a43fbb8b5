using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>A fresh start of the game through the host's scenes and the real boot, with its own save folder and log.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> log = new List<string>();
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Application.persistentDataPath = dataPath;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.logMessageReceived += OnLog;
        Restart();
    }

    /// <summary>Quits and starts again. A new start is a new process: the game's static fields get their first values again.</summary>
    protected void Restart(Action aBeforeStart = null)
    {
        foreach (Type t in typeof(Game).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            t.TypeInitializer?.Invoke(null, null);
        }
        Facebook.Unity.FB.Reset();
        Vuforia.TrackerManager.Reset();
        VoxelBusters.NativePlugins.Billing.Reset();
        aBeforeStart?.Invoke();
        Host.Start();
    }

    void OnLog(string aText, string aStack, LogType aType) { log.Add(aText); }

    protected string Run(params string[] aCommands) { return string.Concat(aCommands.Select(Host.Execute)); }

    protected bool Logged(string aPart) { return log.Any(l => l.Contains(aPart)); }

    protected static GameObject Panel(string aName) { return GameObject.Find("Canvas").transform.Find(aName).gameObject; }

    /// <summary>From the splash, picks the animal: the Game scene loads.</summary>
    protected void EnterGame(string anAnimal) { Run("frames 120", "click SplashButton", "click " + anAnimal + "Button", "frames 10"); }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}
