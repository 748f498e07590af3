/*
 * Runs the ball game's step-by-step tutorial. Init disables the board's active colliders and has
 * the spawn manager create the guide balls. Each step then shows a ball mask, the guide widget and
 * an animated hand, whose GameObject name holds its place in the step's guide list. Other classes
 * drive progress by calling OnShowGuideMaskFinished, OnGuideBallSaved and the props methods, which
 * advance CurrGuideStep. When the steps run out, or a guide ball can't be found, OnGuideFinished
 * restores the colliders, destroys the guide data and leaves guide mode.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Framework.Data;
using Framework.Event;
using Framework.Audio;
using Framework.UI;


namespace BallGame
{
    public class BallGameGuideManager
    {
        #region 静态成员
        #endregion

        #region 变量属性
        // 当前引导关卡步骤
        public int CurrGuideStep { get; private set; }
        // 当前引导步骤
        public BallGameGuideStep CurrGuideState {
            get { return mGuideState; }
            // Every assignment is logged before it is stored, even when the value does not change.
            set {
                Game.Log("BallGame Guide Step Changed From : " + mGuideState + " To " + value);
                mGuideState = value;
            }
        }
        #endregion

        #region 字段

        // 当前引导步骤
        private BallGameGuideStep mGuideState;
        // 是否为道具引导功能
        private bool mPropsGuideMode;
        /// <summary>
        /// Set by OnShowPropsGuideMaskFinished, then read when the guide prop is clicked or used.
        /// </summary>
        private BallGamePropsType mGuideProps;
        /// <summary>
        /// Created once and reused across Init calls. Init reloads it for the current city, and
        /// OnGuideFinished calls its Destroy.
        /// </summary>
        private BallGameGuideData mGuideData;
        // 引导期间被禁用的Collider列表
        List<Collider> mColliderList;


        #endregion

        #region 方法
        #region 属性方法
        #endregion

        #region 功能方法
        // 新手引导 启动板卡初始化
        public void Init()
        {
            CurrGuideState = BallGameGuideStep.BeingInit;
            CurrGuideStep = 1;
            mPropsGuideMode = false;
            if (mGuideData == null)
                mGuideData = new BallGameGuideData();
            mGuideData.Init(BallGameManager.Instance.mBallGameData.cityIdGet);
            mColliderList = new List<Collider>();
            // 禁用所有Collider
            var colliders = BallGameManager.Instance.window.GetComponentsInChildren<Collider>();
            // A collider is disabled and recorded only if it is enabled and its object is active.
            // OnGuideFinished then re-enables exactly these and leaves colliders that were already
            // off untouched.
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].enabled)
                {
                    if (colliders[i].gameObject.activeInHierarchy)
                    {
                        colliders[i].enabled = false;
                        mColliderList.Add(colliders[i]);
                    }
                }
            }
            // Init must run before the other methods, since it creates mColliderList and loads
            // mGuideData.
            StartGuide();
        }

        private void StartGuide()
        {
            CurrGuideStep = 1;
            CreateGuideBall();
        }

        private void CreateGuideBall()
        {
            CurrGuideState = BallGameGuideStep.BeingInit;
            // OnCreateBallDone is the completion callback, so the current step's mask appears only
            // after the spawn manager has created the guide balls.
            BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.CreateGuideBall(mGuideData.GetBallColorIndex(), mGuideData.m_GuideBoxList, OnCreateBallDone);
        }

        private void OnCreateBallDone()
        {
            OnShowGuideMask(CurrGuideStep);
        }

        private void OnShowGuideMask(int step = 1)
        {
            // The hand object is hidden while the mask plays. BeginGuideHand shows it again once
            // the mask finishes.
            BallGameManager.Instance.mBallGameSceneManager.popGo.SetActive(false);
            CurrGuideState = BallGameGuideStep.ShowBallMask;
            BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.ShowGuideMask(step);
        }
        /// <summary>
        /// Called when the spawn manager's mask is done. The guide widget and the hand animation
        /// start together.
        /// </summary>
        public void OnShowGuideMaskFinished()
        {
            ShowGuideWidget();
            BeginGuideHand();
        }

        private void ShowGuideWidget()
        {
            GuideWidget guw = null;
            // The open widget is closed first, so the guide widget is the only one showing.
            Game.UI.CloseWidget();
            guw = Game.UI.ShowWidget(UINames.GuideWidget, true) as GuideWidget;
            guw.Init(mGuideData.GetGuideInforTabIDByStep(CurrGuideStep));
        }

        public int GetCurrentStepGuideBallCount()
        {
            return mGuideData.GetGuideBallCount(CurrGuideStep);
        }

        /// <summary>
        /// Entry point of the props guide. The flag stays set until the prop is used, or until
        /// OnPropsGuideUseOn is called.
        /// </summary>
        public void OnShowPropsGuideMaskFinished(BallGamePropsType props)
        {
            mPropsGuideMode = true;
            mGuideProps = props;
            ShowGuideWidget();
        }

        public void OnPropsGuideClicked()
        {
            // The quit handler is registered for every prop type, before the switch.
            // OnQuitPropsMode removes it the first time the event fires.
            Game.EventMgr.RegisterEventHandler(Framework.Event.EventDefine.BallGameQuitPropsMode, OnQuitPropsMode);
            Game.UI.CloseWidget();
            switch (mGuideProps)
            {
                // Prop types that target a ball advance the step at once. Refresh and AddTimes go
                // to the props manager with no target ball. Any other type does nothing here.
                case BallGamePropsType.Props_Cross:
                case BallGamePropsType.Props_Bomb:
                case BallGamePropsType.Props_Color:
                case BallGamePropsType.Props_NewHammer:
                    OnGuideBallSaved();
                    break;
                case BallGamePropsType.Props_Refresh:
                case BallGamePropsType.Props_AddTimes:
                    OnPropsGuideUse();
                    break;
                default:
                    break;
            }
        }

        public bool IsPropsGuideMode()
        {
            return mPropsGuideMode;
        }

        public void OnPropsGuideUse()
        {
            mPropsGuideMode = false;
            BallGameManager.Instance.mPropsManager.OnGuideUseProps(mGuideProps , null);
        }

        public void OnPropsGuideUseOn(BallObjectBase ball)
        {
            Game.UI.CloseWidget();
            mPropsGuideMode = false;
            // A tap on a ball outside this step's guide list is ignored, but props mode is still
            // cleared and the widget closed.
            if (!CheckBallIsGuideBall(ball))
                return;
            List<BallObjectBase> balls = new List<BallObjectBase>();
            balls.Add(ball);
            BallGameManager.Instance.mPropsManager.OnGuideUseProps(mGuideProps, balls);
        }
        // 退出道具模式
        private void OnQuitPropsMode(Framework.Event.EventDefine evdef, object[] param)
        {
            Game.EventMgr.UnregisterEventHandler(Framework.Event.EventDefine.BallGameQuitPropsMode, OnQuitPropsMode);
            // Input is switched back on before advancing to the next step.
            BallGameManager.Instance.mBallGameSceneManager.TouchController.SetActive(true);

            OnGuideBallSaved();
        }
        // 保存了正确的球，进入到下一步
        public void OnGuideBallSaved()
        {
            CurrGuideState = BallGameGuideStep.OnGuideBallSaved;
            // Example: with two boxes in m_GuideBoxList and GetGuideBoxCount of 3, step 2 shows a
            // mask, step 3 shows the widget after the delay, and step 4 finishes the tutorial.
            CurrGuideStep++;
            // Steps 1 to m_GuideBoxList.Count each show a ball mask. Steps past that, up to
            // GetGuideBoxCount, show only the guide widget, after a 1 second delay. Past both
            // counts, the tutorial ends.
            if (CurrGuideStep <= mGuideData.m_GuideBoxList.Count)
            {
                OnShowGuideMask(CurrGuideStep);
                Game.UI.CloseWidget();
                return;
            }
            if (mGuideData.GetGuideBoxCount() >= CurrGuideStep)
            {
                Game.UI.CloseWidget();
                OnHidePropsClickMask();
                // A temporary host GameObject runs the delay and is passed to Init with the
                // callback. OnDelayShowGuideWidget destroys the object it receives.
                GameObject go = new GameObject();
                var ctr = go.AddComponent<CoroutineTools>();
                ctr.Init(OnDelayShowGuideWidget, 1f, go);
                return;
            }
            OnHidePropsClickMask();
            OnGuideFinished();
            Game.UI.CloseWidget();
        }

        private void OnDelayShowGuideWidget(UnityEngine.Object obj)
        {
            UnityEngine.Object.DestroyImmediate(obj as GameObject);
            ShowGuideWidget();
        }

        public void OnGuideCreateSpecialBall(Framework.Event.EventDefine event_, object[] param)
        {
            CurrGuideState = BallGameGuideStep.OnGuideCreateSpecialBall;
        }
        private void OnHidePropsClickMask()
        {
            // Clears the guide-level flag, hides the hand and calls StartRemainBallCount with
            // false.
            BallGameManager.Instance.mIsGuideLevel = false;
            BallGameManager.Instance.mBallGameSceneManager.popGo.SetActive(false);
            BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.StartRemainBallCount(false);
        }

        public void OnGuideFinished()
        {
            // A destroyed Unity object compares equal to null, so colliders removed during the
            // tutorial are skipped.
            for (int i = 0; i < mColliderList.Count; i++)
            {
                if (mColliderList[i] != null)
                {
                    // 还原Collider
                    mColliderList[i].enabled = true;
                }
            }
            mColliderList.Clear();
            // The list is null afterwards, so another tutorial run needs Init to build a new one.
            mColliderList = null;
            // 销毁Guide数据
            mGuideData.Destroy();
            // Turns off the touch controller that OnQuitPropsMode enabled.
            BallGameManager.Instance.mBallGameSceneManager.TouchController.SetActive(false);
            CurrGuideState = BallGameGuideStep.OnGuideFinished;
            BallGameManager.Instance.window.QuitGuideMode();
        }
        #region  辅助方法

        public bool CheckBallIsGuideBall(BallObjectBase ball)
        {
            List<int> balls = mGuideData.GetGuideBallsByStep(CurrGuideStep);
            // The ball's GameObject name must parse as an integer, or int.Parse throws. A normal
            // ball matches only entries under 100. A BlockBase matches only entries of 100 or
            // more, by comparing against that table row's Posx value.
            int tarColorID = int.Parse(ball.gameObject.name);
            // Example: with a step list of [3, 105], a normal ball named "3" matches. A block
            // named "7" matches only if row 105's Posx is "7".
            if (!(ball is BlockBase))
            {
                if (tarColorID < 100)
                    return balls.Contains(tarColorID);
                return false;
            }
            for (int i = 0; i < balls.Count; i++)
            {
                if (balls[i] < 100)
                    continue;
                // 颜色一致
                if (tarColorID == int.Parse( DataTable.GetBallgameGuideByID(balls[i]).Posx ))
                    return true;
            }
            return false;
        }
        // 开始播放手指引导
        public void BeginGuideHand()
        {
            CurrGuideState = BallGameGuideStep.OnShowGuideHand;
            GameObject guideHand = BallGameManager.Instance.mBallGameSceneManager.popGo;
            // Resets the hand's index pair to the first two entries of the step's list.
            guideHand.name = "0-1";
            PlayGuideHand();
        }
        // 播动画
        void PlayGuideHand()
        {
            BallGameSceneManager root = BallGameManager.Instance.mBallGameSceneManager;
            GameObject guideHand = root.popGo;

            string[] process = guideHand.name.Split('-');

            if (guideHand.GetComponent<TweenPosition>() != null)
            {
                // Removed at once so that only the tween added below drives the hand.
                UnityEngine.Object.DestroyImmediate(guideHand.GetComponent<TweenPosition>());
            }

            var wholeGuide = mGuideData.GetGuideBallsByStep(CurrGuideStep);
            // The hand's GameObject name stores its current pair of indices into this step's guide
            // list as "from-to", starting at "0-1". The list holds two kinds of entry: values
            // under 100 name a ball under the Spawner, and values of 100 or more are guide table
            // IDs whose Posx field names a ball under goMapRoot.
            int startIndex = wholeGuide[int.Parse(process[0])];
            Transform preTarget_open = null;
            // 上个位置
            if (startIndex < 100)
            {
                preTarget_open = root.m_SpawnManager.transform.FindChild(startIndex.ToString());
            }
            else
            {
                startIndex = int.Parse(DataTable.GetBallgameGuideByID(startIndex).Posx);
                preTarget_open = root.goMapRoot.transform.FindChild(startIndex.ToString());
            }

            // If the starting ball can't be found, the tutorial ends instead of animating.
            if (preTarget_open == null)
            {
                OnHidePropsClickMask();
                OnGuideFinished();
                return;
            }

            // Only x and y follow the target. The hand keeps its own z so it stays on its layer.
            guideHand.transform.position = new Vector3(preTarget_open.position.x, preTarget_open.position.y, guideHand.transform.position.z);

            // 如果有两个球作为引导对象
            if (mGuideData.GetGuideBallCount(CurrGuideStep) > 1)
            {
                int nextStep = wholeGuide[int.Parse(process[1])];
                Transform nextTarget_open = null;
                if (nextStep < 100)
                {
                    nextTarget_open = root.m_SpawnManager.transform.FindChild(nextStep.ToString());
                }
                else
                {
                    nextStep = int.Parse(DataTable.GetBallgameGuideByID(nextStep).Posx);
                    nextTarget_open = root.goMapRoot.transform.FindChild(nextStep.ToString());
                }

                // A missing next ball ends the tutorial in the same way.
                if (nextTarget_open == null)
                {
                    OnHidePropsClickMask();
                    OnGuideFinished();
                    return;
                }

                var sp = guideHand.AddComponent<TweenPosition>();
                guideHand.SetActive(true);
                sp.from = new Vector3(preTarget_open.position.x, preTarget_open.position.y, guideHand.transform.position.z);
                sp.to = new Vector3(nextTarget_open.position.x, nextTarget_open.position.y, guideHand.transform.position.z);
                sp.duration = 0.5f;
                // Rewinds the new tween so it plays from the from position.
                sp.ResetToBeginning();
                sp.enabled = true;
                // Each hop ends in OnGuideHandTweenFinished, which renames the hand and calls
                // PlayGuideHand again. The loop runs until the tutorial ends or a ball is missing.
                EventDelegate.Add(sp.onFinished, OnGuideHandTweenFinished);
                return;
            }

            guideHand.SetActive(true);
            var sprite_open = guideHand.AddComponent<TweenPosition>();
            sprite_open.from = new Vector3(preTarget_open.position.x, preTarget_open.position.y, guideHand.transform.position.z);
            // The hand was just moved to the ball, so this target is the ball's x plus 0.4. The
            // ping-pong tween has no finish callback and keeps running until a later PlayGuideHand
            // removes it.
            sprite_open.to = new Vector3(guideHand.transform.position.x + 0.4f, guideHand.transform.position.y, guideHand.transform.position.z);
            sprite_open.duration = 1.0f;
            sprite_open.style = UITweener.Style.PingPong;
            sprite_open.enabled = true;
        }

        // 播完动画了，开始跑到指定位置
        private void OnGuideHandTweenFinished()
        {
            GameObject popguide = BallGameManager.Instance.mBallGameSceneManager.popGo;

            if (popguide.GetComponent<TweenPosition>() != null)
            {
                // Destroy is deferred, so PlayGuideHand, called just below, still finds this
                // component and removes it with DestroyImmediate.
                UnityEngine.Object.Destroy(popguide.GetComponent<TweenPosition>());
            }

            string[] process = popguide.name.Split('-');
            int formerIndex = int.Parse(process[0]);
            // 第二个star位置
            int latterIndex = int.Parse(process[1]);
            int nextFormer = -1;
            int nextLatter = -1;
            // Example with three guide balls: "0-1" becomes "1-2". Since 2 is the last index, the
            // pair is swapped to "2-1", then becomes "1-0", then is swapped to "0-1". The hand
            // walks back and forth along the list.
            if (latterIndex < formerIndex)
            {
                if (latterIndex != 0)
                {
                    nextFormer = formerIndex - 1;
                    nextLatter = latterIndex - 1;
                }
                else
                {
                    nextFormer = latterIndex;
                    nextLatter = formerIndex;
                }
            }
            else
            {
                // Moving forward, both indices advance until the latter reaches the last entry,
                // and then the pair reverses direction.
                if (latterIndex != mGuideData.GetGuideBallCount(CurrGuideStep) - 1)
                {
                    nextFormer = formerIndex + 1;
                    nextLatter = latterIndex + 1;
                }
                else
                {
                    nextFormer = latterIndex;
                    nextLatter = formerIndex;
                }
            }
            popguide.name = nextFormer.ToString() + "-" + nextLatter.ToString();

            PlayGuideHand();
        }

        #endregion
        #endregion
        #endregion
    }
}
