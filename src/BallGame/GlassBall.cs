/*
 * A bottle-shaped ball that ignores selection, highlighting and neighbour impact. On its first
 * save it counts once, shows the ice-break effect, plays the bottle sound and destroys itself at
 * the end of the frame.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace BallGame
{
    public class GlassBall : BallBase
    {
	    /// <summary>
	    /// Set by the first save and cleared again by Init.
	    /// </summary>
	    private bool isImpacted = false;
        public GlassBall()
        {
        }

        public void Init()
        {
            isImpacted = false;
            CurrentBallType = BallType.Glass;
            UtilityTools.SetBallGameSpriteRender(gameObject, GlassBallIcon.bottle.ToString());
			UtilityTools.SetBallGameSpriteRender(ObjectStruct.Mask, GlassBallIcon.bottle + "_mask");
			gameObject.transform.localScale = Vector3.one;
            // The integer Random.Range excludes its upper bound, so the type is 1 to 5.
            BallGameDefine.HumanAnimType animType = (BallGameDefine.HumanAnimType)UnityEngine.Random.Range(1,6);
			ShowHumanAnim(animType);
		}
		public override void HighLight()
        {
        }

        public override void IsSelected()
        {
           
        }

        protected override void SaveSelf()
		{
			// Repeat saves before destruction return here, so OnGlassBallSaved is counted once.
			if (isImpacted)
				return;
			isImpacted = true;
            BallGameManager.Instance.mBallGameData.OnGlassBallSaved();
            GameObject instance = BallGameManager.Instance.mFactory.GetEffect(EffectType.IceBallSavedEffect, null);
            instance.transform.localPosition = gameObject.transform.position;
            instance.transform.position -= Vector3.forward;
			Game.Audio.PlaySound (BallGameDefine.SoundName.Sound_Ball_Break_Bottle);
			base.StartCoroutine (BreakBottle());
		}

		IEnumerator BreakBottle ()
		{
			// Destruction waits until the end of the current frame.
			yield return new WaitForEndOfFrame(); 	
			DestroySelf();
		}

        protected override void SaveImpact()
        {
        }
 	}
}
