/*
 * Confirm/cancel box: Init sets the message and the two callbacks, and each button runs its
 * callback, if any, and then closes the current box.
 */
using UnityEngine;

public class PayBox : MonoBehaviour {
    public GameObject btnOK;
    public GameObject btnCancel;
    public UILabel text;
    public ConfirmBox.ConfirmDelegate confirmCallBack;
    public ConfirmBox.CancelDelegate cancelCallBack;
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(btnOK).onClick = OnClickBtnOK;
        UIEventListener.Get(btnCancel).onClick = OnClickBtnCancel;
    }

    public void Init(string s, ConfirmBox.ConfirmDelegate confirm, ConfirmBox.CancelDelegate cancel)
    {
        text.text = s;
        confirmCallBack = confirm;
        cancelCallBack = cancel;
    }


    void OnClickBtnOK(GameObject go)
    {
        // Null callbacks are skipped, so Init may pass null for either; the callback runs before
        // CloseBox, while the box is still open.
        if (confirmCallBack != null)
        {

			confirmCallBack ();

        }
		Game.Box.CloseBox();
    }

    void OnClickBtnCancel(GameObject go)
    {
		if (cancelCallBack != null) 
		{
			cancelCallBack ();
		}

		Game.Box.CloseBox();
	
    }
}
