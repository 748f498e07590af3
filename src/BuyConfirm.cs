/*
 * Shows a purchase confirmation panel for one shop entry and runs its payment. Init fills the
 * icon, price, count and bonus labels from the shop table. The buy button asks the carrier payment
 * manager to pay for the entry's good ID, and the result comes back as a '|'-separated string to
 * OnChinaMobileHePayFinished. On success the bought amount is credited and a gain popup is shown;
 * on failure or an empty result a notice box replaces the panel. m_ShopTabItem is set by Init and
 * read by both the buy and result handlers, so Init must run before a purchase.
 */
using UnityEngine;
using Framework.Data;

public class BuyConfirm : MonoBehaviour
{
    public GameObject goClose;
    public GameObject goBuy;
    public UISprite spItemIcon;
    public UILabel lbPrice;
    public UILabel lbCount;
    public GameObject goCountTips;
    public UILabel lbFreeGift;
    public UILabel lbGiftCount;
    public UILabel lbTotalCount;
    public GameObject goDiscount;
    public GameObject goDiscountValue;

    /// <summary>
    /// Entry chosen by Init; it is read again to look up the good ID and to credit the purchase.
    /// </summary>
    BallGameDefine.ShopTabItem m_ShopTabItem;

    void Start()
    {

        UIEventListener.Get(goClose).onClick = OnCloseClick;
        UIEventListener.Get(goBuy).onClick = OnBuyClick;

    }

    public void Init(BallGameDefine.ShopTabItem shopTabItem)
    {
        m_ShopTabItem = shopTabItem;
        // The enum's zero value counts as no entry, so the panel closes itself at once instead of
        // reading the table.
        if (m_ShopTabItem == default(BallGameDefine.ShopTabItem))
        {
            OnCloseClick(null);
            return;
        }

        Tab_Shop info = DataPool.GetShopTab(shopTabItem);

        spItemIcon.spriteName = info.icon;
        spItemIcon.MakePixelPerfect();

        // price_RMB is stored as text; parsing and reformatting with two decimals turns "6" into
        // 6.00.
        lbPrice.text = float.Parse(info.price_RMB).ToString("f2");
        lbCount.text = info.number.ToString();

        if (info.discount > 0)
        {
            goCountTips.SetActive(true);
            goDiscount.SetActive(true);
            lbFreeGift.text = info.discount.ToString();
            // The total is base plus bonus, e.g. number 10 and discount 2 show 12.
            lbTotalCount.text = (info.number + info.discount).ToString();
        }
        else
        {
            goCountTips.SetActive(false);
            goDiscount.SetActive(false);
        }

        // The two prices are compared as strings, so the second price row shows whenever the texts
        // differ, even if they parse to the same number.
        if (info.cost_RMB != info.price_RMB)
        {
            goDiscountValue.SetActive(true);
            lbGiftCount.text = float.Parse(info.cost_RMB).ToString("f2");
        }
        else
        {
            goDiscountValue.SetActive(false);
        }
    }


    void OnCloseClick(GameObject go)
    {
        Destroy(gameObject);
    }

    void OnBuyClick(GameObject go)
    {
        string goodID = DataPool.GetPayGoodID(m_ShopTabItem);

        Game.Log("Buy GoodID = " + goodID);
        // Passes this object's name and the result handler's name along with the good ID.
        CarrierIAPManager.Instance.Pay(goodID, this.gameObject.name, "OnChinaMobileHePayFinished");
    }



    public void OnChinaMobileHePayFinished(string szParam)
    {
        Game.Log("OnChinaMobileHePayFinished = " + szParam);

        string[] strs = szParam.Split('|');
        // The second field holds the status: 3 is canceled and leaves the panel open, 1 is
        // success, 2 is failure, and 0 is none. Any other code does nothing.
        if ("3" == strs[1])
        {
            Game.Log("OnChinaMobileHePayFinished Canceled");
            return;
        }
        else if ("1" == strs[1])
        {
            Game.Log("OnChinaMobileHePayFinished Success");
            OnPaySuccess();
        }
        else if ("2" == strs[1])
        {
            Game.LogError("OnChinaMobileHePayFinished Failed");
            OnPayfailure();
        }
        else if ("0" == strs[1])
        {
            Game.LogError("OnChinaMobileHePayFinished NONE");
            UnityEngine.Object.Destroy(this.gameObject);
            Game.Box.ShowNoticeBox(Game.Globalization.GetWord(LanguageIDDefine.CarrierIAPFailed));
        }
    }



    private void OnPaySuccess()
    {
        Tab_Shop info = DataPool.GetShopTab(m_ShopTabItem);

        // The credited amount matches the total Init showed: number plus any bonus.
        int count = info.number;
        if (info.discount > 0)
        {
            count += info.discount;
        }

        switch (m_ShopTabItem)
        {
            case BallGameDefine.ShopTabItem.Prop_Cross:
            case BallGameDefine.ShopTabItem.Prop_Bomb:
            case BallGameDefine.ShopTabItem.Prop_Color:
            case BallGameDefine.ShopTabItem.Prop_Refresh:
            case BallGameDefine.ShopTabItem.Prop_NewHammer:
            case BallGameDefine.ShopTabItem.Prop_AddTime:
            case BallGameDefine.ShopTabItem.Prop_AddLife:

                // This cast relies on each of these entries having the same numeric value as the
                // matching props type.
                Game.DataPool.IncreaseProps((BallGame.BallGamePropsType)m_ShopTabItem, count);
                break;

            case BallGameDefine.ShopTabItem.GiftBag_NewPlayer_ChangWan:
            case BallGameDefine.ShopTabItem.GiftBag_ShuangWan_ChuangGuan:
            case BallGameDefine.ShopTabItem.GiftBag_Surprise_JingXi:
                // Gift bag entries credit nothing in this method.
                break;

            case BallGameDefine.ShopTabItem.Gem_20:
            case BallGameDefine.ShopTabItem.Gem_50:
            case BallGameDefine.ShopTabItem.Gem_100:
            case BallGameDefine.ShopTabItem.Gem_200:
                Game.DataPool.DiamondCount += count;
                break;
        }

        // Over the game window only this panel is removed; elsewhere the current widget is closed.
        if (Game.UI.GetActivedWinName() == UINames.GameWindow)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Game.UI.CloseWidget();
        }

        // The popup gets the same icon and the credited count, then is placed under the widgets
        // root at zero offset and unit scale.
        GameObject go =Game.UI.ShowUIItem(UINames.GainShow);

        go.GetComponent<GainShow>().Init(info.icon, count);

        go.transform.parent = Game.Config._Widgets;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

    }

    private void OnPayfailure()
    {
        Destroy(this.gameObject);
        Game.Box.ShowNoticeBox(Game.Globalization.GetWord(LanguageIDDefine.CarrierIAPFailed));
    }
   
}
