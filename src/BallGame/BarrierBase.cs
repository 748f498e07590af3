/*
 * Abstract barrier that counts hits in Break. Once the count reaches the subclass's BrokenTimes
 * threshold, it plays a stone-break sound, spawns a break effect and destroys its own game object.
 */
using BallGame;
using System;
using System.Collections;
using UnityEngine;

namespace BallGame
{
	public abstract class BarrierBase : MonoBehaviour
	{
		/// <summary>
		/// Number of times Break has been called on this barrier.
		/// </summary>
		public int mBrokenTimes;
		protected BarrierBase()
		{
		}
		public void Break()
		{
			mBrokenTimes++;
			if (mBrokenTimes >= BrokenTimes())
			{
				StartCoroutine(_Dispear());
			}
		}
		public abstract int BrokenTimes();
		public abstract bool CanCross();
		public abstract BarrierType GetBarrierType();
		public abstract bool CanBreak();
		private IEnumerator _Dispear()
		{
			// Waits until the end of the frame in which Break was called before destroying the
			// object.
			yield return new WaitForEndOfFrame();
			Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Stone_Bomb);
			GameObject mEffectObj = BallGameManager.Instance.mFactory.GetEffect(EffectType.StoneBrokeEffect);
			// The effect sits at the barrier's world position, shifted by -9 on z.
			mEffectObj.transform.localPosition = transform.position + new Vector3(0.0f, 0.0f, -9.0f);
			UnityEngine.Object.DestroyImmediate(gameObject);
			yield break;
		}
	}
}
