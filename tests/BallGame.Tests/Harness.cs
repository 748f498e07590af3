// Test harness. Isolated.Run runs a test body in its own collectible AssemblyLoadContext, so every test starts
// from fresh statics (Game.Config, the game's singletons, the stand-in engine).
// Session starts the game the way the Player does and acts as a player would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using BallGame;
using BallGamePlayer;
using Framework.Data;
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

    // --- shared helpers (tests reach the static ones through `using static Session;`)

    // The map (startBtn), with the levels up to `level` open: PlayerPrefs' LastLevel raised to it if lower.
    public Session Map(int level = 1)
    {
        if (LevelDataManager.GetLastLevel() < level) PlayerPrefs.SetString(PlayerPrefsKeys.LastLevel, StringMyEncode.encode(level.ToString()));
        Tap("Windows/StartWindow/startBtn");
        return this;
    }

    // The level picked on the map (see Map) and started from its goal view, then `settle` s for the balls to land.
    public Session Play(int level, float settle = 6f)
    {
        Map(level);
        Tap(Icon(level));
        Tap("Widgets/GoalWidget/btnStart");
        Wait(settle);
        return this;
    }

    // The path of a level's icon on the map (levels 7-12 are in area 2).
    public static string Icon(int level)
    {
        int area = level > 6 ? 2 : 1;
        return $"Windows/MapWindow/MapScroll/Grid/{area}/Region_Refer/Region_{area}/Levels/{level}";
    }

    // The text of the label at path.
    public string Text(string path) => Get<UILabel>(path).text;
    // The text of a label on the game window's top bar (Score, CurrentStep, LastStep).
    public string Label(string name) => Text("Windows/GameWindow/TopBar/" + name);

    // The balls in play of one kind.
    public List<T> Balls<T>() where T : BallObjectBase => Balls().Select(p => p.Value).OfType<T>().ToList();
    // The ball in play with this id, or null.
    public BallObjectBase Ball(string id) => Balls().FirstOrDefault(p => p.Key == id).Value;
    // The ids of balls in play, for Drag.
    public string[] Ids(params IEnumerable<BallObjectBase> balls) => balls.Select(b => Balls().First(p => p.Value == b).Key).ToArray();

    // The running level's manager.
    public static BallGameManager M => BallGameManager.Instance;
    // Whether a ball lies inside the box (not above it or dropping in).
    public static bool InBox(BallObjectBase b) => Mathf.Abs(b.transform.position.x) < 3.15f && b.transform.position.y > -4.5f && b.transform.position.y < 5.4f;
    // Whether a ball is lit over the mask (a guide step, a prop's targets).
    public static bool Lit(BallObjectBase b) => b.ObjectStruct.NPCHighLight.activeSelf;

    // n general balls in the box in an order a drag takes: a one-colour path, else group, else a recoloured path; overlapping ones left out.
    public List<GeneralBall> Chain(int n, Func<GeneralBall, bool> where = null)
    {
        List<BallObjectBase> all = Balls<BallObjectBase>();
        List<GeneralBall> balls = Balls<GeneralBall>().Where(b => InBox(b) && (where == null || where(b))
            && all.All(o => o == b || Vector2.Distance(o.transform.position, b.transform.position) > 0.8f)).ToList();
        bool sameColour = true;
        List<GeneralBall> Grow(List<GeneralBall> path)
        {
            if (path.Count == n) return path;
            foreach (GeneralBall b in balls.Where(b => !path.Contains(b) && Vector2.Distance(b.transform.position, path[path.Count - 1].transform.position) < 1f
                && (!sameColour || b.CurrentColor == path[0].CurrentColor)))
            {
                List<GeneralBall> found = Grow(path.Concat(new[] { b }).ToList());
                if (found != null) return found;
            }
            return null;
        }
        List<GeneralBall> Group(GeneralBall first)
        {
            var group = new List<GeneralBall> { first };
            for (int i = 0; i < group.Count; i++)
                group.AddRange(balls.Where(b => !group.Contains(b) && b.CurrentColor == first.CurrentColor
                    && Vector2.Distance(b.transform.position, group[i].transform.position) < 1f).ToList());
            return group.Count >= n ? group.Take(n).ToList() : null;
        }
        List<GeneralBall> chain = balls.Select(b => Grow(new List<GeneralBall> { b })).FirstOrDefault(c => c != null)
            ?? balls.Select(Group).FirstOrDefault(c => c != null);
        sameColour = false;
        chain = chain ?? balls.Select(b => Grow(new List<GeneralBall> { b })).FirstOrDefault(c => c != null);
        Assert.True(chain != null, "no chain of " + n);
        foreach (GeneralBall b in chain) M.mFactory.ChangeGeneralBallColor(b.gameObject, chain[0].CurrentColor);
        return chain;
    }

    // The answer the carrier SDK would send to the object and method the last purchase named ("1" paid).
    public static void Answer(string code) =>
        GameObject.Find(CmBillingAndroid.LastBillingObject)
            .SendMessage(CmBillingAndroid.LastBillingMethod, CmBillingAndroid.LastBillingIndex + "|" + code);

    // LifeManager's stored state: the lives and the time of the last regeneration point.
    public static void StoreLives(int lives, double minutesAgo)
    {
        PlayerPrefs.SetString(PlayerPrefsKeys.life, StringMyEncode.encode(lives.ToString()));
        PlayerPrefs.SetString(PlayerPrefsKeys.EnergyTime, DateTime.Now.AddMinutes(-minutesAgo).ToBinary().ToString());
    }
}
