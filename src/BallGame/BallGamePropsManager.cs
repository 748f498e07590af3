/*
 * Runs one use of an in-game item, from creating the item object for a type through applying it to
 * balls to leaving item mode. CreateProps registers the BallGameOnPropsUsed handler, sets the
 * manager's using flag and picks the item class. BeginUseProps then either auto-uses the item or
 * fetches its target balls and shows the mask. The used event calls the item's BeginUse, and
 * AnimPlayFinished ends the use by clearing beforeUseFinished and calling OnUseFinished.
 * QuitPropsMode undoes the setup and drops the current item.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework.Event;

namespace BallGame
{
    public class BallGamePropsManager
    {
        /// <summary>
        /// Target balls from the item's GetAimBallList, set only in BeginUseProps and read by
        /// CheckIsCanUseOn.
        /// </summary>
        List<BallObjectBase> aimBallList;
        /// <summary>
        /// Null until CreateProps and again after QuitPropsMode; CheckIsHaveUse, CheckIsAimBall and
        /// CheckHasCanUseTo read it with no null check, so they expect an item to be active.
        /// </summary>
        PropsBase currentProps;
        void CreateProps(BallGamePropsType propsType)
        {
            // The handler is registered before the switch, so it is in place even when the type
            // matches no case.
            Game.EventMgr.RegisterEventHandler(EventDefine.BallGameOnPropsUsed, new EventManager.EventHandler(OnPropsUsed));
            BallGameManager.Instance.mIsUsingProps = true;
            // A type with no case leaves currentProps as it was, possibly null, while
            // mIsUsingProps is already true.
            switch (propsType)
            {
                case BallGamePropsType.Props_Hammer:
                    currentProps = new PropsHammer();
                    break;
                case BallGamePropsType.Props_Bomb:
                    currentProps = new PropsBomb();
                    break;
                case BallGamePropsType.Props_NewHammer:
                    currentProps = new PropsNewHammer();
                    break;
                case BallGamePropsType.Props_Refresh:
                    currentProps = new PropsRefresh();
                    break;
                case BallGamePropsType.Props_AddTimes:
                    currentProps = new PropsAddTime();
                    break;
                case BallGamePropsType.Props_Color:
                    currentProps = new PropsColor();
                    break;
                case BallGamePropsType.Props_Cross:
                    currentProps = new PropsCross();
                    break;
                case BallGamePropsType.Props_Pin:
                    currentProps = new PropsPin();
                    break;
                case BallGamePropsType.Props_Brush:
                    currentProps = new PropsBrush();
                    break;

            }
        }

        public void OnGameUseProps(BallGamePropsType propsType)
        {
            // Game path: create the item, then enter interactive item mode.
            CreateProps(propsType);
            BeginUseProps();
        }
        /// <summary>
        /// Guide path: it applies the item directly to the given balls and never activates TouchController or
        /// sets aimBallList, so CheckIsBeProps stays false and CheckIsCanUseOn has no aim list for
        /// this use.
        /// </summary>
        public void OnGuideUseProps(BallGamePropsType propsType, List<BallObjectBase> balls)
        {
            CreateProps(propsType);
            if (this.currentProps.IsAutoUse())
            {
                this.currentProps.AutoUse();
            }
            else
            {
                UseOn(balls);
            }
        }
        void BeginUseProps()
        {
            // Turning TouchController on is what CheckIsBeProps reports as item mode.
            BallGameManager.Instance.mBallGameSceneManager.TouchController.SetActive(true);
            if (this.currentProps.IsAutoUse())
            {
                this.currentProps.AutoUse();
            }
            else
            {
                // Items that are not auto-used need a target list, which ShowPropsMask gets for
                // display and CheckIsCanUseOn later checks against.
                aimBallList = this.currentProps.GetAimBallList();
                BallGameManager.Instance.mBallGameSceneManager.m_SpawnManager.ShowPropsMask(aimBallList);
            }
        }

        public void CancelUse()
        {
            this.QuitPropsMode();
        }

        public void UseOn(List<BallObjectBase> balls)
        {
            // A null or empty selection leaves item mode instead of calling the item with no
            // balls.
            if (balls == null || balls.Count <= 0)
            {
                this.QuitPropsMode();
                return;
            }
            this.currentProps.UseOn(balls);
        }

        public void QuitPropsMode()
        {
            Game.EventMgr.UnregisterEventHandler(EventDefine.BallGameOnPropsUsed, new EventManager.EventHandler(OnPropsUsed));
            var sceneManager = BallGameManager.Instance.mBallGameSceneManager;
            sceneManager.TouchController.SetActive(false);
            BallGameManager.Instance.mIsUsingProps = false;
            var spawnRoot = sceneManager.m_SpawnManager.transform;
            // Walks every child of the spawn root from last to first; each child is expected to
            // carry a BallObjectStruct whose highlight is switched off.
            int i = spawnRoot.childCount - 1;
            while (i >= 0)
            {
                spawnRoot.GetChild(i).GetComponent<BallObjectStruct>().NPCHighLight.SetActive(false);
                i--;
            }
            var mapRoot = sceneManager.goMapRoot.transform;
            i = mapRoot.childCount - 1;
            while (i >= 0)
            {
                mapRoot.GetChild(i).GetComponent<BallObjectStruct>().NPCHighLight.SetActive(false);
                i--;
            }

            // Cleared before the quit event fires, so handlers of BallGameQuitPropsMode see no
            // current item and CheckIfPlayingAnim returns false.
            currentProps = null;
            Game.EventMgr.Fire(EventDefine.BallGameQuitPropsMode);
            sceneManager.HidePropsChoose();
            BallGameManager.Instance.window.QuitPropsMode();
        }

        public bool CheckIsCanUseOn(BallObjectBase ball)
        {
            if (ball == null)
            {
                return false;
            }
            // Only balls with a direct child named HighLight can be targeted.
            if (ball.transform.FindChild("HighLight") == null)
            {
                return false;
            }
            // Once the item has recorded targets, further balls are refused; for example, with two
            // balls in its _aimBallList the count is 2, so this returns false.
            if (this.CheckIsHaveUse())
            {
                return false;
            }
            return aimBallList.Contains(ball);
        }

        /// <summary>
        /// Item mode is read from whether TouchController is active, which BeginUseProps turns on and
        /// QuitPropsMode turns off.
        /// </summary>
        public bool CheckIsBeProps()
        {
            return BallGameManager.Instance.mBallGameSceneManager.TouchController.activeSelf == true;
        }

        public bool CheckIsHaveUse()
        {
            // Reads the item's own _aimBallList, not the aimBallList field.
            return (currentProps._aimBallList != null && currentProps._aimBallList.Count > 0);
        }
        public bool CheckIsAimBall(BallObjectBase ball)
        {
            return this.currentProps._aimBallList != null && this.currentProps._aimBallList.Contains(ball);
        }

        public bool CheckHasCanUseTo()
        {
            // Like CheckIsHaveUse, this counts the item's own list, but it assumes the list
            // exists.
            return (currentProps._aimBallList.Count > 0);
        }

        public BallGamePropsType GetPropsType()
        {
            // Only Pin, Brush and Hammer are told apart; any other item, or none, reports
            // Props_Pin.
            if (currentProps is PropsPin)
            {
                return BallGamePropsType.Props_Pin;
            }
            if (currentProps is PropsBrush)
            {
                return BallGamePropsType.Props_Brush;
            }
            if (currentProps is PropsHammer)
            {
                return BallGamePropsType.Props_Hammer;
            }
            return BallGamePropsType.Props_Pin;
        }

        public void OnPropsUsed(EventDefine eventId, object[] args)
        {
            // The event arguments are ignored; the event only starts the current item, if any.
            if (this.currentProps != null)
            {
                this.currentProps.BeginUse();
            }
        }

        public bool CheckIfPlayingAnim()
        {
            // beforeUseFinished true is read as an animation still playing; with no item this is
            // false.
            return currentProps == null ? false : currentProps.beforeUseFinished;
        }

        public void AnimPlayFinished()
        {
            if (currentProps != null)
            {
                // The flag is cleared before OnUseFinished, so CheckIfPlayingAnim already returns
                // false while the item finishes.
                currentProps.beforeUseFinished = false;
                currentProps.OnUseFinished();
            }
        }
    }
}
