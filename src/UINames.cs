/// <summary>
/// Window, widget and item names; each name is also its prefab name.
/// </summary>
public enum UINames
{
    NONE,
    StartWindow,
    MapWindow,
    GameWindow,
    MapRegion,
    ShopWidget,
    BagWidget,
    AddLifeWidget,
    Helpwidget,
    SettingWidget,
    GiftBagWidget,
    GoalWidget,
    GuideWidget,
    ClearingWidget,
    BallGameLevel,
    BallGameSOS,
    FBPicWidget,
    BuyConfirm,
    PropShopBox,
    GainShow,
}
