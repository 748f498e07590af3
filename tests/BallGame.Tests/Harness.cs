// Test harness. Isolated.Run runs a test body in its own collectible AssemblyLoadContext, so every test starts
// from fresh statics (Game.Config's static initialiser, the game's singletons, the stand-in engine).
// Session starts the game the way the Player does and acts as a player would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using BallGamePlayer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Isolated
{
    // Loads this test assembly and the game (BallGame, Stubs, Player) afresh from the output folder and calls
    // the static method there; xunit stays shared with the runner so its assertion failures read as usual.
    public static void Run(Type type, string method)
    {
        var context = new TestContext(Path.GetDirectoryName(type.Assembly.Location));
        try
        {
            Assembly tests = context.LoadFromAssemblyPath(type.Assembly.Location);
            MethodInfo body = tests.GetType(type.FullName, true)
                .GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            try { body.Invoke(null, null); }
            catch (TargetInvocationException ex) { ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
        }
        finally { context.Unload(); }
    }

    sealed class TestContext : AssemblyLoadContext
    {
        readonly string folder;
        public TestContext(string folder) : base("test", isCollectible: true) { this.folder = folder; }

        protected override Assembly Load(AssemblyName name)
        {
            if (name.Name.StartsWith("xunit", StringComparison.Ordinal)) return null;
            string path = Path.Combine(folder, name.Name + ".dll");
            return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}

public sealed class Session
{
    public readonly Host Host;

    // A fresh game (in-memory PlayerPrefs unless a file is given), run until the start window shows.
    public Session(string prefsFile = null, int seed = 1) { Host = Host.Start(prefsFile, seed); }

    public GameConfig Config => Host.Scene.Config;
    public void Tap(string path) => Assert.Null(Host.Tap(path));
    public void Drag(params string[] balls) => Assert.Null(Host.Drag(balls));
    public void Wait(float seconds) => Host.Wait(seconds);
    public string Screen() => Host.Screen();

    // An object under "UI Root" ("(Clone)" may be left out), and a component on it.
    public GameObject Find(string path) => Host.Find(path);
    public T Get<T>(string path) where T : Component
    {
        GameObject go = Find(path);
        Assert.True(go != null, "no object at " + path);
        return go.GetComponent<T>();
    }

    // The balls in play by the id the Player shows.
    public List<KeyValuePair<string, BallGame.BallObjectBase>> Balls() => Host.Balls();

    public void AssertNoErrors()
    {
        string[] errors = EngineHost.Logs.Where(l => Host.IsError(l.Type)).Select(l => l.ToString()).ToArray();
        Assert.True(errors.Length == 0, "the game logged:\n" + string.Join("\n", errors));
    }
}
