/*
 * Runs the map screen: it wires the buttons, keeps the life icons and diamond count current, and
 * decides which gift pack buttons and countdown timers appear. Start binds click handlers and
 * subscribes to the life, diamond and gift bag events, and OnDestroy unsubscribes them. In Unity
 * the first OnEnable runs before Start. Each OnEnable rebuilds the gift buttons from PlayerPrefs,
 * recreates every map region and the picture widget, and refreshes the life sprites and the
 * diamond label. PlayerPrefs keys act as one-time flags, so a pack that opens automatically does
 * so once and then its key is deleted or set.
 */
using UnityEngine;
using Framework;
using Framework.Data;
using Framework.Event;
using System;
using System.Text;

/// <summary>
/// Window for the level map, with its region list, shop entry points and a column of gift pack
/// buttons in Grid.
/// </summary>
public class MapWindow : BaseWindow {

	public GameObject mapSettingBtn;

	/// <summary>
	/// Start reads indices 0 to 2. MapSettingClicked slides every entry in or out with its
	/// TweenPosition.
	/// </summary>
	public GameObject[] mapAreaBtn;
	public UIGrid mapRegionContainer;
	public UIScrollView mapScrollView;
	/// <summary>
	/// One sprite per life slot, filled or empty by ResetLife.
	/// </summary>
	public UISprite[] mapLifeSprite;
	public GameObject bagBtn;
	public GameObject propBuyBtn;
	public GameObject gemBuyBtn;
	public GameObject mapLifeBtn;

	public UIScrollView topScroll;
	public UIGrid Grid;

	public GameObject rightGiftBtn;
	public GameObject richFriendDouble;
	public GameObject surprisePack;
	public GameObject richFriendDiscount;
	public GameObject limitDiscount;
	public GameObject changWanPack;
	public GameObject chuangGuanPack;
	public GameObject iosSurprisePack;

	/// <summary>
	/// Index 0 is the countdown label for rightGiftBtn and index 1 the one for richFriendDouble.
	/// OpenGiftBag reads whether they are active.
	/// </summary>
	public GameObject[] giftTimers;
    public GameObject helpTips;
    public UILabel     DiamondText;

	/// <summary>
	/// Picture widget returned by CreateMapRegion. While it is non-null, InitMapRegions does not
	/// create another.
	/// </summary>
	GameObject mapRegion;

	void Start () {

		UIEventListener.Get (mapAreaBtn [0]).onClick = OnGotoPlayerGuide;
		UIEventListener.Get (mapAreaBtn [1]).onClick = OpenHelpWidget;
		UIEventListener.Get (mapAreaBtn [2]).onClick = OnOpenSettingWidget;
		UIEventListener.Get (mapSettingBtn).onClick = MapSettingClicked;
		UIEventListener.Get (bagBtn).onClick = OnBagBtnClicked;
		UIEventListener.Get (propBuyBtn).onClick = OnPropBuyBtnClicked;
		UIEventListener.Get (gemBuyBtn).onClick = OnGemBuyBtnClicked;
		UIEventListener.Get (mapLifeBtn).onClick = OpenAddLifeWidget;

		// Every gift button shares one handler, which picks the pack type by comparing the sender
		// with these fields.
		UIEventListener.Get (rightGiftBtn).onClick = OpenGiftBag;
		UIEventListener.Get (richFriendDouble).onClick = OpenGiftBag;
		UIEventListener.Get (surprisePack).onClick = OpenGiftBag;
		UIEventListener.Get (richFriendDiscount).onClick = OpenGiftBag;
		UIEventListener.Get (limitDiscount).onClick = OpenGiftBag;
		UIEventListener.Get (changWanPack).onClick = OpenGiftBag;
		UIEventListener.Get (chuangGuanPack).onClick = OpenGiftBag;
		UIEventListener.Get (iosSurprisePack).onClick = OpenGiftBag;

        // Handlers registered here are removed in OnDestroy. If this pairing is dropped, the event
        // manager keeps calling into a destroyed window.
        Game.EventMgr.RegisterEventHandler(EventDefine.BallGameLifeChanged, OnBallLifeChanged);
        Game.EventMgr.RegisterEventHandler(EventDefine.DiamondCountChanged, OnDiamondChanged);
        Game.EventMgr.RegisterEventHandler(EventDefine.GiftBagOpend, OnGiftBagOpend);

	}

    void OnEnable()
    {
        helpTips.SetActive(false);
        InitGiftBag();
        InitMapRegions();
        ResetLife();
        DiamondText.text = Game.DataPool.DiamondCount.ToString();
    }

    /// <summary>
    /// Order matters here: OnGiftBagOpend and the SetActive calls set button visibility before
    /// GetCurrentActiveGiftBag, which starts timers only for buttons that are already active.
    /// </summary>
    void InitGiftBag()
    {
        changWanPack.SetActive(false);
        chuangGuanPack.SetActive(false);
        iosSurprisePack.SetActive(false);
        OnGiftBagOpend(EventDefine.GiftBagOpend, null);
        richFriendDouble.SetActive(true);
        limitDiscount.SetActive(false);

        GetCurrentActiveGiftBag();

        // The stored value is decoded and compared with the marker string. Any other value
        // auto-opens the double pack once and deletes the key. The marker value leaves the key in
        // place and opens nothing.
        if (PlayerPrefs.HasKey(PlayerPrefsKeys.AdsShuangWanGift))
        {
            string boughtGift = PlayerPrefs.GetString(PlayerPrefsKeys.AdsShuangWanGift);
            boughtGift = StringMyEncode.deEncode(boughtGift);
            if (boughtGift != "WML")
            {
                OpenGiftBag(richFriendDouble);
                PlayerPrefs.DeleteKey(PlayerPrefsKeys.AdsShuangWanGift);
            }
        }
        else if (PlayerPrefs.HasKey(PlayerPrefsKeys.ShowAdsShuangWan))
        {
            OpenGiftBag(richFriendDouble);
            PlayerPrefs.DeleteKey(PlayerPrefsKeys.ShowAdsShuangWan);
        }

        // At last level 10, with the new-player button still visible, the pack opens on the first
        // visit only. The key's existence is the flag, and the encoded value it stores is never
        // read.
        if (Framework.Data.LevelDataManager.GetLastLevel() == 10 && rightGiftBtn.activeSelf)
        {
            // Any open widget is closed and the grid laid out even when the pack was already
            // shown and the method returns early.
            Game.UI.CloseWidget();
            if (PlayerPrefs.HasKey(PlayerPrefsKeys.NewPlayerGiftShowDate))
            {
                Grid.Reposition();
                return;
            }
            PlayerPrefs.SetString(PlayerPrefsKeys.NewPlayerGiftShowDate, StringMyEncode.encode("WML"));
            OpenGiftBag(rightGiftBtn);
        }

        Grid.Reposition();
    }

    /// <summary>
    /// A slot counts as full when its 1-based position is at most the current life. With life 3 and
    /// five sprites, slots 0 to 2 get map_Hp1 and slots 3 and 4 get map_Hp2.
    /// </summary>
    void ResetLife()
    {
        int life = Game.DataPool.m_LifeMng.GetLife();

        for (int i = 0; i < mapLifeSprite.Length; ++i)
        {
            mapLifeSprite[i].spriteName = ((life < (i + 1)) ? "map_Hp2" : "map_Hp1");
        }
    }

	/// <summary>
	/// Stores the first-run moment once, then opens a three-day window from it for the new-player
	/// and double packs, and turns on the festival button when today falls inside the festival
	/// pack's month/day range.
	/// </summary>
	void GetCurrentActiveGiftBag () 
	{
		#region Android
		// 新手礼包
		DateTime firstLaunchTime;
		string[] firstLaunchArr;

        if (!PlayerPrefs.HasKey(PlayerPrefsKeys.ShowGiftBagDate))
        {
            firstLaunchTime = DateTime.Now;
            // Stored encoded as year-month-day-hour-minute-second joined by '-', with no zero
            // padding.
            PlayerPrefs.SetString(PlayerPrefsKeys.ShowGiftBagDate, StringMyEncode.encode(firstLaunchTime.Year + "-" + firstLaunchTime.Month + "-" + firstLaunchTime.Day + "-" + firstLaunchTime.Hour + "-" + firstLaunchTime.Minute + "-" + firstLaunchTime.Second));
        }

		firstLaunchArr = StringMyEncode.deEncode(PlayerPrefs.GetString(PlayerPrefsKeys.ShowGiftBagDate)).Split(new char[]{'-'});

        // A stored value with only the three date fields falls back to 23:59:59, so the window
        // ends three days after the end of that day.
        int hour = 23;
        int minute = 59;
        int sencond = 59;
        if (firstLaunchArr.Length >= 6)
        {
            hour = int.Parse(firstLaunchArr[3]);
            minute = int.Parse(firstLaunchArr[4]);
            sencond = int.Parse(firstLaunchArr[5]);
        }

        firstLaunchTime = new DateTime(int.Parse(firstLaunchArr[0]), int.Parse(firstLaunchArr[1]), int.Parse(firstLaunchArr[2]), hour, minute, sencond);

        //偏移3天
        DateTime endTime = firstLaunchTime.AddDays(3);

        // All timers are hidden first, so only those started below are visible, even when the
        // window has already closed.
        foreach (GameObject timer in giftTimers)
        {
            timer.SetActive(false);
        }

        // Both timers share the same endTime. Once the difference reaches zero or below, neither
        // starts and their labels stay hidden.
        TimeSpan NewPlayerTimeDelta = endTime - DateTime.Now;
        if (NewPlayerTimeDelta.TotalSeconds > 0d)
		{
            if (rightGiftBtn.activeSelf)
            {
                giftTimers[0].SetActive(true);
                TimerObject newPlayerGiftTimer = new TimerObject();
                // HideTimer is passed as the callback and deactivates the label it receives.
                newPlayerGiftTimer.Init(BallGameDefine.TimerUnicode.Android_NewPlayer, giftTimers[0].GetComponent<UILabel>(), endTime, HideTimer);
                Game.TimerUpdator.AddTimer(newPlayerGiftTimer);
            }

            if (richFriendDouble.activeSelf)
            {
                giftTimers[1].SetActive(true);
                TimerObject doubleGiftTimer = new TimerObject();
                doubleGiftTimer.Init(BallGameDefine.TimerUnicode.Android_ShuangWan, giftTimers[1].GetComponent<UILabel>(), endTime, HideTimer);
                Game.TimerUpdator.AddTimer(doubleGiftTimer);
            }
		}

		#endregion

        #region 节日礼包
        Tab_Shop festivalShop = DataPool.GetShopTab(BallGameDefine.ShopTabItem.GiftBag_Festival);
        Tab_Gift festivalPack = DataTable.GetGiftByID(festivalShop.item_id);
        // sTime "-1" means the festival pack has no window. Otherwise it reads "M|D-M|D" as
        // start and end.
        if (festivalPack.sTime != "-1")
        {
            string[] festivalPackArr = festivalPack.sTime.Split(new char[] { '-' });
            string[] startDate = festivalPackArr[0].Split(new char[]{'|'});
            string[] lastDay = festivalPackArr[1].Split(new char[]{'|'});

            // The year is fixed for all three dates, so only month and day are compared, with both
            // ends inclusive. A range whose start falls after its end in the calendar never
            // matches.
            DateTime startData = new DateTime(2016, int.Parse(startDate[0]), int.Parse(startDate[1]));
            DateTime endData = new DateTime(2016, int.Parse(lastDay[0]), int.Parse(lastDay[1]));
            DateTime curDate = new DateTime(2016, DateTime.Now.Month, DateTime.Now.Day);

            if (curDate <= endData && curDate >= startData)
            {
                limitDiscount.SetActive(true);
            }
        }
		#endregion
	}

	void HideTimer (BallGameDefine.TimerUnicode uniq, UILabel label)
	{
		label.gameObject.SetActive (false);
	}

	void OnBallLifeChanged(EventDefine eventEnum, params object[] paramsList)
	{
		ResetLife();
	}

	void OnDiamondChanged(EventDefine eventEnum, params object[] paramsList)
	{
        DiamondText.text = Game.DataPool.DiamondCount.ToString();  
	}

    /// <summary>
    /// The Game.instance check skips unregistering when the game object holding the event manager
    /// is already gone, for example during shutdown.
    /// </summary>
    void OnDestroy()
    {
        mapRegion = null;
        if (Game.instance != null)
        {
            Game.EventMgr.UnregisterEventHandler(EventDefine.BallGameLifeChanged, OnBallLifeChanged);
            Game.EventMgr.UnregisterEventHandler(EventDefine.GiftBagOpend, OnGiftBagOpend);
            Game.EventMgr.UnregisterEventHandler(EventDefine.DiamondCountChanged, OnDiamondChanged);
        }
    }

    /// <summary>
    /// The last level unlocks the next area once it passes the midpoint of its own area. For an
    /// area spanning 1 to 20 the sum is 21: last level 11 gives 22 &gt; 21 and shows the next area,
    /// while 10 gives 20 and does not.
    /// </summary>
    void InitMapRegions()
    {
        int areaCount = DataTable.GetFubenArea().Count;
        int lastAreaID = Framework.Data.LevelDataManager.GetLastAreaID();
        Game.Log("Last Area = " + lastAreaID);
        int lastLevel = Framework.Data.LevelDataManager.GetLastLevel();
        Game.Log("Last Level = " + lastLevel);

        Tab_FubenArea lastArea = DataTable.GetFubenAreaByID(lastAreaID);
        bool showNextArea = false;
        if (lastLevel * 2 > lastArea.cityidbegin + lastArea.cityidend)
        {
            showNextArea = true;
        }

        // Regions from an earlier enable are removed first, so the map holds one set.
        while (mapRegionContainer.transform.childCount > 0)
        {
            // DestroyImmediate removes the child at once, so childCount drops and the loop ends. A
            // deferred Destroy would leave the count unchanged in this frame.
            DestroyImmediate(mapRegionContainer.transform.GetChild(0).gameObject);
        }

        // Regions are created from the highest ID down. Each is named by its ID, which
        // CreateMapRegion uses to find it again.
        for (int areaID = areaCount; areaID > 0; areaID--)
        {
            Tab_FubenArea areaTab = DataTable.GetFubenAreaByID(areaID);
            if (areaTab == null)
            {
                Game.LogError("Why Area Tab = null");
            }

            GameObject region = Game.ResourceMgr.LoadWindow(UINames.MapRegion.ToString());
            region.name = areaID.ToString();
            region.transform.parent = mapRegionContainer.transform;
            region.transform.localPosition = Vector3.zero;
            region.transform.localScale = Vector3.one;

            // Areas up to the last reached are unlocked. The area just after it is unlocked only
            // when showNextArea is set, and every other area is locked.
            if (lastAreaID >= areaID)
            {
                region.GetComponent<MapRegion>().Init(areaID, true);
            }
            else if (areaID == lastAreaID + 1 && showNextArea)
            {
                region.GetComponent<MapRegion>().Init(areaID, true);
            }
            else
            {
                region.GetComponent<MapRegion>().Init(areaID, false);
            }
        }

        if (mapRegion == null)
        {
            int pictureLevel = Framework.Data.LevelDataManager.GetLastEnterLevel();
            // When the last entered level is one below the last level, the picture moves forward.
            // Entered 7 with last level 8 places it on level 8.
            if (pictureLevel == Framework.Data.LevelDataManager.GetLastLevel() - 1)
            {
                pictureLevel = Framework.Data.LevelDataManager.GetLastLevel();
            }
            mapRegion = CreateMapRegion(pictureLevel, null);
        }
    }

    /// <summary>
    /// Looks up the region by its area ID name and the level node by its level ID name, clears
    /// whatever sits under the level's SosTransform, then parents a fresh picture widget there. A
    /// texture is applied only when one is passed in.
    /// </summary>
    GameObject CreateMapRegion(int targetLevelID, Texture2D thePicture)
    {
		int areanID = Framework.Data.LevelDataManager.GetAreaIDByLevelID(targetLevelID);
        MapLevelInit initer = mapRegionContainer.transform.FindChild(areanID.ToString()).GetComponentInChildren<MapLevelInit>();
        
		Transform target =  initer.goLevelNode.transform.FindChild(targetLevelID.ToString()).GetComponent<BallGameLevel>().SosTransform;

        GameObject picture = Game.ResourceMgr.LoadWidget(UINames.FBPicWidget.ToString());

		while (target.childCount > 0)
		{
			DestroyImmediate(target.GetChild(0).gameObject);
		}

        picture.transform.parent = target;
        picture.transform.localPosition = Vector3.zero;
        picture.transform.localScale = Vector3.one;
        if (thePicture != null)
        {
            picture.GetComponent<FBPicWidget>().mPhotoTexture.mainTexture = thePicture;
        }
        return picture;
	}

	void MapSettingClicked(GameObject go)
	{
		// The sprite's flip state doubles as the open/closed flag: a flipped sprite means the area
		// buttons are out and are played back in.
		if (go.GetComponent<UISprite>().flip != UISprite.Flip.Nothing)
		{
			go.GetComponent<UISprite>().flip = UISprite.Flip.Nothing;
			foreach (GameObject areaBtn in mapAreaBtn)
			{
				areaBtn.GetComponent<TweenPosition>().PlayReverse();
			}
		}
		else
		{
			go.GetComponent<UISprite>().flip = UISprite.Flip.Vertically;
			foreach (GameObject areaBtn in mapAreaBtn)
			{
				areaBtn.GetComponent<TweenPosition>().PlayForward();
			}
		}
	}

	/// <summary>
	/// Visibility follows key presence: once a key exists, its button stays hidden. Grid is re-laid
	/// out after the changes, and InitGiftBag also calls this directly with a null parameter list.
	/// </summary>
	void OnGiftBagOpend(EventDefine eventEnum, params object[] paramsList)
	{
		if(PlayerPrefs.HasKey(PlayerPrefsKeys.AdsNewPlayerGift))
		{
			rightGiftBtn.SetActive(false);
		}
		else
		{
			rightGiftBtn.SetActive(true);
		}

		if(PlayerPrefs.HasKey(PlayerPrefsKeys.AdsSurpriseGiftBag))
		{
			surprisePack.SetActive(false);
		}
		else
		{
			surprisePack.SetActive(true);
		}

		Grid.Reposition();
	}

	void OnGemBuyBtnClicked(GameObject btn)
	{
		// ShowWidget's result is cast to the concrete widget, and Init then selects which shop tab
		// it shows.
		ShopWidget theShopWidget = (Game.UI.ShowWidget(UINames.ShopWidget, false) as ShopWidget);
		theShopWidget.Init(ShopWidget.ShopType.Gem_Shop);
	}

	void OnGotoPlayerGuide(GameObject go)
	{
		Game.UI.ShowWindow(UINames.StartWindow);
	}

	void OnPropBuyBtnClicked(GameObject btn)
	{
		ShopWidget theShopWidget = Game.UI.ShowWidget(UINames.ShopWidget, false) as ShopWidget;
		theShopWidget.Init(ShopWidget.ShopType.Prop_Shop);
	}

	void OnBagBtnClicked(GameObject btn)
	{
		BagWidget theBagWidget = Game.UI.ShowWidget(UINames.BagWidget, false) as BagWidget;
		theBagWidget.Init();
	}

	void OpenAddLifeWidget(GameObject btn)
	{
		AddLifeWidget theAddLifeWidget = Game.UI.ShowWidget(UINames.AddLifeWidget, false) as AddLifeWidget;
		theAddLifeWidget.Init();
	}

    void OpenHelpWidget(GameObject go)
    {
        Game.UI.ShowWidget(UINames.Helpwidget, false);
    }

    void OnOpenSettingWidget(GameObject go)
    {
        Game.UI.ShowWidget(UINames.SettingWidget, false);
    }

    /// <summary>
    /// Closes the current widget, maps the sender to a pack type and opens the gift widget.
    /// fromTimer is true only for the two timed packs while their countdown label is active. A
    /// sender matching no field keeps the new-player default.
    /// </summary>
    void OpenGiftBag (GameObject obj)
	{
        Game.UI.CloseWidget();
		GiftBagWidget.GiftBagType theType = GiftBagWidget.GiftBagType.Android_NewPlayerBag;
        bool fromTimer = false;
        
        if (obj == rightGiftBtn)
        {
            theType = GiftBagWidget.GiftBagType.Android_NewPlayerBag;
            fromTimer = giftTimers[0].activeSelf;
        }            
        else if (obj == richFriendDouble)
        {
            theType = GiftBagWidget.GiftBagType.Android_ShuangWanBag;
            fromTimer = giftTimers[1].activeSelf;
        }
        else if (obj == surprisePack)
        {
            theType = GiftBagWidget.GiftBagType.Android_SurpriseBag;
        }          
		else if (obj == richFriendDiscount)
        {
            theType = GiftBagWidget.GiftBagType.Android_ChaoZhiBag;
        }            
        else if (obj == limitDiscount)
        {
            theType = GiftBagWidget.GiftBagType.Android_FestivalBag;
        }            
		else if (obj == changWanPack)
        {
            theType = GiftBagWidget.GiftBagType.iOS_ChangWan;            
        }          
		else if(obj == chuangGuanPack)
		{
            theType = GiftBagWidget.GiftBagType.iOS_ChuangGuan;
		}            
		else if(obj == iosSurprisePack)
		{
			theType = GiftBagWidget.GiftBagType.iOS_SurpriseBag;
        }
        GiftBagWidget theGiftWidget = Game.UI.ShowWidget(UINames.GiftBagWidget, false) as GiftBagWidget;
        theGiftWidget.Init(theType, fromTimer);
    }
}
