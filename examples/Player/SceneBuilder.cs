// Not part of the game: the host's part. Builds in code what the game's startup scene holds (the Unity player
// would load it from the scene file): the "GameConfig"-tagged object and everything it references, "UI Root"
// with its camera, the "BallGameSceneRoot"-tagged ball-game objects, and last the StartGame object, whose
// Awake creates Game (Game.Config finds the GameConfig tag when first read, so that object comes first).
// Coordinates: see the team's SCENE.md (ball world around the origin, UI world at x = 100, scale 0.01).
using BallGame;
using UnityEngine;

namespace BallGamePlayer
{
    // What the builder made, for the host and the tests.
    public sealed class SceneObjects
    {
        public GameConfig Config;
        public GameObject UIRoot;
        public BallGameSceneManager BallScene;
        public BallGameSpawn Spawner;
        public BallGameWallManager Walls;
        public StartGame StartGame;
    }

    public static class SceneBuilder
    {
        public const float BoxLeft = -3.15f, BoxRight = 3.15f, FloorTop = -4.5f, BoxTop = 5.4f;

        public static SceneObjects Build()
        {
            var s = new SceneObjects();

            // ---- UI world ----
            GameObject uiRoot = Make("UI Root", null, new Vector3(100f, 0f, 0f));
            uiRoot.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            GameObject uiCamera = Make("Camera", uiRoot, new Vector3(0f, 0f, -1000f));
            Camera uiCam = uiCamera.AddComponent<Camera>();
            uiCam.orthographic = true;
            uiCam.orthographicSize = 6.4f;
            GameObject windows = Make("Windows", uiRoot, Vector3.zero);
            GameObject widgets = Make("Widgets", uiRoot, Vector3.zero);
            GameObject boxes = Make("Boxes", uiRoot, Vector3.zero);
            GameObject popupMask = Make("PopupMask", uiRoot, Vector3.zero);
            popupMask.AddComponent<UISprite>().spriteName = "mask";
            popupMask.AddComponent<BoxCollider>().size = new Vector3(2000f, 2000f, 1f);   // over the screen: shields the board
            popupMask.SetActive(false);
            GameObject effectSamples = Make("EffectSamples", uiRoot, Vector3.zero);
            GameObject propsAnimRoot = Make("PropsAnimRoot", uiRoot, Vector3.zero);
            SetLayer(uiRoot.transform, (int)BallGameDefine.GameObjectLayer.NGUI);

            // ---- ball world ----
            GameObject ballCamera = Make("BallCamera", null, new Vector3(0f, 0.45f, -10f));
            Camera ballCam = ballCamera.AddComponent<Camera>();
            ballCam.orthographic = true;
            ballCam.orthographicSize = 6.4f;
            GameObject background = Make("BackGround", null, new Vector3(0f, 0f, 1f));
            background.AddComponent<SpriteRenderer>();
            background.SetActive(false);
            GameObject mapRoot = Make("MapRoot", null, Vector3.zero);
            GameObject barriers = Make("Barriers", null, Vector3.zero);
            GameObject ballLayer = Make("BallLayer", null, Vector3.zero);
            GameObject animationRecycle = Make("AnimationRecycle", null, Vector3.zero);
            s.Walls = BuildWalls();

            // ---- the GameConfig-tagged object ----
            GameObject configObj = Make("GameConfig", null, Vector3.zero);
            configObj.tag = "GameConfig";
            GameConfig c = configObj.AddComponent<GameConfig>();
            c._Windows = windows.transform;
            c._Widgets = widgets.transform;
            c._Boxes = boxes.transform;
            c.PopupMask = popupMask;
            c._EffectSamples = effectSamples.transform;
            c.propsAnimRoot = propsAnimRoot.transform;
            c.gameBallCamera = ballCam;
            c.uiBallCamera = uiCam;
            c.ballGameWallManager = s.Walls;
            c.gameBackGround = background;
            c.mMapRoot = mapRoot.transform;
            c.mBarrier = barriers.transform;
            c.ballGroupTransform = ballLayer.transform;
            c.animation_recycle = animationRecycle.transform;

            // ---- the BallGameSceneRoot-tagged object ----
            GameObject sceneObj = Make("BallGameScene", null, Vector3.zero);
            sceneObj.tag = "BallGameSceneRoot";
            GameObject spawnerObj = Make("Spawner", sceneObj, Vector3.zero);   // before AddComponent: Awake keeps its position
            s.Spawner = spawnerObj.AddComponent<BallGameSpawn>();
            BallGameSceneManager m = sceneObj.AddComponent<BallGameSceneManager>();
            sceneObj.AddComponent<BallSaveManager>();
            m.m_SpawnManager = s.Spawner;
            m.goMapRoot = mapRoot;
            m.goBlockRoot = new[]
            {
                Make("BlockCell_1_1", sceneObj, new Vector3(-2.7f, -4.05f, 0f)).transform,
                Make("BlockCell_2_2", sceneObj, new Vector3(-1.8f, -3.15f, 0f)).transform,
            };
            m.goMainGameWindow = Make("GameField", sceneObj, Vector3.zero);
            GameObject touch = Make("TouchController", sceneObj, Vector3.zero);
            touch.AddComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.48f);
            m.TouchController = touch;
            m.m_Props = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                // [0] shows the current colour (placed by the code); [1..4] are the choices in a row
                GameObject prop = Make((i + 1).ToString(), touch, new Vector3(i == 0 ? 0f : -2.7f + 1.8f * (i - 1), 0f, -9f));
                prop.AddComponent<SpriteRenderer>();
                prop.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.9f);
                prop.SetActive(false);
                m.m_Props[i] = prop;
            }
            touch.SetActive(false);
            m.trAnchor1 = Make("Anchor1", sceneObj, Vector3.zero).transform;
            m.trAnchor2 = Make("Anchor2", sceneObj, Vector3.zero).transform;
            m.goReceiver = Make("Receiver", sceneObj, Vector3.zero).transform;
            m.popGo = Make("GuideHand", sceneObj, new Vector3(0f, 0f, -5f));
            m.popGo.AddComponent<SpriteRenderer>();
            m.popGo.SetActive(false);
            m.BlackMask = Make("BlackMask", sceneObj, new Vector3(0f, 0f, -1f));
            m.BlackMask.AddComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0.5f);
            m.BlackMask.SetActive(false);
            s.BallScene = m;

            s.Config = c;
            s.UIRoot = uiRoot;
            // ---- last: StartGame (its Awake builds Game) ----
            s.StartGame = Make("StartGame", null, Vector3.zero).AddComponent<StartGame>();
            return s;
        }

        // The three wall sets (each a child whose SetActive switches it), the spawn points (same space as the
        // spawner: the origin) and the exit-guide trio. A wall's transform sits on its inner edge; the collider
        // extends outwards, side walls far downwards, so a wall moved down by the code still meets the floor.
        static BallGameWallManager BuildWalls()
        {
            GameObject root = Make("Walls", null, Vector3.zero);
            BallGameWallManager w = root.AddComponent<BallGameWallManager>();

            // Normal: floor, left, right, lid around x in [-3.15, 3.15], y in [-4.5, 5.4].
            w.normalWalls = Make("NormalWalls", root, Vector3.zero);
            Floor(w.normalWalls);
            Side(w.normalWalls, "LeftWall", BoxLeft, BoxTop, -1);
            Side(w.normalWalls, "RightWall", BoxRight, BoxTop, 1);
            Lid(w.normalWalls, "TopWall", BoxTop);

            // Multi spawn: A left, B right, C lid, D the top-right corner, for both the multi-column and the
            // single-column layout. Columns move B, C, D and the spawn point left; rows move them down.
            w.multiSpawnWalls = Make("MultiSpawnWalls", root, Vector3.zero);
            Floor(w.multiSpawnWalls);
            w.multiWallA = Side(w.multiSpawnWalls, "MultiWallA", BoxLeft, BoxTop, -1);
            w.multiWallB = Side(w.multiSpawnWalls, "MultiWallB", BoxRight, BoxTop, 1);
            w.multiWallC = Lid(w.multiSpawnWalls, "MultiWallC", BoxTop);
            w.multiWallD = Wall(w.multiSpawnWalls, "MultiWallD", new Vector3(BoxRight, BoxTop, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(1f, 1f, 1f));
            w.singleWallA = Side(w.multiSpawnWalls, "SingleWallA", BoxLeft, BoxTop, -1);
            w.singleWallB = Side(w.multiSpawnWalls, "SingleWallB", BoxRight, BoxTop, 1);
            w.singleWallC = Lid(w.multiSpawnWalls, "SingleWallC", BoxTop);
            w.singleWallD = Wall(w.multiSpawnWalls, "SingleWallD", new Vector3(BoxRight, BoxTop, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(1f, 1f, 1f));
            w.multiSpawnPoint = Make("MultiSpawnPoint", root, new Vector3(BoxRight - 0.45f, BoxTop - 0.45f, 0f)).transform;
            w.singleSpawnPoint = Make("SingleSpawnPoint", root, new Vector3(0f, BoxTop - 0.45f, 0f)).transform;

            // Gravity: a closed box whose lid the code sets (y 5.4, or 10 when the level refills); tall sides.
            w.gravityWalls = Make("GravityWalls", root, Vector3.zero);
            Floor(w.gravityWalls);
            Side(w.gravityWalls, "LeftWall", BoxLeft, 11f, -1);
            Side(w.gravityWalls, "RightWall", BoxRight, 11f, 1);
            w.gravityTopWall = Lid(w.gravityWalls, "TopWall", BoxTop);
            w.gravitySpawnPoint = Make("GravitySpawnPoint", root, new Vector3(0f, BoxTop - 0.45f, 0f)).transform;

            w.mExitGuideObj = Make("ExitGuide1", root, Vector3.zero);
            w.mSecondExitGuideObj = Make("ExitGuide2", root, Vector3.zero);
            w.mThirdExitGuideObj = Make("ExitGuide3", root, Vector3.zero);
            foreach (GameObject g in new[] { w.mExitGuideObj, w.mSecondExitGuideObj, w.mThirdExitGuideObj })
            {
                g.AddComponent<SpriteRenderer>();
                g.SetActive(false);
            }
            w.normalWalls.SetActive(false);
            w.multiSpawnWalls.SetActive(false);
            w.gravityWalls.SetActive(false);
            return w;
        }

        static void Floor(GameObject set)
        {
            Wall(set, "Floor", new Vector3(0f, FloorTop, 0f), new Vector3(0f, -0.5f, 0f), new Vector3(BoxRight - BoxLeft, 1f, 1f))
                .gameObject.AddComponent<BottomTrigger>();
        }

        static Transform Side(GameObject set, string name, float x, float top, int side) =>
            Wall(set, name, new Vector3(x, top, 0f), new Vector3(0.5f * side, -10f, 0f), new Vector3(1f, 20f, 1f));

        static Transform Lid(GameObject set, string name, float y) =>
            Wall(set, name, new Vector3(0f, y, 0f), new Vector3(0f, 0.5f, 0f), new Vector3(20f, 1f, 1f));

        static Transform Wall(GameObject set, string name, Vector3 pos, Vector3 center, Vector3 size)
        {
            GameObject go = Make(name, set, pos);
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            return go.transform;
        }

        static GameObject Make(string name, GameObject parent, Vector3 localPosition)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent.transform;
                go.transform.localScale = Vector3.one;
                go.layer = parent.layer;
            }
            go.transform.localPosition = localPosition;
            return go;
        }

        static void SetLayer(Transform t, int layer)
        {
            t.gameObject.layer = layer;
            for (int i = 0; i < t.childCount; i++) SetLayer(t.GetChild(i), layer);
        }
    }
}
