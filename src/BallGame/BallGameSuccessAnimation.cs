/*
 * Provides handlers that spawn a star effect under a star slot, play sounds and fire the
 * props-used event. Once the props animation ends, they also notify the props manager and fade out
 * the undone-level object.
 */
using Framework.Event;
using UnityEngine;

namespace BallGame
{
	public class BallGameSuccessAnimation : MonoBehaviour
	{
		public Transform[] starTrans;
		public GameObject level_undone;

		//星星动画
		public void OnStarAnimation(int index)
		{
			GameObject effectByType = BallGameManager.Instance.mFactory.GetEffect(EffectType.StarEffect, null);
			// The index is one-based, so index 1 parents the effect to starTrans[0].
			effectByType.transform.parent = starTrans[index - 1];
			effectByType.transform.localPosition = Vector3.zero;
			effectByType.transform.localScale = Vector3.one;
		}

		//播放星星音效
		public void OnStarPlaySound()
		{
			Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Star);
		}

		//更新主页道具数量
		public void OnPropsUse()
		{
			Game.EventMgr.Fire(EventDefine.BallGameOnPropsUsed);
		}

		//道具券动画结束后的操作
		public void OnPropsAnimFinished()
		{
			AnimPropsCountDown();
		}

		//道具消耗动画
		private void AnimPropsCountDown()
		{
			BallGameManager.Instance.mPropsManager.AnimPlayFinished();
			TweenAlpha tweenAlpha = level_undone.AddComponent<TweenAlpha>();
			tweenAlpha.from = 1f;
			tweenAlpha.to = 0f;
			tweenAlpha.duration = 0.9f;
			tweenAlpha.PlayForward();
			// Destroying after 1 second lets the 0.9 second fade finish before the object is
			// removed.
			Object.Destroy(level_undone.gameObject, 1f);
		}

		public void PlaySound(BallGameDefine.SoundName type)
		{
			Game.Audio.PlaySound(type);
		}
	}
}
