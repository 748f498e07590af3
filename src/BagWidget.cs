using UnityEngine;

using BallGame;
using Framework.Data;

public class BagWidget : BaseWidget {

    public GameObject[] _Items;
    public GameObject _ItemDetail;
    public UILabel _ItemNameLabel;
    public UILabel _ItemInfoLabel;
    public GameObject _CloseBtn;
    public GameObject _SellBtn;

	// Use this for initialization
	new void Start () {

        // The sell button is wired to close the whole widget.
        UIEventListener.Get(_SellBtn).onClick = OnClose;
        UIEventListener.Get(_CloseBtn).onClick = OnCloseDetail;
	}

    void ClickItems(GameObject go)
    {
        // Item buttons must be named with the numeric item ID; other names make int.Parse throw.
        Tab_Item item = DataTable.GetItemByID(int.Parse(go.name));

        _ItemNameLabel.text = Game.CurrentLanguage.GetWord(item._WordIDName);
        _ItemInfoLabel.text = Game.CurrentLanguage.GetWord(item._WordIDInProp);
        _ItemDetail.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z);
        _ItemDetail.SetActive(true);
        // Activated at the item's world position first, then raised 40 local units to sit above
        // the item.
        _ItemDetail.transform.localPosition += new Vector3(0, 40f, 0);
    }

    void OnCloseDetail(GameObject go)
    {
        _ItemDetail.SetActive(false);
    }

    void OnClose(GameObject go)
    {
        Game.UI.CloseWidget();
    }
}
