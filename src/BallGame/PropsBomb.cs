/*
 * Bomb prop that turns each general ball in the spawn area into a bomb of the same color. It keeps
 * the base BeforeUse, so PlayAnim only fires the props-used event as soon as targets are set.
 * BeginUse does the conversion, records usage and tells the props manager its animation is done.
 */
using System.Collections.Generic;
using BallGame;
using UnityEngine;
using Framework.Event;

namespace BallGame
{
    public class PropsBomb :PropsBase{

        public PropsBomb()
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
            
            // Null entries are skipped. Each remaining ball gets a use-prop effect at its effect
            // root and is converted in place, not destroyed, into a Bomb with its current color.
            foreach (BallObjectBase ball in this._aimBallList)
            {
                if (ball != null)
                {
                    GameObject effect = BallGameManager.Instance.mFactory.GetEffect(BallGame.EffectType.UsePropEffect, null);
                    effect.transform.parent = ball.ObjectStruct.EffectRoot;
                    effect.transform.localPosition = Vector3.zero;
                    BallGameManager.Instance.mBallGameData.ConvertBallTypeWithoutDestroy(ball.transform.gameObject, BallType.Bomb, ball.CurrentColor, -1);
                }
            }
            //道具使用量统计
            AnalyticsManager.Instance.RecordEventWithTypeArg("5", BallGameManager.Instance.mBallGameData.cityIdGet.ToString());
            // Reports to the props manager only after every target has been converted.
            BallGameManager.Instance.mPropsManager.AnimPlayFinished();
        }

        //返回道具tab的id
        public override int GetMyTabID()
        {
            return 1;
        }
        //返回道具的枚举类型
        public override BallGamePropsType GetPropsType()
        {
            return BallGamePropsType.Props_Bomb;
        }
        //在Ball上播放动画
        public override void PlayAnim()
        {
            
            Game.EventMgr.Fire(EventDefine.BallGameOnPropsUsed);
        }

    }
}
