using UnityEngine;

/// <summary>
/// 所有的部件都会继承此类，比如商品信息的窗口。
/// </summary>
public class BaseWidget: MonoBehaviour {
	
	/// <summary>
	/// Shared base type; UIManager looks this component up on loaded widget prefabs.
	/// </summary>
	public BaseWidget()
	{
	}
}
