/*
 * Sets the shared steps of a prop. UseOn copies the targets and calls BeforeUse, whose default
 * goes straight to BeforeUseFinished, which sets the flag and calls PlayAnim. OnUseFinished then
 * drops the targets, spends one prop from the data pool and leaves props mode.
 */
using System.Collections.Generic;
using Framework.Event;
using UnityEngine;

namespace BallGame
{
    //道具的基类，后续的道具都应继承此类
    public abstract class PropsBase
    {
        public List<BallObjectBase> _aimBallList;       //目标球集合
        protected object _beforeUseFinishedParams;
        public bool beforeUseFinished = false;
        //获得目标ball
        public abstract List<BallObjectBase> GetAimBallList();
        //播放道具动画，使用道具时间轴
        public abstract void BeginUse();
        //在目标球上播放动画，动画结束后要调用基类的 OnUseFinished
        public abstract void PlayAnim();
        //返回道具tab的id
        public abstract int GetMyTabID();
        //获得道具type
        public abstract BallGamePropsType GetPropsType();

        //使用道具，一般由子类继承掉, 游戏管理器调用此方法
        public virtual void UseOn(List<BallObjectBase> ballList)
        {
            // Copies the list, so later changes to the caller's list leave the targets alone.
            _aimBallList = new List<BallObjectBase>(ballList);
            BeforeUse();            //播放动画
        }
        //在道具不用选择ball的情况，调用此回调
        protected void BeforeUseFinished(object param = null)
        {
            beforeUseFinished = true;
            PlayAnim();
            // Stored after PlayAnim runs, for subclasses to read later in BeginUse; PropsBrush
            // gets the chosen color this way.
            _beforeUseFinishedParams = param;
        }
        //在动画播放完，调用此方法
        public void OnUseFinished()
        {
            // The targets are null after this, so nothing may read _aimBallList until UseOn or
            // AutoUse sets it again.
            _aimBallList.Clear();
            _aimBallList = null;
            //使用道具那个一刻 count-1
            Game.DataPool.UseProps(GetPropsType());
            BallGameManager.Instance.mPropsManager.QuitPropsMode();
        }

        //播放浏览动画
        public virtual void BeforeUse()
        {
            BeforeUseFinished();
        }

        /// <summary>
        /// Defaults to false and AutoUse does nothing; PropsAddTime overrides both.
        /// </summary>
        public virtual  bool IsAutoUse()
        {
            return false;
        }

        public virtual void AutoUse()
        {

        }
    }
}
