/*
 * Color prop that turns each general ball in the spawn area into a color ball of the same color.
 * Like the bomb prop, it keeps the base BeforeUse, so PlayAnim only fires the props-used event.
 * BeginUse converts the targets, records usage and reports the animation finished to the props
 * manager.
 */
using System.Collections.Generic;
using BallGame;
using UnityEngine;
using Framework.Event;


namespace BallGame
{
    public class PropsColor : PropsBase
    {

        public PropsColor()
        {

        }
        //获得目标ball
        public override List<BallObjectBase> GetAimBallList()
        {
            return BallGameManager.Instance.mBallGameData.GetBallInSpawnByType<BallObjectBase>(typeof(GeneralBall));
        }
        //播放道具动画，使用道具时间轴
        public override void BeginUse()
        {

            
            Game.Audio.PlaySound(BallGameDefine.SoundName.UI_Click);
            // Null targets are skipped; every other target gets the effect and the conversion.
            foreach (BallObjectBase ball in this._aimBallList)
            {
                if (ball != null)
                {
                    //播放使用道具特效
                    GameObject effect = BallGameManager.Instance.mFactory.GetEffect(BallGame.EffectType.UsePropEffect, null);
                    effect.transform.parent = ball.ObjectStruct.EffectRoot;
                    effect.transform.localPosition = Vector3.zero;


                    //动画结束，将这个球转为彩球
                    BallGameManager.Instance.mBallGameData.ConvertBallTypeWithoutDestroy(ball.transform.gameObject, BallType.ColorBall, ball.CurrentColor, -1);
                }
            }
            //道具使用量统计
            AnalyticsManager.Instance.RecordEventWithTypeArg("6", BallGameManager.Instance.mBallGameData.cityIdGet.ToString());
            // Called after the loop, so the props manager hears of completion only once all
            // targets are converted.
            BallGameManager.Instance.mPropsManager.AnimPlayFinished();
        }
        //在Ball上播放动画
        public override void PlayAnim()
        {

            Game.EventMgr.Fire(EventDefine.BallGameOnPropsUsed);
        }
        //返回道具tab的id
        public override int GetMyTabID()
        {
            // Returns the same tab id as the bomb and add-time props.
            return 1;
        }
        //返回道具的枚举类型
        public override BallGamePropsType GetPropsType()
        {
            return BallGamePropsType.Props_Color;
        }

    }
}
