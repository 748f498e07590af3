/*
 * Runs the in-game scene: it maps grid cells to local positions, shows the result widget, runs a
 * repeating auto-save loop, shows a color chooser around a target ball, and tears down spawned
 * objects. The win, quit and auto-save paths reuse the first child of the window's widget root, or
 * load a ClearingWidget there when it is empty. AutoSave stores the status in m_SaveStatus and
 * starts a chain in which BeginAutoSave and DoAutoSave keep restarting each other. ShowPropsChoose
 * stores a callback that OnPropsChooseFinished later invokes with the chosen value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BallGame
{
    // 这个Object是专门管理战斗场景的类型
    public class BallGameSceneManager : MonoBehaviour
    {
        public delegate void OnShowPropsChooseFinished(object _param);
        /// <summary>
        /// Holds the callback from the latest ShowPropsChoose call; each call replaces the previous
        /// one.
        /// </summary>
        public OnShowPropsChooseFinished PropsChooseFinishedCallBack;
        public bool NeedSave = true;

        /// <summary>
        /// Its highlights are hidden when the chooser opens, and it is destroyed in Destroy.
        /// </summary>
        public BallGameSpawn m_SpawnManager;


        #region 一些常亮
        // 整个游戏界面开始的坐标
        public GameObject goMapRoot;

        //背景Sprite
        public Transform[] goBlockRoot;

        // 整个游戏界面Root节点
        public GameObject goMainGameWindow;

        //道具选择里显示的
        public GameObject TouchController;
        public Transform trAnchor1;
        public Transform trAnchor2;
        // Trans广播管理器
        public Transform goReceiver;
        // 新手引导的手
        public GameObject popGo;
        // 继续游戏时打开的黑色遮罩
        public GameObject BlackMask;
        #endregion

        /// <summary>
        /// Slot 0 shows the target ball's own color, and slots 1 and up show the other colors; only
        /// slots 1 and up count as choices in IfChoosedObj.
        /// </summary>
        public GameObject[] m_Props;
        /// <summary>
        /// Set by AutoSave; the loop always passes this field back into BeginAutoSave, and the
        /// final quit uses it.
        /// </summary>
        private BallGameStatus m_SaveStatus;

        public Vector3 GetBlockPos(int _Row,int _Column)
        {
            // Rows and columns are 1-based and capped by ItemPerRow and BoxRowCount. Out-of-range input
            // is logged and returns (-10,-10,-10) instead of throwing.
            if (_Row <= 0 || _Column <= 0 || _Row > BallGameDefine.ItemPerRow || _Column > BallGameDefine.BoxRowCount) { Game.LogError("Get Block Pos But Row or Column Error : ( " + _Row + ", " + _Column + " )"); return new Vector3(-10, -10, -10); }
            // goBlockRoot needs at least two entries: [0] is cell (1,1), and its offset to [1]
            // gives the step per row (x) and per column (y). Example: [0]=(-2,3,0) and
            // [1]=(-1,2,0) give steps of x 1 and y -1, so (3,2) maps to (0,2,0).
            Vector3 TopBlockPos=goBlockRoot[1].localPosition;         
            Vector3 TopRightBlockPos = goBlockRoot[0].localPosition;
            float RowDifference = (TopBlockPos.y-TopRightBlockPos.y);
            float ScollDifference = (TopBlockPos.x - TopRightBlockPos.x);
            // The z value always comes from goBlockRoot[0].
            return goBlockRoot[0].localPosition + new Vector3(ScollDifference*(_Row-1), RowDifference*(_Column-1), 0);
        }

        public void ShowGameFailBox()
        {
            // Unlike the other widget paths, this one always loads a new widget and never reuses
            // an existing child.
            GameObject failbox = Game.ResourceMgr.LoadWidget(UINames.ClearingWidget.ToString());
            UtilityTools.ChangeGameObjectLayer(failbox, BallGameDefine.GameObjectLayer.NGUI);
            // Reparenting keeps the world transform, so scale and position are reset afterwards to
            // place the widget at the root origin at unit scale.
            failbox.transform.parent = BallGameManager.Instance.window.goWidgetRoot.transform;
            failbox.transform.localScale = Vector3.one;
            failbox.transform.localPosition = Vector3.zero;
            failbox.GetComponent<ClearingWidget>().DoShowFailure();
        }

        public void ShowGameSuccessBox(BallGameResult _Result)
        {
            GameObject winbox;
            // The first child under goWidgetRoot is treated as the ClearingWidget, so a single
            // widget serves the win, quit and auto-save displays.
            if (BallGameManager.Instance.window.goWidgetRoot.transform.childCount<=0)
            {
                winbox = Game.ResourceMgr.LoadWidget(UINames.ClearingWidget.ToString());
                UtilityTools.ChangeGameObjectLayer(winbox, BallGameDefine.GameObjectLayer.NGUI);
                winbox.transform.parent = BallGameManager.Instance.window.goWidgetRoot.transform;
                winbox.transform.localScale = Vector3.one;
                winbox.transform.localPosition = Vector3.zero;
            }
            else
            {
                winbox = BallGameManager.Instance.window.goWidgetRoot.transform.GetChild(0).gameObject;
            }
            // The win animation plays only when mIsGameEnding is off and the status is GameWin.
            // The win table is shown in every case.
            if (!BallGameManager.Instance.mIsGameEnding)
            {
                if (BallGameManager.Instance.mResult.Status == BallGameStatus.GameWin)
                {
                    winbox.GetComponent<ClearingWidget>().DoShowWinAnim();
                }
            }
            winbox.GetComponent<ClearingWidget>().DoShowWinTable(_Result);
        }

        public void ShowQuitConfirm()
        {
            GameObject boxObj=null;
            if (BallGameManager.Instance.window.goWidgetRoot.transform.childCount > 0)
            {
                boxObj = BallGameManager.Instance.window.goWidgetRoot.transform.GetChild(0).gameObject;
            }
            else
            {
                boxObj = Game.ResourceMgr.LoadWidget(UINames.ClearingWidget.ToString());
                UtilityTools.ChangeGameObjectLayer(boxObj, BallGameDefine.GameObjectLayer.NGUI);
                boxObj.transform.parent = BallGameManager.Instance.window.goWidgetRoot.transform;
                boxObj.transform.localScale = Vector3.one;
                boxObj.transform.localPosition = Vector3.zero;
            }
            boxObj.GetComponent<ClearingWidget>().DoShowQuitConfirm();
        }
        #region DoAutoSave
        public void AutoSave(BallGameStatus _Status)
        {
            GameObject winbox = null;
            if (BallGameManager.Instance.window.goWidgetRoot.transform.childCount > 0)
            {
                winbox = BallGameManager.Instance.window.goWidgetRoot.transform.GetChild(0).gameObject;
            }
            else
            {
                winbox = Game.ResourceMgr.LoadWidget(UINames.ClearingWidget.ToString());
                UtilityTools.ChangeGameObjectLayer(winbox, BallGameDefine.GameObjectLayer.NGUI);
                winbox.transform.parent = BallGameManager.Instance.window.goWidgetRoot.transform;
                winbox.transform.localScale = Vector3.one;
                winbox.transform.localPosition = Vector3.zero;
            }
            // Here the win animation plays on every call, without the checks that
            // ShowGameSuccessBox makes.
            winbox.GetComponent<ClearingWidget>().DoShowWinAnim();
            m_SaveStatus = _Status;
            // The coroutine is started by name so that StopAutoSave can stop it by the same name.
            StartCoroutine("BeforeAutoSaveWait");
        }

        public void StopAutoSave()
        {
            // Both names are stopped because the loop may be waiting in either coroutine.
            StopCoroutine("BeforeAutoSaveWait");
            StopCoroutine("DoAutoSave");
        }

        public IEnumerator BeforeAutoSaveWait()
        {
            yield return new WaitForSeconds(0.1f);
            BeginAutoSave(m_SaveStatus);
        }

        /// <summary>
        /// BeginAutoSave and DoAutoSave call each other, so saving repeats until StopAutoSave or
        /// Destroy stops it. The run ends only when usedTimesGet is at or above TotalTimesGet and no special
        /// balls are left. mIsGameEnding is cleared before quitting with the stored status.
        /// </summary>
        public void BeginAutoSave(BallGameStatus _Status)
        {
            // Example: with TotalTimesGet 5, saving continues while usedTimesGet is 3. At 5 it
            // continues only while special balls remain, and with none left the game quits.
            if (BallGameManager.Instance.mBallGameData.usedTimesGet >= BallGameManager.Instance.mBallGameData.TotalTimesGet)
            {
                if (BallGameManager.Instance.mBallGameData.GetSpecialBallList().Count > 0)
                {
                    StartCoroutine("DoAutoSave");
                }
                else
                {
                    BallGameManager.Instance.mIsGameEnding = false;
                    BallGameManager.Instance.GameQuitWithStatus(m_SaveStatus);
                }
            }
            else
            {
                StartCoroutine("DoAutoSave");
            }
        }

        /// <summary>
        /// DoAutoSave 用于自动保存游戏进度的数据集合
        /// 1> 体力值的变更将会被自动保存！
        /// 2> 当前游戏选择Level的进度将进行持久化保存！
        /// 3> 背包数据将在对应Level选择时进行修改！
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator DoAutoSave()
        {
            yield return new WaitForSeconds(0.1f);
            // The data is saved only when the save manager has nothing pending; otherwise the loop
            // just checks again after 0.1 s.
            if (BallGameManager.Instance.mSaveManager.GetWaitSaveCount() <= 0)
            {
                // While GameWindow is the active window, the save waits one extra frame.
                if (Game.UI.GetActivedWinName() == UINames.GameWindow)
                {
                    yield return null;
                }
                BallGameManager.Instance.mBallGameData.AutoSave();
                // After a save, the next check waits 0.3 s, so a cycle with a save takes at least
                // 0.4 s.
                yield return new WaitForSeconds(0.3f);
            }
            BeginAutoSave(m_SaveStatus);
        }

        #endregion

        #region Use Props
        public void ShowPropsChoose(List<BallObjectBase> _AimBallObj, OnShowPropsChooseFinished _Callback)
        {
            PropsChooseFinishedCallBack = _Callback;
            // An empty list skips the overlay and immediately reports ObjectColor.Blue through the
            // new callback.
            if (_AimBallObj.Count <= 0)
            {
                Game.LogError("Show Props Choose Aim Ball is Null");
                PropsChooseFinishedCallBack(ObjectColor.Blue);
                return;
            }
            TouchController.SetActive(true);
            Color bgcolor = TouchController.GetComponent<SpriteRenderer>().color;
            // The backdrop is 0.8 opaque while choosing; HidePropsChoose only lowers it to 0.48
            // and leaves it active.
            bgcolor.a = 0.8f;
            TouchController.GetComponent<SpriteRenderer>().color = bgcolor;
            m_SpawnManager.HideAllHighLight();
            // Only the first ball in the list is used.
            BallObjectBase TempNewBall = _AimBallObj[0];
            if (TempNewBall != null)
            {
                BallIcon TempNewBallType = (BallIcon)TempNewBall.CurrentColor;
                BallIcon PrevballType = BallIcon.None;
                GameObject dispalyChoose = m_Props[0];
                Vector3 BallLocalPos = dispalyChoose.transform.parent.InverseTransformPoint(TempNewBall.transform.position);
                // Slot 0 sits over the ball at z -9, so it draws in front.
                dispalyChoose.transform.localPosition = new Vector3(BallLocalPos.x, BallLocalPos.y, -90.0f / 10);
                dispalyChoose.SetActive(true);
                UtilityTools.SetBallGameSpriteRender(dispalyChoose, TempNewBallType.ToString());
                // The object's name is set to the numeric color value, so whatever reads the
                // chosen object can recover its color.
                dispalyChoose.name = BallGameDefine.GetEnumValue(TempNewBallType).ToString();
                for (int i = 1; i < m_Props.Length; i++)
                {
                    m_Props[i].SetActive(true);
                    // Each slot takes the next icon value above the previous slot's value and
                    // skips the target's own color. The slots therefore list the other colors in
                    // ascending order up to 5. Once the values run out, a slot keeps its old
                    // sprite and name.
                    for (int j = BallGameDefine.GetEnumValue(PrevballType) + 1; j <= 5; j++)
                    {
                        if (((BallIcon)j) != TempNewBallType)
                        {
                            UtilityTools.SetBallGameSpriteRender(m_Props[i], ((BallIcon)j).ToString());
                            PrevballType = (BallIcon)j;
                            m_Props[i].name = BallGameDefine.GetEnumValue(((BallIcon)j)).ToString();
                            break;
                        }
                    }
                    // The props go 1.2 below the ball, or 1.2 above it when below would fall under
                    // -3. Example: a ball at y -2.5 gives -3.7, so the props go to -1.3. Each prop
                    // keeps its own local x and z.
                    var ballY = BallLocalPos.y - 1.2f;
                    if (ballY < -3f) ballY = BallLocalPos.y + 1.2f;
                    var localPos = m_Props[i].transform.localPosition;
                    m_Props[i].transform.localPosition = new Vector3(localPos.x, ballY, localPos.z);
                }
            }
        }

        public void HidePropsChoose()
        {
            Color bgcolor = TouchController.GetComponent<SpriteRenderer>().color;
            bgcolor.a = 0.48f;
            TouchController.GetComponent<SpriteRenderer>().color=bgcolor;
        }
        public bool IfChoosedObj(GameObject _z)
        {
            // The search starts at 1, so slot 0 (the target's current color) returns false, as
            // does any object that is not in m_Props.
            int i = 1;
            while (true)
            {
                if (i >= m_Props.Length) { return false; }
                if (_z == m_Props[i]) { break; }
            i++;
            }
            return true;
        }
        public void OnPropsChooseFinished(object tempBallType)
        {
            // Forwards the chosen value to the callback that ShowPropsChoose stored.
            PropsChooseFinishedCallBack(tempBallType);
        }



        #endregion

        // 删除对象
        public void Destroy()
        {
            // The auto-save chain is stopped by name first, then every other coroutine on this
            // object, and then the spawn manager tears down its own objects.
            StopAutoSave();
            StopAllCoroutines();
            m_SpawnManager.Destroy();
            // DestroyImmediate removes the child at once so that childCount drops. Destroy is
            // deferred to the end of the frame, so the child would stay and this loop would never
            // end.
            while (true)
            {
                if (goMapRoot.transform.childCount > 0)
                {
                    DestroyImmediate(goMapRoot.transform.GetChild(0).gameObject);
                }
                else { break; }
            }
            // Objects under goReceiver are cleared the same way.
            while (true)
            {
                if (goReceiver.childCount > 0)
                {
                    DestroyImmediate(goReceiver.GetChild(0).gameObject);
                }
                else { break; }
            }
        }
    }

}
