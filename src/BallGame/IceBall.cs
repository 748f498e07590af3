/*
 * An ice ball that takes one, two or three hits. Each save shows an effect and sound, then either
 * destroys and reports the ball or lowers its level and starts a cooldown. During the cooldown,
 * further saves do nothing. StatusUpdate keeps the stored level and the sprites in step. It can't
 * be selected or highlighted, and its impact reaches no neighbours.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace BallGame
{
    public class IceBall : BallBase
    {
        private IceBallType iceBallType;
        /// <summary>
        /// Saves are ignored while this is false, during the cooldown after a hit.
        /// </summary>
        private bool isImpact = true;


        public void Init(IceBallType status)
        {
			StatusUpdate(status);
			gameObject.transform.localScale = Vector3.one;
			CurrentBallType = BallType.IceBall;
            UtilityTools.SetBallGameSpriteRender(ObjectStruct.Mask, ((IceBallIcon)status).ToString() + "_mask");
            // A random figure (type 1 to 5) is added only when none exists yet.
            if (HumanAnim == null)
            {
                BallGameDefine.HumanAnimType animType = (BallGameDefine.HumanAnimType)UnityEngine.Random.Range(1,6);
                ShowHumanAnim(animType);
            }
        }

        protected override void SaveSelf()
        {
            // During the cooldown not even the effect or sound plays.
            if (!isImpact)
                return;

            GameObject instance = BallGameManager.Instance.mFactory.GetEffect(EffectType.IceBallSavedEffect, null);
            instance.transform.localPosition = gameObject.transform.position;
            instance.transform.position -= Vector3.forward;
            Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Ice_Broken);

            // Hammer props break the ball at any level. Example: a ThreeTime ball hit by a blast
            // becomes TwoTime and then OneTime, and only its third separate hit calls
            // OnIceBallSaved and destroys it.
            if (SaveCause == SaveCauseFactor.PropsHammer
                || iceBallType == IceBallType.OneTime
                || SaveCause == SaveCauseFactor.PropsNewHammer)
            {
                BallGameManager.Instance.mBallGameData.OnIceBallSaved();
                DestroySelf();
            }
            else if (iceBallType == IceBallType.TwoTime)
            {
                StatusUpdate(IceBallType.OneTime);
                // After a partial hit, further saves are ignored for BALL_BROKEN_TIME_GAP seconds, so
                // one blast cannot remove several hits.
                this.BrokeCD();
            }
            else if (iceBallType == IceBallType.ThreeTime)
            {
                StatusUpdate(IceBallType.TwoTime);
                this.BrokeCD();
            }
        }

		protected override void SaveImpact()
		{
			// Returns in both cases, so an ice ball's save never spreads to other balls.
			if (!isImpact)
				return;
		}

        /// <summary>
        /// The level's numeric value is cast to IceBallIcon to name the body sprite. The mask uses
        /// that name plus "_mask".
        /// </summary>
        public void StatusUpdate(IceBallType status)
        {
            iceBallType = status;
            string str = ((IceBallIcon)status).ToString();
            UtilityTools.SetBallGameSpriteRender(gameObject, str);
            UtilityTools.SetBallGameSpriteRender(ObjectStruct.Mask, str + "_mask");
        }

		/// <summary>
		/// isImpact stays false until DelayBroke restores it after BALL_BROKEN_TIME_GAP seconds.
		/// </summary>
		public void BrokeCD()
		{
			isImpact = false;
			base.StartCoroutine (DelayBroke());
		}

     
		IEnumerator DelayBroke()
		{
			yield return new WaitForSeconds (BallGameDefine.BALL_BROKEN_TIME_GAP);
			isImpact = true;
		}

        public override void HighLight()
        {
        }

        public override void IsSelected()
        {
            
        }

	
		public IceBallType GetIceBallType()
		{
			return iceBallType;
		}
    }
}
