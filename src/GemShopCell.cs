/*
 * Fills one gem shop cell from the shop table by ID. When its icon is tapped, it opens a
 * BuyConfirm panel for the same entry under the parent ShopWidget's root.
 */
using UnityEngine;
using Framework.Data;

public class GemShopCell : MonoBehaviour
{

    public GameObject goFreeLabel;
    public UILabel lbFreeCount;
    public UILabel lbFreeValue;
    public UILabel lbCount;
    public UISprite spIcon;

    public GameObject goIcon;

    /// <summary>
    /// Shop table ID; it is cast to the shop entry enum both here and when opening the confirm
    /// panel.
    /// </summary>
    int m_Tab_ShopID;

	// Use this for initialization
	void Start ()
    {
        UIEventListener.Get(goIcon).onClick = OnIconClick;
	}

    public void Init(int id )
    {
        m_Tab_ShopID = id;
        Tab_Shop info = DataPool.GetShopTab((BallGameDefine.ShopTabItem)m_Tab_ShopID);
      
        lbFreeValue.text = "¥ " + float.Parse(info.price_RMB).ToString("f2");
       
        lbCount.text = "X" + info.number.ToString();


        // The bonus label appears only when the entry gives extra units.
        if (info.discount > 0)
        {
            lbFreeCount.text = "X" + info.discount.ToString();
            goFreeLabel.SetActive(true);
        }
        else
        {
            goFreeLabel.SetActive(false);
        }

        spIcon.spriteName = info.icon;
        spIcon.MakePixelPerfect();
    }

    void OnIconClick(GameObject go)
    {
        GameObject cellDetaial = Game.UI.ShowUIItem(UINames.BuyConfirm);

        // The panel is reparented first, then its position and scale are reset, so it sits centred
        // and at unit size under the shop root.
        cellDetaial.transform.parent = GetComponentInParent<ShopWidget>().root;
        cellDetaial.transform.localPosition = Vector3.zero;
        cellDetaial.transform.localScale = Vector3.one;

        cellDetaial.GetComponent<BuyConfirm>().Init((BallGameDefine.ShopTabItem)m_Tab_ShopID);

    }
}
