/*
 * Lets the player switch music and sound on or off and shows the game version. OnEnable syncs both
 * indicator objects with the current audio flags each time the panel appears. Each click then
 * flips its flag and sets the matching object's active state to the new value.
 */
using UnityEngine;

public class SettingWidget : BaseWidget {
		public GameObject closeBtn;
		public GameObject musicBtn;
		public GameObject soundBtn;
		public GameObject musicCloseObj;
		public GameObject soundCloseObj;
		public UILabel version;

        // Use this for initialization
        private void Start()
        {
			UIEventListener.Get (closeBtn).onClick = OnClickClose;
			UIEventListener.Get (musicBtn).onClick = OnClickMusic;
			UIEventListener.Get (soundBtn).onClick = OnClickSound;
        }

        void OnEnable()
        {
			musicCloseObj.SetActive(Game.Audio.EnableMusic);
			soundCloseObj.SetActive(Game.Audio.EnableSound);
			// The minor part is cast to int before formatting, so the label reads like "1.3".
			version.text = BallGameDefine.BallGameVersionMajor + "." + ((int)BallGameDefine.BallGameVersionMinor).ToString();
        }

		private void OnClickClose(GameObject obj){
			Game.UI.CloseWidget ();
		}

		private void OnClickMusic(GameObject obj){
			Game.Audio.EnableMusic = !Game.Audio.EnableMusic;
			musicCloseObj.SetActive(Game.Audio.EnableMusic);
		}

		private void OnClickSound(GameObject obj){
			Game.Audio.EnableSound = !Game.Audio.EnableSound;
			soundCloseObj.SetActive(Game.Audio.EnableSound);
		}
}
