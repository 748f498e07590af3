using System.Collections.Generic;
using BallGame;
using UnityEngine;
using Framework.Event;
using Framework.Game;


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
            // The same GeneralBall filter as the bomb item.
            return BallGameManager.Instance.dataManager.GetBallInSpawnByType<BallObjectBase>(typeof(GeneralBall));
        }
        //播放道具动画，使用道具时间轴
        public override void BeginUse()
        {

            
            Game.Instance.PlaySound(BallGameDefine.SoundName.UI_Click);
            foreach (BallObjectBase ball in this._aimBallList)
            {
                // Null entries are skipped in case the ball was removed.
                if (ball != null)
                {
                    //播放使用道具特效
                    GameObject effect = BallGameManager.Instance.effectManager.GetEffect(BallGame.EffectType.UsePropEffect, null);
                    effect.transform.parent = ball.ball.effectContainer.transform;
                    effect.transform.localPosition = Vector3.zero;


                    //动画结束，将这个球转为彩球
                    BallGameManager.Instance.dataManager.ConvertBallTypeWithoutDestroy(ball.transform.gameObject, BallType.ColorBall, ball.ballID, -1);
                }
            }
            //道具使用量统计
            AnalyticsManager.Instance.RecordEventWithTypeArg("6", BallGameManager.Instance.dataManager.currentLevel.ToString());
            // This UI call tells the manager the animation is done, in the same way as the bomb
            // item.
            BallGameManager.Instance.uiManager.AnimPlayFinished();
        }
        //在Ball上播放动画
        public override void PlayAnim()
        {

            // Firing the event is the whole animation step.
            Game.messageCenterComponent.Fire(EventDefine.BallGameOnPropsUsed);
        }
        //返回道具tab的id
        public override int GetMyTabID()
        {
            return 1;
        }
        //返回道具的枚举类型
        public override BallGamePropsType GetPropsType()
        {
            return BallGamePropsType.Props_Color;
        }

    }
}
