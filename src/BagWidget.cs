/*
 * Shows the player's prop bag: Init fills each cell from its GameObject name, read as an item id,
 * and hooks each cell's click to a detail popup. ClickItems fills and places that popup, and the
 * close button hides it.
 */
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

        UIEventListener.Get(_SellBtn).onClick = OnClose;
        UIEventListener.Get(_CloseBtn).onClick = OnCloseDetail;
	}

    public void Init()
    {
        for (int i = 0; i < _Items.Length; i++)
        {
            // Each cell's name must be an integer id, since int.Parse throws otherwise; the same
            // id is also cast to BallGamePropsType to get the count.
            int id = int.Parse(_Items[i].name);
            _Items[i].GetComponent<BagCell>().Init(DataTable.GetItemByID(id).sIcon, Game.DataPool.GetPropsCountByType((BallGamePropsType)id));
            UIEventListener.Get(_Items[i]).onClick = ClickItems;
        }
        _ItemDetail.SetActive(false);
    }

    void ClickItems(GameObject go)
    {
        Tab_Item item = DataTable.GetItemByID(int.Parse(go.name));

        _ItemNameLabel.text = Game.Globalization.GetWord(item.nName);
        _ItemInfoLabel.text = Game.Globalization.GetWord(item.nDescribe);
        // The popup is first moved to the clicked cell's world position, then raised 40 units in
        // its local space.
        _ItemDetail.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z);
        _ItemDetail.SetActive(true);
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
