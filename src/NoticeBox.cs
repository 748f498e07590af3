/*
 * Message box that shows text given to Init and closes the current box on click.
 */
using UnityEngine;

public class NoticeBox : MonoBehaviour
{
    public GameObject btn;
    public UILabel text;
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(btn).onClick = OnClickBtn;
    }

    public void Init(string s) 
    {
        text.text = s;
    }

    void OnClickBtn(GameObject go) 
    {
        Game.Box.CloseBox();
    }
}
