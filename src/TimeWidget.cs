/*
 * Shows the time left from the life manager as a countdown and lets the player spend diamonds for
 * one extra life. Update refreshes the label every frame and closes the widget once no seconds
 * remain.
 */
using UnityEngine;

public class TimeWidget : BaseWidget {
		public GameObject closeBtn;
		public UILabel timeLabel;
        public GameObject WatchAds;

        
        // Use this for initialization
        private void Start()
        {
			UIEventListener.Get (closeBtn).onClick = OnCloseUI;
			UIEventListener.Get (WatchAds).onClick = OnClickWatchAds;
        }
		
		// Update is called once per frame
        private void Update()
        {
			int time = Game.DataPool.m_LifeMng.GetRemainSecond();
			if (time > 0) {
				int min = time/60;
				// For example, 125 seconds gives min 2 and sec 5, shown as "02:05".
				int sec = (time - min*60) % 60;
				timeLabel.text = string.Format ("{0:D2}:{1:D2}", min, sec);
			} else {
				OnCloseUI(null);
			}		
		}
		
		//关闭事件
		private void OnCloseUI(GameObject obj){
			Game.UI.CloseWidget ();
		}

		//花钻石加一条命
		private void OnClickWatchAds(GameObject obj)
		{
            if (Game.DataPool.DiamondCount < BallGameDefine.oneLifeWasteDiamond) {
				Game.Box.ShowNoticeBox (Game.Globalization.GetWord(30002));
				return;
			}
			// Diamonds are deducted only after the balance check passes; then one life is added
			// and the widget closes.
			Game.DataPool.DiamondCount -= BallGameDefine.oneLifeWasteDiamond;
			Game.DataPool.m_LifeMng.AddLife (1);
			OnCloseUI(null);

		}
}
