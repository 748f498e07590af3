/// <summary>
/// Row ids of language.txt.
/// </summary>
public enum LanguageIDDefine
{
    /// <summary>
    /// Aim_ ids form their own block from 30101, apart from the general ids from 30001 (30002 has
    /// no name here); combined goals follow from 30107.
    /// </summary>
    CarrierIAPFailed = 30001,
    LifeAlreadyFull = 30003,
    GoalWidgetTitle = 30004,
    BuyExtraTimes = 30005,
    ShareTitle = 30006,
    LastFiveStep = 30007,
    Aim_Ball = 30101,
    Aim_IceCube = 30102,
    Aim_Jelly = 30103,
    Aim_IceBall = 30104,
    Aim_Glass = 30105,
    Aim_TimeBall = 30106,
    Aim_IceCube_IceBall = 30107,
    Aim_Jelly_IceBall = 30108,
    Aim_IceCube_Jelly = 30109,
    Aim_IceCube_Jelly_IceBall = 30110,
}
