/*
 * Shows a level-start banner. Init fills in the goal counts and picks the special-goal icon. Play
 * then slides the panel in from x 900 to 0, waits 1.5 seconds and slides it out to x -1000. Each
 * step first removes any leftover TweenPosition, so only one tween drives the position at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
	public class BallGameSplash : MonoBehaviour
	{
		//相关物体
		public UILabel levelCountLabel;
		public UISprite specialSprite;

		public UISprite missionProp;
		public UILabel missionPropCount;

		//初始化
		public void Init(List<int> missionProps, BallGameType specialType)
		{
			// With fewer than two entries only the first goal is shown and the prop icon and count
			// are hidden; otherwise both are shown with the second entry's count.
			if (missionProps.Count < 2)
			{
				missionPropCount.gameObject.SetActive(value: false);
				missionProp.gameObject.SetActive(value: false);
			}
			else
			{
				missionPropCount.gameObject.SetActive(value: true);
				missionProp.gameObject.SetActive(value: true);
				missionPropCount.text = "x" + missionProps[1];
			}
			// Expects at least one entry, since an empty list throws here.
			levelCountLabel.text = "x" + missionProps[0];
			// Any type not listed leaves the sprite name as it was.
			switch (specialType)
			{
				case BallGameType.KillNBalls:
					specialSprite.spriteName = AimSpriteName.icon_qiu.ToString();
					break;
				case BallGameType.KillNIceBall:
					specialSprite.spriteName = AimSpriteName.icon_wu.ToString();
					break;
				case BallGameType.KillAllJelly:
					specialSprite.spriteName = AimSpriteName.icon_ren.ToString();
					break;
				case BallGameType.KillAllIceCube:
					specialSprite.spriteName = AimSpriteName.icon_xue.ToString();
					break;
			}
		}

		//显示
		public void Play()
		{
			// DestroyImmediate is needed here because a deferred Destroy would leave the component
			// in place, so GetComponent would keep finding it and the loop would never end.
			while (GetComponent<TweenPosition>() != null)
			{
				DestroyImmediate(GetComponent<TweenPosition>());
			}
			TweenPosition tween = base.gameObject.AddComponent<TweenPosition>();
			tween.from = new Vector3(900f, 0f, 0f);
			tween.to = new Vector3(0f, 0f, 0f);
			tween.PlayForward();
			EventDelegate param = new EventDelegate(OnShowInFinished);
			tween.AddOnFinished(param);
		}

		private void OnShowInFinished()
		{
			while (GetComponent<TweenPosition>() != null)
			{
				DestroyImmediate(GetComponent<TweenPosition>());
			}
			StartCoroutine(showinanim());
		}

		private void OnShakeEnd()
		{
			while (GetComponent<TweenPosition>() != null)
			{
				DestroyImmediate(GetComponent<TweenPosition>());
			}
		}

		/// <summary>
		/// Runs after the slide-in finishes. The new tween's finish callback removes it, so a later
		/// Play starts with no tween attached.
		/// </summary>
		private IEnumerator showinanim()
		{
			yield return new WaitForSeconds(1.5f);
			TweenPosition tween = base.gameObject.AddComponent<TweenPosition>();
			tween.from = new Vector3(0f, 0f, 0f);
			tween.to = new Vector3(-1000f, 0f, 0f);
			tween.PlayForward();
			EventDelegate param = new EventDelegate(OnShakeEnd);
			tween.AddOnFinished(param);
		}
	}
}
