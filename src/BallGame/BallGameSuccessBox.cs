/*
 * Holds the success dialog's references and its click handling. Start binds NGUI listeners: the
 * background and the quit button call the replay callback, and the replay button calls the go-on
 * callback. Either handler then disables all three colliders.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
	public class BallGameSuccessBox : MonoBehaviour
	{
		//相关物体
		public GameObject failBg;
		public GameObject quitBtnBg;
		public GameObject replayBtnBg;
		public Transform Star;
		public Animator SuccessAnimator;

		public UILabel spUseCountLabel;
		public GameObject FlyEffAnim;
		public GameObject GameSuccessAwardTips;
		public UIGrid RewardGrid;

		//事件
		public delegate void ReplayEventHandler();
		public delegate void GoOnEventHandler();
		private event ReplayEventHandler replayEvent;
		private event GoOnEventHandler goonEvent;

		//绑定事件
		private void Start()
		{
			awakeMe();
		}

		//绑定事件
		private void awakeMe()
		{
			UIEventListener.Get(failBg).onClick = OnBtnClick;
			UIEventListener.Get(quitBtnBg).onClick = OnBtnClick;
			// The handlers are crossed by name, so replayBtnBg goes to the go-on path.
			UIEventListener.Get(replayBtnBg).onClick = BackBtnClick;
		}

		public void Show(GoOnEventHandler ongoevent, ReplayEventHandler replayevent, List<GameReward> rewards = null)
		{
		}

		//隐藏金星
		public void HideBgEffect()
		{
			Star.gameObject.SetActive(value: false);
		}

		//处理点击事件
		private void BackBtnClick(GameObject btn)
		{
			if (goonEvent != null)
			{
				goonEvent();
			}
			// Disabling every collider stops a second click from firing the callback again.
			failBg.GetComponent<BoxCollider>().enabled = false;
			replayBtnBg.GetComponent<BoxCollider>().enabled = false;
			quitBtnBg.GetComponent<BoxCollider>().enabled = false;
		}

		private void OnBtnClick(GameObject btn)
		{
			if (replayEvent != null)
			{
				replayEvent();
			}
			failBg.GetComponent<BoxCollider>().enabled = false;
			replayBtnBg.GetComponent<BoxCollider>().enabled = false;
			quitBtnBg.GetComponent<BoxCollider>().enabled = false;
		}
	}
}
