/*
 * Shows a purchasable gift bag and handles its purchase. Init hides the bag panels, shows the
 * panel for the chosen GiftBagType and sets shopTabItem, which later picks the pay good ID, the
 * gift contents, the name and the icon. Both buy buttons start a payment whose result string
 * arrives through OnChinaMobileHEPayFinished. On success, OnGetGiftFinished grants diamonds and
 * props, records some bags in PlayerPrefs, fires GiftBagOpend, closes this widget and opens a
 * GainShow. The OK button closes the widget and may open the gem shop.
 */
using UnityEngine;
using Framework.Data;
using BallGame;
using static BallGameDefine;
using Framework;
using Framework.Event;

public class GiftBagWidget : BaseWidget
{
    /// <summary>
    /// Android and iOS members can share one shop entry; for example, Android_SurpriseBag and
    /// iOS_SurpriseBag both map to GiftBag_Surprise_JingXi in Init.
    /// </summary>
    public enum GiftBagType
    {
        Android_NewPlayerBag = 0,
        Android_ShuangWanBag = 1,
        Android_SurpriseBag = 2,
        Android_ChaoZhiBag = 3,
        Android_DaoJuBag = 4,
        Android_FestivalBag = 5,
        iOS_SurpriseBag = 6,
        iOS_ChuangGuan = 7,
        iOS_ChangWan = 8,
    }

    public UILabel nameLabel;
    public GameObject okButton;

    public GameObject contentObject;				//双玩闯关具体内容
    public GameObject loadingObject;				//双玩闯关加载防止显示更新频繁
    public GameObject newPlayerBagObject;
    public GameObject shuangWanBagObject;			//安卓双玩闯关具体礼包类型
    public GameObject surpriseBagObject;			//安卓惊喜礼包类型
    public GameObject chaoZhiBagObject;				//安卓超值礼包
    public GameObject festivalBagObject;			//节日礼包
    public GameObject daoJuBagObject;				//安卓道具类型
    public GameObject changWanObject;
    public GameObject iOSChuangGuanIcon;			//iOS闯关小图
    public GameObject iOSSurpriseBagObject;			//iOS惊喜礼包具体内容类型
    public GameObject iOSBuyButton;					//iOS礼包购买按钮
    public GameObject newPlayerNotice;				//新手礼包声明文字
    public Transform itemRoot;
    public GameObject shuangWanEffect;				//安卓双玩大礼包特效物体
    public GameObject daoJuItemsObject;
    public GameObject buyButton;

    public UISprite firstItemSprite;				//第一个道具图
    public UISprite secondItemSprite;				//第二个道具图
    public UILabel firstItemCount;					//第一个道具个数
    public UILabel secondItemCount;					//第二个道具个数

    /// <summary>
    /// These fields are set in Init and read again by the purchase and grant paths, so Init must
    /// run before any button is clicked.
    /// </summary>
    private GiftBagType giftBagType;
    private ShopTabItem shopTabItem;								//礼包ID
    /// <summary>
    /// Used only for the DaoJu bag, where it offsets the gift ID.
    /// </summary>
    private BallGamePropsType propsType;							//道具ID

    void Start()
    {
        // The OK button only closes the widget and may redirect, while both buy buttons share one
        // purchase handler.
        UIEventListener.Get(okButton).onClick = SureStoryOkButton;

        UIEventListener.Get(iOSBuyButton).onClick = ConnectChinaMobileHE;

        UIEventListener.Get(buyButton).onClick = ConnectChinaMobileHE;
    }

    /// <summary>
    /// 特别初始化DaoJu礼包
    /// </summary>
    /// <param name="arg_1"></param>
    public void InitDaoJuGiftBag(BallGamePropsType arg_1)
    {
        // propsType must be set before Init, because the DaoJu case reads it to find the gift.
        propsType = arg_1;
        Init(GiftBagType.Android_DaoJuBag);
    }

    public void Init(GiftBagType arg_1, bool arg_2 = false)
    {
        Tab_Shop tShop;
        Tab_Gift tGift;
        Tab_Item tItem;

        // The Android panels are reset and the effect is turned on, so only the selected type's
        // panel shows; the DaoJu case turns the effect off again.
        loadingObject.SetActive(false);
        contentObject.SetActive(true);
        newPlayerNotice.SetActive(arg_2);
        newPlayerBagObject.SetActive(false);
        shuangWanBagObject.SetActive(false);
        surpriseBagObject.SetActive(false);
        daoJuBagObject.SetActive(false);
        festivalBagObject.SetActive(false);
        chaoZhiBagObject.SetActive(false);
        shuangWanEffect.SetActive(true);
        daoJuItemsObject.SetActive(false);

        giftBagType = arg_1;

        switch (giftBagType)
        {
            case GiftBagType.Android_DaoJuBag:
                shopTabItem = ShopTabItem.GiftBag_DaoJu;

                daoJuBagObject.SetActive(true);
                shuangWanEffect.SetActive(false);
                daoJuItemsObject.SetActive(true);

                tShop = DataPool.GetShopTab(shopTabItem);
                // The gift ID is the shop entry's item_id plus the props enum value; for example,
                // item_id 100 and a props value of 3 give gift 103.
                tGift = DataTable.GetGiftByID(tShop.item_id + (int)propsType);

                // Only the first two item slots of the gift are shown, in the two fixed sprite and
                // count widgets.
                tItem = DataTable.GetItemByID(tGift.GetItemIDbyIndex(0));
                firstItemSprite.spriteName = tItem.sIcon;

                tItem = DataTable.GetItemByID(tGift.GetItemIDbyIndex(1));
                secondItemSprite.spriteName = tItem.sIcon;

                firstItemCount.text = tGift.GetItemNumbyIndex(0).ToString();
                secondItemCount.text = tGift.GetItemNumbyIndex(1).ToString();
                break;
            case GiftBagType.Android_NewPlayerBag:
                shopTabItem = ShopTabItem.GiftBag_NewPlayer_ChangWan;

                newPlayerBagObject.SetActive(true);
                break;
            case GiftBagType.Android_SurpriseBag:
                shopTabItem = ShopTabItem.GiftBag_Surprise_JingXi;

                surpriseBagObject.SetActive(true);
                break;
            case GiftBagType.Android_ChaoZhiBag:
                shopTabItem = ShopTabItem.GiftBag_ChaoZhi;

                chaoZhiBagObject.SetActive(true);
                break;
            case GiftBagType.Android_ShuangWanBag:
                shopTabItem = ShopTabItem.GiftBag_ShuangWan_ChuangGuan;

                shuangWanBagObject.SetActive(true);
                break;
            case GiftBagType.iOS_SurpriseBag:
                shopTabItem = ShopTabItem.GiftBag_Surprise_JingXi;

                iOSSurpriseBagObject.SetActive(true);
                break;
            case GiftBagType.iOS_ChuangGuan:
                shopTabItem = ShopTabItem.GiftBag_ShuangWan_ChuangGuan;

                iOSChuangGuanIcon.SetActive(true);
                break;
            case GiftBagType.iOS_ChangWan:
                shopTabItem = ShopTabItem.GiftBag_NewPlayer_ChangWan;//畅玩礼包

                changWanObject.SetActive(true);
                break;
            case GiftBagType.Android_FestivalBag:
                shopTabItem = ShopTabItem.GiftBag_Festival;

                festivalBagObject.SetActive(true);
                break;
            default:
                Game.LogError("Not Define Gift Bag");
                Destroy(gameObject);
                break;
        }


        // The title comes from the shop entry's name key, translated through Globalization.
        nameLabel.text = Game.Globalization.GetWord(DataPool.GetShopTab(shopTabItem).name);				//名字
    }

    void ConnectChinaMobileHE(GameObject arg_1)
    {
        string tGoodID;

        tGoodID = DataPool.GetPayGoodID(shopTabItem);

        Game.Log("Buy GoodID = " + tGoodID);
        // The callback string passed here names OnChinaMobileHEPayFinished below, and the object
        // name is this widget's GameObject.
        CarrierIAPManager.Instance.Pay(tGoodID, gameObject.name, "OnChinaMobileHEPayFinished");
    }

    /// <summary>
    /// The argument is '|'-separated, and the second field is the status code. For example, "x|1"
    /// grants the gift.
    /// </summary>
    public void OnPayResult(string arg_)
    {
        string[] tStrList;

        Game.Log("OnChinaMobileHEPayFinished = " + arg_);
        tStrList = arg_.Split(new char[] { '|' });

        // "1" grants the gift, "2" and "0" show the failure notice, and "3" is only logged; any
        // other code does nothing.
        if ("3" == tStrList[1])
        {
            Game.Log("OnChinaMobileHEPayFinished Canceled");
        }
        else if ("1" == tStrList[1])
        {
            OnGetGiftFinished();
        }
        else if ("2" == tStrList[1])
        {
            Game.Log("OnChinaMobileHEPayFinished Failed");
            ShowPayFailedNotice();
        }
        else if ("0" == tStrList[1])
        {
            Game.Log("OnChinaMobileHEPayFinished NONE");
            ShowPayFailedNotice();
        }
    }

    public void OnChinaMobileHEPayFinished(string arg_)
    {
        OnPayResult(arg_);
    }

    void ShowPayFailedNotice()
    {
        Game.Box.ShowNoticeBox(Game.Globalization.GetWord(LanguageIDDefine.CarrierIAPFailed));
        return;
    }

    void OnGetGiftFinished()
    {
        int nGoodID;
        Tab_Gift tGift;

        int tProps;

        int tPropsCount;
        GameObject tGainEffect;

        Game.Log("OnGetGiftFinished Success");
        // This uses the same ID rule as the DaoJu case in Init, so the granted gift is the one
        // that was displayed.
        nGoodID = DataPool.GetShopTab(shopTabItem).item_id;
        if (shopTabItem == ShopTabItem.GiftBag_DaoJu)
        {
            nGoodID += (int)propsType;
        }
        tGift = DataTable.GetGiftByID(nGoodID);

        // Diamonds are added only when the gift lists a positive money amount.
        if (tGift.nMoneyNum > 0)
        {
            Game.DataPool.DiamondCount += tGift.nMoneyNum;
        }

        int i;
        // Item slots are read in order until the first ID that is not positive. For example, IDs
        // 5, 7, 0 grant two props, each cast directly to BallGamePropsType.
        for (i = 0; tGift.GetItemIDbyIndex(i) > 0; i++)
        {
            tProps = tGift.GetItemIDbyIndex(i);
            tPropsCount = tGift.GetItemNumbyIndex(i);
            Game.DataPool.IncreaseProps((BallGamePropsType)tProps, tPropsCount);
        }

        // Only the new-player bag and the two surprise bags write a PlayerPrefs flag here; the
        // other types write nothing.
        switch (giftBagType)
        {
            case GiftBagType.Android_NewPlayerBag:
                PlayerPrefs.SetString(PlayerPrefsKeys.AdsNewPlayerGift, StringMyEncode.encode("WML"));
                break;
            case GiftBagType.Android_ShuangWanBag:
                Game.Log(string.Empty);
                break;
            case GiftBagType.Android_SurpriseBag:
                PlayerPrefs.SetString(PlayerPrefsKeys.AdsSurpriseGiftBag, StringMyEncode.encode("WML"));
                break;
            case GiftBagType.iOS_SurpriseBag:
                PlayerPrefs.SetString(PlayerPrefsKeys.IosSurpriseGiftBag, StringMyEncode.encode("WML"));
                break;
            default:
                break;
        }

        Game.EventMgr.Fire(EventDefine.GiftBagOpend);
        // This widget is closed before the GainShow is created. The GainShow is then placed under
        // the widget root at zero position and unit scale.
        Game.UI.CloseWidget();

        tGainEffect = Game.UI.ShowUIItem(UINames.GainShow);

        // The shop entry's icon is shown with a count of 1, whatever the gift contains.
        tGainEffect.GetComponent<GainShow>().Init(DataPool.GetShopTab(shopTabItem).icon, 1);

        tGainEffect.transform.parent = Game.Config._Widgets;
        tGainEffect.transform.localPosition = Vector3.zero;
        tGainEffect.transform.localScale = Vector3.one;
    }

    void SureStoryOkButton(GameObject arg_1)
    {
        bool bFromString;
        string strForceShopJump = "";
        ShopWidget tShopScene = null;

        Game.UI.CloseWidget();

        bFromString = false;
        // The jump is enabled only when the remote config value is exactly "true"; a null, empty
        // or other value leaves it off.
        strForceShopJump = Umeng.Analytics.GetConfigParamForKey("EnableShopJump");
        if (!string.IsNullOrEmpty(strForceShopJump))
        {
            if (strForceShopJump == "true")
            {
                bFromString = true;
            }
        }

        // A ShuangWan bag always opens the gem shop, and iOS_ChuangGuan opens it only when the
        // flag is on; every other type just closes.
        if (giftBagType == GiftBagType.Android_ShuangWanBag
            || (giftBagType == GiftBagType.iOS_ChuangGuan && bFromString))
        {
            tShopScene = Game.UI.ShowWidget(UINames.ShopWidget) as ShopWidget;
            tShopScene.Init(ShopWidget.ShopType.Gem_Shop);
        }
    }
}
