/*
 * Help panel that closes the current widget when its close button is clicked.
 */
using UnityEngine;
using Framework.Data;

public class HelpWidget : BaseWidget 
{

    public GameObject btnClose;

	// Use this for initialization
	void Start () 
	{
        UIEventListener.Get(btnClose).onClick = CloseHelpWidget;
	}

    void CloseHelpWidget(GameObject go) 
    {
		Game.UI.CloseWidget();
    }
}
