/*
 * Yes/no dialog: Init sets the prompt and optional callbacks, and either button runs its callback,
 * if one is set, then closes the box through Game.Box.
 */
using UnityEngine;

public class ConfirmBox : MonoBehaviour
{

    public GameObject goSure;
    public GameObject goCancel;

    public UILabel lbTip;

    public ConfirmDelegate sureDelegate;
    public CancelDelegate cancelDelegate;

    public delegate void ConfirmDelegate();
    public delegate void CancelDelegate();

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(goSure).onClick = OnSureClick;
        UIEventListener.Get(goCancel).onClick = OnCancelClick;
    }

    public void Init(string tip, ConfirmDelegate sure, CancelDelegate cancel)
    {
        lbTip.text = tip;
        this.sureDelegate = sure;
        this.cancelDelegate = cancel;
    }

    void OnSureClick(GameObject go)
    {
        if (sureDelegate != null)
        {
            sureDelegate();
        }
        // The box closes even with no callback set, so null is accepted for either action.
        Game.Box.CloseBox();
    }

    void OnCancelClick(GameObject go)
    {
        if (cancelDelegate != null)
        {
            cancelDelegate();
        }
        Game.Box.CloseBox();
    }
}
