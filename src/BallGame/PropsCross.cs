/*
 * Turns every general ball currently in the spawn into a cross ball of the same colour, with a
 * prop-use effect on each. GetAimBallList supplies the targets held in the inherited _aimBallList.
 * PlayAnim only raises the props-used event. BeginUse does the conversion, records an analytics
 * event and tells the props manager the animation is finished.
 */
namespace BallGame
{
    using System.Collections.Generic;
    using UnityEngine;

    public class PropsCross : PropsBase
    {
        public override void BeginUse()
        {
            Game.Audio.PlaySound(BallGameDefine.SoundName.UI_Click);
            foreach (BallObjectBase ball in base._aimBallList)
            {
                if (ball != null)
                {
                    // The effect is parented to the ball's EffectRoot at zero local offset, so it
                    // sits on the ball and moves with it.
                    GameObject effect = BallGameManager.Instance.mFactory.GetEffect(EffectType.UsePropEffect, null);
                    effect.transform.parent = ball.ObjectStruct.EffectRoot;
                    effect.transform.localPosition = Vector3.zero;
                    // The ball's type changes while its GameObject and current colour are kept.
                    BallGameManager.Instance.mBallGameData.ConvertBallTypeWithoutDestroy(ball.gameObject, BallType.Cross, ball.CurrentColor, -1);
                }
            }
            AnalyticsManager.Instance.RecordEventWithTypeArg("4", BallGameManager.Instance.mBallGameData.cityIdGet.ToString());
            // Completion is reported here directly, because PlayAnim for this prop spawns no
            // animation that would report it.
            BallGameManager.Instance.mPropsManager.AnimPlayFinished();
        }

        public override List<BallObjectBase> GetAimBallList() => 
            BallGameManager.Instance.mBallGameData.GetBallInSpawnByType<BallObjectBase>(typeof(GeneralBall));

        public override int GetMyTabID() => 
            1;

        public override BallGamePropsType GetPropsType() => 
            BallGamePropsType.Props_Cross;

        public override void PlayAnim()
        {
            Game.EventMgr.Fire(Framework.Event.EventDefine.BallGameOnPropsUsed);
        }
    }
}
