/*
 * Shows an about panel: Start fills Text2 from BallGameDefine.AboutInfo and wires closeBtn to
 * close the current widget.
 */
using UnityEngine;

public class AboutWidget : BaseWidget {

	public UILabel Text2;
	public GameObject closeBtn;

    // Use this for initialization
	new void Start () {
        UIEventListener.Get(closeBtn).onClick = OnClose;

        Text2.text = BallGameDefine.AboutInfo;
	}

    void OnClose(GameObject go)
    {
        Game.UI.CloseWidget();
    }
	
}
