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

    BallGameDefine.ShopTabItem m_ShopTabItem;

    void Start()
    {

        UIEventListener.Get(goClose).onClick = OnCloseClick;
        UIEventListener.Get(goBuy).onClick = OnBuyClick;

    }

    public void Init(BallGameDefine.ShopTabItem shopTabItem)
    {
        m_ShopTabItem = shopTabItem;
        if (m_ShopTabItem == default(BallGameDefine.ShopTabItem))
        {
            OnCloseClick(null);
            return;
        }

        Tab_Shop info = DataPool.GetShopTab(shopTabItem);

        spItemIcon.spriteName = info.Icon;
        spItemIcon.MakePixelPerfect();

        lbPrice.text = float.Parse(info.Price).ToString("f2");
        lbCount.text = info.BuyNum.ToString();

        if (info.FreeNum > 0)
        {
            goCountTips.SetActive(true);
            goDiscount.SetActive(true);
            lbFreeGift.text = info.FreeNum.ToString();
            lbTotalCount.text = (info.BuyNum + info.FreeNum).ToString();
        }
        else
        {
            goCountTips.SetActive(false);
            goDiscount.SetActive(false);
        }

        if (info.TagValue != info.Price)
        {
            goDiscountValue.SetActive(true);
            lbGiftCount.text = float.Parse(info.TagValue).ToString("f2");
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
        CarrierIAPManager.zr.Pay(goodID, this.gameObject.name, "OnChinaMobileHePayFinished");
    }



    public void OnChinaMobileHePayFinished(string szParam)
    {
        Game.Log("OnChinaMobileHePayFinished = " + szParam);

        string[] strs = szParam.Split('|');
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
            Game.acf.ShowNoticeBox(Game.ace.GetWord(LanguageIDDefine.CarrierIAPFailed));
        }
    }



    private void OnPaySuccess()
    {
        Tab_Shop info = DataPool.GetShopTab(m_ShopTabItem);

        int count = info.BuyNum;
        if (info.FreeNum > 0)
        {
            count += info.FreeNum;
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

                Game.acg.IncreaseProps((BallGame.BallGamePropsType)m_ShopTabItem, count);
                break;

            case BallGameDefine.ShopTabItem.GiftBag_NewPlayer_ChangWan:
            case BallGameDefine.ShopTabItem.GiftBag_ShuangWan_ChuangGuan:
            case BallGameDefine.ShopTabItem.GiftBag_Surprise_JingXi:
                break;

            case BallGameDefine.ShopTabItem.Gem_20:
            case BallGameDefine.ShopTabItem.Gem_50:
            case BallGameDefine.ShopTabItem.Gem_100:
            case BallGameDefine.ShopTabItem.Gem_200:
                Game.acg.ࢣ += count;
                break;
        }

        if (Game.ࠋ.GetActivedWinName() == UINames.GameWindow)
        {
            Destroy(this.gameObject);
        }
        else
        {
            Game.ࠋ.CloseWidget();
        }

        GameObject go =Game.ࠋ.ShowUIItem(UINames.GainShow);

        go.GetComponent<GainShow>().Init(info.Icon, count);

        go.transform.parent = Game.ࢂ.ࢉ;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

    }

    private void OnPayfailure()
    {
        Destroy(this.gameObject);
        Game.acf.ShowNoticeBox(Game.ace.GetWord(LanguageIDDefine.CarrierIAPFailed));
    }
   
}
