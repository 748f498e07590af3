/*
 * Empty MonoBehaviour base for windows; UIManager.ShowWindow fetches windows through it.
 */
using UnityEngine;

/// <summary>
/// 所有的窗口都会继承此类，比如好友窗口、商店窗口、离线信息窗口、角色属性窗口等等
/// </summary>
public class BaseWindow: MonoBehaviour {
	
	public BaseWindow()
	{
	}
	
	void Start () { 
	}
}
