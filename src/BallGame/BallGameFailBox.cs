/*
 * Runs the fail dialog. Show activates it and stores the retry and quit callbacks. Start wires
 * NGUI click listeners: the background and the replay button call retry and then hide the dialog,
 * while the quit button calls quit and disables both button colliders.
 */
using System;
using UnityEngine;



namespace BallGame
{
	public class BallGameFailBox : MonoBehaviour
	{
		//相关物体
		public GameObject failBg;
		public GameObject quitBtnBg;
		public GameObject replayBtnBg;

		//事件
		public delegate void RetryEventHandler();
		public delegate void QuitEventHandler();
		private event RetryEventHandler retryEvent;
		private event QuitEventHandler quitEvent;

		//绑定事件
		private void Start()
		{
			BindEvents();
		}

		private void BindEvents()
		{
			UIEventListener.Get(failBg).onClick = OnBtnClick;
			UIEventListener.Get(quitBtnBg).onClick = ExitBtnClick;
			UIEventListener.Get(replayBtnBg).onClick = OnBtnClick;
		}

		//点击事件处理回掉
		private void OnBtnClick(GameObject btn)
		{
			if (retryEvent != null)
			{
				retryEvent();
			}
			// This is Unity's overloaded null check. The retry callback may already have destroyed
			// this object, and touching gameObject on a destroyed component would throw.
			if (this == null)
			{
				return;
			}
			this.gameObject.SetActive(value: false);
		}

		private void ExitBtnClick(GameObject btn)
		{
			if (quitEvent != null)
			{
				quitEvent();
			}
			quitBtnBg.GetComponent<BoxCollider>().enabled = false;
			replayBtnBg.GetComponent<BoxCollider>().enabled = false;
		}

		//显示界面
		public void Show(RetryEventHandler retrycallback, QuitEventHandler quitcallback)
		{
			this.gameObject.SetActive(value: true);
			retryEvent = retrycallback;
			quitEvent = quitcallback;
		}
	}
}
