/*
 * Brush prop that repaints balls to a color the player picks. BeforeUse opens the scene's choice
 * panel with BeforeUseFinished as its callback, so the chosen color arrives as the stored
 * parameter. PlayAnim shows the brush animation at the first target. BeginUse then reads that
 * color and recolors each valid target while keeping its ball type.
 */
using System.Collections.Generic;
using UnityEngine;
using BallGame;
using Framework.Event;
using System;

namespace BallGame
{
    public class PropsBrush : PropsBase
    {

        public PropsBrush()
        {

        }
        //获得目标ball
        public override List<BallObjectBase>  GetAimBallList()
        {
            List<System.Type> exceptTypeList = new List<Type>();
            //不能改变冰块和彩球的颜色
            exceptTypeList.Add(typeof(IceBall));
            exceptTypeList.Add(typeof(ColorBall));

            // Every ball type in the spawn area except the two excluded above is a target.
            List<BallObjectBase> ballList = BallGameManager.Instance.mBallGameData.GetBallInSpawnExceptTypeList(exceptTypeList);
            
            return ballList;
        }
        //播放道具动画，播放刷子动画
        public override void BeforeUse()
        {
            BallGameManager.Instance.mBallGameSceneManager.ShowPropsChoose(_aimBallList, new BallGameSceneManager.OnShowPropsChooseFinished(this.BeforeUseFinished));

        }
        //由动画中的时间轴调用
        public override void BeginUse()
        {
            //如果没有选择颜色或者选择了白色，直接返回
            if (this._beforeUseFinishedParams == null)
            {
                return;
            }
            // The parameter must be a boxed ObjectColor; any other type throws on this cast.
            ObjectColor  color = (ObjectColor)this._beforeUseFinishedParams;
            if (color == ObjectColor.White)
            {
                return;
            }
            // The choice panel is hidden only once a real color is in hand; on the early returns
            // above it stays shown and no ball changes.
            BallGameManager.Instance.mBallGameSceneManager.HidePropsChoose();
            foreach (BallObjectBase ball in this._aimBallList)
            {
                // Skips targets that are null, are not BallBase or are ice balls, because
                // ConvertBall needs the BallBase type to keep.
                if (ball == null || ball as BallBase == null || ball as IceBall != null)
                {
                    continue;
                }
                BallGameManager.Instance.mFactory.ConvertBall(ball.transform.gameObject, (ball as BallBase).GetBallType(), color, -1);
            }
        }
        //创建刷子动画
        public override void PlayAnim()
        {
            //屏幕中间播放刷子动画
            GameObject ani = BallGameManager.Instance.mFactory.CreatePropsAnim(BallGame.BallGamePropsAnims.Game_shuazi);
            ani.transform.parent = BallGameManager.Instance.mBallGameSceneManager.goMainGameWindow.transform;
            // Needs at least one target, or this indexing throws. The brush sits at that ball's x
            // and y, with z fixed at -8.
            Vector3 pos = this._aimBallList[0].transform.position;
            ani.transform.position = new Vector3(pos.x, pos.y, -8f);
            Animator an = ani.transform.GetComponentInChildren<Animator>();
            // Starts the brush animator in its "Stand" state.
            an.Play("Stand");
        }

        //返回道具tab的id
        public override int GetMyTabID()
        {
            return 70000002;
        }
        //返回道具的枚举类型
        public override BallGamePropsType GetPropsType()
        {
            return BallGamePropsType.Props_Brush;
        }
    }
}
