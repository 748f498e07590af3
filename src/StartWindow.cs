/*
 * When the window starts, it hooks startBtn's click to a handler that asks Game.UI to show the map
 * window.
 */
using UnityEngine;

/// <summary>
/// 开始界面: 开始按钮进入地图界面
/// </summary>
public class StartWindow : BaseWindow {

	public GameObject startBtn;

	void Start () {
		UIEventListener.Get(startBtn).onClick = OnClickStart;
	}

	void OnClickStart(GameObject go)
	{
		Game.UI.ShowWindow(UINames.MapWindow);
	}
}
