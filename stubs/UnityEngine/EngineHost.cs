// Not a Unity type: EngineHost plays the Unity player's part. The host program (examples/Player) and the tests
// drive the stand-in engine through it: frames, input, folders, random seed, and what the game logged or asked.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public readonly struct LogEntry
        {
            public readonly LogType Type;
            public readonly string Message;
            public LogEntry(LogType type, string message) { Type = type; Message = message; }
            public override string ToString() => "[" + Type + "] " + Message;
        }

        internal static readonly List<LogEntry> logs = new List<LogEntry>();

        // ---- frames and time ----
        public static float FrameStep { get => Time.step; set => Time.step = value; }   // seconds per frame (1/30)
        public static int FrameCount => Time.frameIndex;                                  // frames run so far
        public static float Now => (float)Time.now;                                       // Time.time

        // One frame: pending Starts, Updates, coroutines, physics step (contacts, triggers), end-of-frame
        // coroutines, deferred destroys, then time advances by FrameStep.
        public static void Frame()
        {
            List<Behaviour> behaviours = LiveBehaviours();
            foreach (Behaviour b in behaviours)
                if (Runs(b) && !b.started) { b.started = true; Messages.Send(b, "Start"); }
            foreach (Behaviour b in behaviours)
                if (b.started && Runs(b)) Messages.Send(b, "Update");
            Coroutines.RunFrame();
            PhysicsWorld.Step(Time.step);
            Coroutines.RunEndOfFrame();
            Lifecycle.RunPendingDestroys();
            Input.mouseReleased = false;
            Time.frameIndex++;
            Time.now += Time.step;
        }

        // Runs frames until `seconds` of game time have passed.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.step - 1e-4);
            for (int i = 0; i < frames; i++) Frame();
        }

        static bool Runs(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in Scene.AllLive(true))
                foreach (Component c in go.components)
                    if (c is Behaviour b && (Messages.Has(b, "Update") || Messages.Has(b, "Start"))) list.Add(b);
            return list;
        }

        // Everything goes (silently, no OnDestroy), with time, input, prefs, caches, logs and recorded SDK calls.
        public static void Reset()
        {
            Lifecycle.DropAll();
            Coroutines.Clear();
            PhysicsWorld.Clear();
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
            Time.now = 0; Time.frameIndex = 0; Time.step = 1f / 30f;
            Input.mouseDown = false; Input.mouseReleased = false; Input.mousePos = Vector3.zero;
            Input.keys.Clear(); Input.accel = new Vector3(0, -1, 0);
            PlayerPrefs.Clear();
            Resources.Clear();
            Application.dataPath = null; Application.quitRequested = false; Application.logCallback = null;
            Random.rng = new System.Random(0);
            logs.Clear();
            EchoLog = false;
            Localization.language = null;
            Umeng.Analytics.Calls.Clear();
            global::Social.Shares.Clear();
            CmBillingAndroid.ResetRecord();
        }

        // ---- input ----
        public static Vector3 MousePosition { get => Input.mousePos; set => Input.mousePos = value; }   // screen pixels
        // Button 0 held; setting it false makes GetMouseButtonUp(0) true during the next frame.
        public static bool MouseButton
        {
            get => Input.mouseDown;
            set { if (Input.mouseDown && !value) Input.mouseReleased = true; Input.mouseDown = value; }
        }
        public static void SetKey(KeyCode key, bool down) { if (down) Input.keys.Add(key); else Input.keys.Remove(key); }
        public static Vector3 Acceleration { get => Input.accel; set => Input.accel = value; }

        // ---- folders, random ----
        public static string PlayerPrefsPath { get => PlayerPrefs.FilePath; set => PlayerPrefs.FilePath = value; }  // loads the file now
        public static string ResourcesRoot { get => Resources.Root; set => Resources.Root = value; }
        public static string PersistentDataPath { get => Application.persistentDataPath; set => Application.dataPath = value; }
        public static void SetRandomSeed(int seed) => Random.rng = new System.Random(seed);

        // ---- what the game did ----
        public static bool QuitRequested => Application.quitRequested;
        public static IReadOnlyList<LogEntry> Logs => logs;
        public static bool EchoLog { get; set; }                 // also write every log line to stderr
        public static bool RethrowExceptions { get; set; }       // let exceptions in game callbacks escape (default: logged, as Unity)
        public static IReadOnlyList<GameObject> Roots => Scene.roots.Where(g => !g.destroyed).ToList();   // live root objects

        // Calls a message (OnApplicationPause, OnApplicationQuit ...) on every active component.
        public static void Broadcast(string message, object argument = null)
        {
            foreach (GameObject go in Scene.AllLive(true))
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed) Messages.Send(c, message, argument);
        }

        // A tap on the object as NGUI would deliver it: its UIEventListener.onClick (an exception in it is
        // handled like one in Update). False if nobody listens, or its collider is switched off (NGUI's ray misses it).
        public static bool Click(GameObject go)
        {
            UIEventListener listener = go != null ? go.GetComponent<UIEventListener>() : null;
            if (listener == null || listener.onClick == null || !go.activeInHierarchy) return false;
            Collider collider = go.GetComponent<Collider>();
            if (collider != null && !collider.enabled) return false;
            try { listener.onClick(go); }
            catch (Exception ex) { ReportException(ex); }
            return true;
        }

        internal static void ReportException(Exception ex)
        {
            Debug.Write(LogType.Exception, ex.GetType().Name + ": " + ex.Message, ex.StackTrace ?? "");
            if (RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
        }
    }
}
