/*
 * Unity component that forwards app lifecycle events to Umeng Analytics: it reports a resume when
 * it starts and when the app unpauses, a pause when it pauses, and process termination on quit.
 */
using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour
{
        private bool isPause;

        void Start()
        {
            // Keeps this object through scene loads so later pause and quit callbacks still reach
            // it.
            DontDestroyOnLoad(transform.gameObject);
            Analytics.onResume(Analytics.AppKey, Analytics.ChannelId);
        }

        void OnApplicationPause(bool pauseStatus)
        {						
			// Reports the state the callback gives: onPause when paused, onResume when resumed.
			isPause = pauseStatus;
			switch (isPause)
            {
                case true:
                    Analytics.onPause();
                    break;
                default:
                    Analytics.onResume(Analytics.AppKey, Analytics.ChannelId);
                    break;
            }
        }

        void OnApplicationQuit()
        {
            Analytics.onKillProcess();
        }
}
