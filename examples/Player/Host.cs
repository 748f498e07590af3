// Not part of the game: the host's part. Starts the game as the Unity player would (scene, frames) and plays
// it as a person would: taps through UIEventListener, drags through Input and the ball camera, and the screen
// as text. Used by the Player's command loop and by the tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BallGame;
using UnityEngine;

namespace BallGamePlayer
{
    public sealed class Host
    {
        public SceneObjects Scene { get; private set; }
        int logsSeen;

        // Fresh engine, PlayerPrefs from the file (null: in memory, empty), the scene, then frames until the
        // first window shows (at most 10 s of game time), and 0.5 s more so its Start runs.
        public static Host Start(string prefsFile = null, int seed = 1)
        {
            EngineHost.Reset();
            if (prefsFile != null)
            {
                string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(prefsFile));
                System.IO.Directory.CreateDirectory(dir);
                EngineHost.PlayerPrefsPath = prefsFile;
                EngineHost.PersistentDataPath = dir;
            }
            EngineHost.SetRandomSeed(seed);
            var host = new Host { Scene = SceneBuilder.Build() };
            for (int i = 0; i < 300 && host.Scene.Config._Windows.childCount == 0; i++) EngineHost.Frame();
            host.Wait(0.5f);
            return host;
        }

        public bool QuitRequested => EngineHost.QuitRequested;

        public void Wait(float seconds) => EngineHost.Run(seconds);

        // The object at a path under "UI Root"; a segment may leave out the "(Clone)" suffix. Active first.
        public GameObject Find(string path)
        {
            Transform t = Scene.UIRoot.transform;
            foreach (string seg in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = null;
                for (int i = 0; i < t.childCount; i++)
                {
                    Transform c = t.GetChild(i);
                    string n = c.gameObject.name;
                    if (n != seg && n != seg + "(Clone)") continue;
                    if (next == null || (!next.gameObject.activeSelf && c.gameObject.activeSelf)) next = c;
                }
                if (next == null) return null;
                t = next;
            }
            return t.gameObject;
        }

        // A click on the object through its UIEventListener, then ~0.5 s of frames. Null, or what went wrong.
        public string Tap(string path)
        {
            GameObject go = Find(path);
            if (go == null) return "no object at " + path;
            if (!go.activeInHierarchy) return path + " is not active";
            if (!EngineHost.Click(go)) return "nothing listens to a tap on " + path;
            // The tap's touch ends too: the game reads the release (GetMouseButtonUp) in the next frame.
            EngineHost.MouseButton = true; EngineHost.MouseButton = false;
            Wait(0.5f);
            return null;
        }

        // The balls in play (the spawner's children) by their name, and the blocks (the map root's) by "B" and
        // their name; where these repeat, name#Index (then ~n) makes them unique.
        public List<KeyValuePair<string, BallObjectBase>> Balls()
        {
            var list = new List<KeyValuePair<string, BallObjectBase>>();
            foreach (Transform root in new[] { Scene.Spawner.transform, Scene.BallScene.goMapRoot.transform })
                for (int i = 0; i < root.childCount; i++)
                {
                    Transform c = root.GetChild(i);
                    BallObjectBase b = c.GetComponent<BallObjectBase>();
                    string name = (root == Scene.Spawner.transform ? "" : "B") + c.gameObject.name;
                    if (b != null && c.gameObject.activeInHierarchy) list.Add(new KeyValuePair<string, BallObjectBase>(name, b));
                }
            var result = new List<KeyValuePair<string, BallObjectBase>>();
            var used = new HashSet<string>();
            foreach (var p in list)
            {
                string id = p.Key;
                if (list.Count(o => o.Key == id) > 1) id += "#" + p.Value.Index;
                string unique = id;
                for (int k = 2; used.Contains(unique); k++) unique = id + "~" + k;
                used.Add(unique);
                result.Add(new KeyValuePair<string, BallObjectBase>(unique, p.Value));
            }
            return result;
        }

        public BallObjectBase Ball(string id) => Balls().FirstOrDefault(p => p.Key == id).Value;

        // Press on the first ball, move across the others, release: through Input and the game's touch code.
        // Then ~2 s of frames. Null, or what went wrong.
        public string Drag(params string[] ids)
        {
            if (ids.Length == 0) return "drag needs balls";
            Camera cam = Scene.Config.gameBallCamera;
            foreach (string id in ids)
            {
                BallObjectBase b = Ball(id);
                if (b == null) { EngineHost.MouseButton = false; return "no ball " + id; }
                Vector3 p = cam.WorldToScreenPoint(b.transform.position);
                EngineHost.MousePosition = new Vector3(p.x, p.y, 0f);
                EngineHost.MouseButton = true;
                EngineHost.Frame();
                EngineHost.Frame();
            }
            EngineHost.MouseButton = false;
            Wait(2f);
            return null;
        }

        // The back key: Escape held for one frame, then ~0.5 s of frames. True when the game asked the billing
        // SDK for its exit dialog (the stand-in counts the requests).
        public bool Back()
        {
            int asked = CmBillingAndroid.ExitWithUICount;
            EngineHost.SetKey(KeyCode.Escape, true);
            EngineHost.Frame();
            EngineHost.SetKey(KeyCode.Escape, false);
            Wait(0.5f);
            return CmBillingAndroid.ExitWithUICount > asked;
        }

        // Error and exception lines the game logged since the last call.
        public List<string> NewErrors()
        {
            var lines = new List<string>();
            IReadOnlyList<EngineHost.LogEntry> logs = EngineHost.Logs;
            for (; logsSeen < logs.Count; logsSeen++)
                if (IsError(logs[logsSeen].Type)) lines.Add(logs[logsSeen].ToString());
            return lines;
        }

        public static bool IsError(LogType t) => t == LogType.Error || t == LogType.Exception || t == LogType.Assert;

        // The screen as text: active objects under the window, widget and box roots (label texts, sprite
        // names), then the balls in play.
        public string Screen()
        {
            var sb = new StringBuilder();
            GameConfig c = Scene.Config;
            foreach (var (title, root) in new[] { ("Windows", c._Windows), ("Widgets", c._Widgets), ("Boxes", c._Boxes) })
            {
                if (root.childCount == 0) continue;
                sb.Append("[").Append(title).Append("]\n");
                for (int i = 0; i < root.childCount; i++) Tree(sb, root.GetChild(i), 1);
            }
            var balls = Balls();
            if (balls.Count > 0)
            {
                sb.Append("[Balls] ").Append(balls.Count).Append('\n');
                foreach (var p in balls.OrderByDescending(p => Math.Round(p.Value.transform.position.y, 1)).ThenBy(p => p.Value.transform.position.x))
                {
                    Vector3 pos = p.Value.transform.position;
                    sb.Append("  ").Append(p.Key).Append(' ').Append(p.Value.GetType().Name).Append(' ')
                      .Append(p.Value.CurrentColor).Append(" (").Append(F(pos.x)).Append(", ").Append(F(pos.y)).Append(")\n");
                }
            }
            return sb.ToString();
        }

        static string F(float v) => Math.Round(v, 2).ToString("0.00", CultureInfo.InvariantCulture);

        static void Tree(StringBuilder sb, Transform t, int depth)
        {
            if (!t.gameObject.activeSelf) return;
            sb.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
            UILabel label = t.GetComponent<UILabel>();
            if (label != null && label.enabled) sb.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
            UISprite sprite = t.GetComponent<UISprite>();
            if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" [").Append(sprite.spriteName).Append(']');
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++) Tree(sb, t.GetChild(i), depth + 1);
        }
    }
}
