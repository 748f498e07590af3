namespace BallGame
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Turns every ordinary ball in play into a cross ball, keeping its colour, and attaches a use
    /// effect to each.
    /// </summary>
    public class PropsCross : PropsBase
    {
        public override void BeginUse()
        {
            Game.soundManager.PlaySound(BallGameDefine.SoundName.UI_Click);
            foreach (BallObjectBase base2 in base.m_ballAimList)
            {
                if (base2 != null)
                {
                    GameObject effect = BallGameManager.Instance.ballGameResource.GetEffect(EffectType.UsePropEffect, null);
                    effect.transform.parent = base2.ballView.effectRoot;
                    effect.transform.localPosition = Vector3.zero;
                    // Converts in place, so the ball keeps its slot; -1 is passed as the last
                    // argument unchanged.
                    BallGameManager.Instance.ballGameCtrl.ConvertBallTypeWithoutDestroy(base2.gameObject, BallType.Cross, base2.objectColor, -1);
                }
            }
            // Records the use with the current level as the argument; 4 is the event type sent.
            AnalyticsManager.Instance.RecordEventWithTypeArg(4.ToString(), BallGameManager.Instance.ballGameCtrl.gameLevel.ToString());
            // Ends the overlay animation here because PlayAnim only fires the used event.
            BallGameManager.Instance.gameUIOverlay.AnimPlayFinished();
        }

        public override List<BallObjectBase> GetAimBallList() => 
            BallGameManager.Instance.ballGameCtrl.GetBallInSpawnByType<BallObjectBase>(typeof(GeneralBall));

        public override int GetMyTabID() => 
            1;

        public override BallGamePropsType GetPropsType() => 
            BallGamePropsType.Props_Cross;

        public override void PlayAnim()
        {
            Game.eventManager.Fire(Framework.Event.EventDefine.BallGameOnPropsUsed);
        }
    }
}
