/*
 * A yellow fire ball that can turn one nearby general ball into another fire ball and that reports
 * to the game data when it is saved. FiredGeneralBall is the spreading step: it does nothing when
 * this ball's firedBallIndexID equals lastFiredBall, and otherwise converts one randomly chosen
 * general ball within FIRE_BALL_RANGE in place. The empty HighLight and IsSelected overrides keep
 * the ball out of highlighting and the selection list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace BallGame
{
    public class FireBall : BallBase
    {
        /// <summary>
        /// Compared with mBallGameData.lastFiredBall in FiredGeneralBall; when they are equal, this
        /// ball does not spread.
        /// </summary>
        public int firedBallIndexID;
        public void Init()
        {
            CurrentBallType = BallType.FireBall;
            UtilityTools.SetBallGameSpriteRender(gameObject, BallIcon.ball_yellow.ToString());
            UtilityTools.SetBallGameSpriteRender(ObjectStruct.Mask, BallIcon.ball_yellow.ToString() + "_mask");
            GameObject effectObject = BallGameManager.Instance.mFactory.CreateEffect(EffectType.FireBallEffect);
            effectObject.transform.parent = ObjectStruct.EffectRoot;
            effectObject.transform.localPosition = Vector3.zero;
            effectObject.transform.localScale = Vector3.one;
        }

        public BallType GetBallType()
        {
            return BallType.FireBall;
        }
        protected override void SaveSelf()
        {
            BallGameManager.Instance.mBallGameData.OnFireBallSaved();
            GameObject effectObject = BallGameManager.Instance.mFactory.GetEffect(EffectType.FireBallSavedEffect);
            // Copies the ball's world position into the effect, then moves it one unit along
            // negative z.
            effectObject.transform.localPosition = gameObject.transform.position;
            effectObject.transform.position -= Vector3.forward;
        }

        public bool FiredGeneralBall()
        {
            if (BallGameManager.Instance.mBallGameData.lastFiredBall == firedBallIndexID)
                return false;

            // The overlap test uses every layer, so any collider in range is checked.
            Collider[] cols = Physics.OverlapSphere(transform.position, BallGameDefine.FIRE_BALL_RANGE);
            List<GeneralBall> generalBallList = new List<GeneralBall>();

            GeneralBall generalBall = null;
            for (int i = 0; i < cols.Length; i++)
            {
                // Looks for the GeneralBall on the collider first, then on its parent; a ball with
                // several overlapping colliders can be added more than once, which weights the
                // random pick toward it.
                generalBall = cols[i].GetComponent<GeneralBall>();
                if (generalBall == null)
                    generalBall = cols[i].transform.parent.GetComponent<GeneralBall>();
                if (generalBall == null)
                    continue;
                else
                    generalBallList.Add(generalBall);
            }

            if (generalBallList.Count <= 0)
            {
                Game.Log("No Ball Can Fired By FireBall : " + Index);
                return false;
            }

            // The integer Range excludes its upper bound, so with 3 candidates the index is 0, 1
            // or 2.
            int index = UnityEngine.Random.Range(0, generalBallList.Count);
            // The chosen ball is converted to a yellow fire ball without being destroyed.
            BallGameManager.Instance.mBallGameData.ConvertBallTypeWithoutDestroy(generalBallList[index].gameObject, BallType.FireBall, ObjectColor.Yellow);
            return true;
        }

        //Only show in Unity Scene Panel
        void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.white;
            // The drawn sphere has the same radius that FiredGeneralBall searches.
            Gizmos.DrawSphere(transform.position, BallGameDefine.FIRE_BALL_RANGE);
        }

        protected override void SaveImpact()
        {
            // Saving a fire ball has no area effect beyond SaveSelf; it only removes itself.
            DestroySelf();
        }

        public override void HighLight()
        {
        }

        public override void IsSelected()
        {
        }
    }
}
