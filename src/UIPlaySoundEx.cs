using UnityEngine;

/// <summary>
/// 按钮点击音效组件
/// </summary>
public class UIPlaySoundEx : MonoBehaviour {
}
