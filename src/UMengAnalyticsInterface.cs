/*
 * Forwards the AnalyticsTool calls to the UMeng Unity SDK through its Umeng.Analytics and Umeng.GA
 * classes. AnalyticsManager creates it, calls Init once to start the SDK, and then reaches the
 * other methods by reflection under their exact names. Sign-in, events, level progress, item gain,
 * buy and use, and player level go to the SDK; the other overrides only return true. Each method
 * that completes returns true.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 继承使用统计接口
/// </summary>
public class UMengAnalyticsInterface : AnalyticsTool
{
    /// <summary> 交换的Value值(通关用) </summary>
    public enum SupportEvent
    {
        Start = 1,
        StartGame = 2,//游戏开始
        LastLevel = 3,//退出的关卡

        Use_Props_Cross = 4,//使用横排轰炸
        Use_Props_Bomb = 5,//使用方块轰炸
        Use_Props_Color = 6,//使用整列轰炸

        Remain_Props_Cross = 7,//横排轰炸剩余
        Remain_Props_Bomb = 8,//方块轰炸剩余
        Remain_Props_Color = 9,//整列轰炸剩余
        Remain_Gems = 10,        //宝石剩余

        GameWin = 11,//通关
        GameLose = 12,//未过关

        UserLevel = 13,//玩家等级
        MaxLevel = 14,//所打到的最大等级
    }

    public override bool Init()
    {
        // The channel id given to UMeng is the numeric value of CurrentChannel as text, not its
        // name. The manager calls Init in its constructor, before any Record call can reach this
        // class.
        Umeng.Analytics.StartWithAppKeyAndChannelId(BallGameDefine.AppID, ((int)BallGameDefine.CurrentChannel).ToString());
        Umeng.Analytics.UpdateOnlineConfig();
        Umeng.Analytics.SetLogEnabled(false);

        return true;
    }

    /// <summary>
    /// 供应应商的一些特定需求，比如UMeng或者几个SDK自身的数量属性
    /// </summary>
    public override bool RecordUserData_ByString(string platformId, string uuid)    //玩家账号
    {
        // An empty or null uuid, including the manager's default, signs in with the platform id
        // alone; otherwise both are passed.
        if (string.IsNullOrEmpty(uuid))
            Umeng.GA.ProfileSignIn(platformId);
        else
            Umeng.GA.ProfileSignIn(platformId, uuid);

        return true;
    }

    /// <summary>
    /// 记录玩家的基本信息
    /// </summary>
    public override bool RecordUserData(long platformId, int uuid, int rechargeRmb, int vipLevel, int playerLevel, string serverId)
    {
        // This sends nothing but still reports success, so through the manager's OR the call
        // counts as succeeded whenever this tool is registered.
        return true;
    }

    /// <summary>
    /// 指定统计渠道标识
    /// </summary>
    public override bool RecordChannel(BallGameDefine.ChannelEnum channelKey)
    {
        return true;
    }

    /// <summary>
    /// 记录玩家的按钮点击
    /// </summary>
    public override bool RecordBtn(string buttonKey, int groupType)
    {
        return true;
    }

    /// <summary>
    /// 记录自定义事件
    /// </summary>
    public override bool RecordEvent(string sEvent)
    {
        Umeng.Analytics.Event(sEvent);

        return true;
    }

    /// <summary>
    /// 记录typed自定义事件
    /// </summary>
    public override bool RecordEventWithTypeArg(string sEvent, string type)
    {
        Umeng.Analytics.Event(sEvent, type);

        return true;
    }

    /// <summary>
    /// 记录带参数自定义事件
    /// </summary>
    public override bool RecordEventWithArgs(string Event, Dictionary<string, string> dict)
    {
        Umeng.Analytics.Event(Event, dict);

        return true;
    }

    /// <summary>
    /// 记录有值自定义事件
    /// </summary>
    public override bool RecordEventWithArgsAndValue(string sEvent, Dictionary<string, string> dict, int iValue) //有参事件
    {
        Umeng.Analytics.Event(sEvent, dict, iValue);
        return true;
    }

    /// <summary>
    /// 记录游戏内获取货币
    /// </summary>
    public override bool RecordGain(PropsType v, long virtualCoinType, int amount, RewardSource s)
    {
        Game.LogError("Gain");

        // The same gain is reported twice, under the enum's number and then its name; Bomb_Props,
        // for example, gives "2" and then "Bomb_Props". The cast to BonusSource keeps only the
        // underlying number, so RewardSource.IAP (4) arrives as whichever BonusSource member has
        // value 4.
        Umeng.GA.Bonus(((int)v).ToString(), amount, 1, (Umeng.GA.BonusSource)s);

        Umeng.GA.Bonus(v.ToString(), amount, 1, (Umeng.GA.BonusSource)s);

        return true;
    }


    /// <summary>
    /// 记录游戏中消费情况
    /// </summary>
    public override bool RecordCapitalConsume(Financial f, int amount, RewardSource s)
    {
        return true;
    }

    /// <summary>
    /// 记录获取的游戏数据是否有获取（以游戏币、钻石等）
    /// </summary>
    /// <param name="f">类型.</param>
    /// <param name="amount">数量.</param>
    /// <param name="s">方式.</param>
    public override bool RecordCapitalIncrease(Financial f, int amount, RewardSource s)
    {
        return true;
    }


    /// <summary>
    /// 记录游戏内购买消耗
    /// </summary>
    public override bool RecordBuy(PropsType v, long virtualCoinType, Financial f, int amount, int cashAmount)
    {
        // The unit price is cashAmount divided by amount in floating point; 30 paid for 3 items
        // gives 10.0. Multiplying by 1.0 first avoids integer division, which would turn 10 for 3
        // into 3. When amount is 0 the result is infinity or NaN, not an exception.
        Umeng.GA.Buy(((int)v).ToString(), amount, 1.0 * cashAmount / amount);

        return true;
    }

    /// <summary>
    /// 记录游戏内使用道具
    /// </summary>
    public override bool RecordUse(PropsType var, int amount, double price)
    {
        // The item name is the enum's number as text, so Color_Props becomes "3".
        Umeng.GA.Use(((int)var).ToString(), amount, price);

        return true;
    }

    /// <summary>
    /// 记录游戏内销售状态
    /// </summary>
    public override bool RecordSell(PropsType v, long virtualCoinType, Financial f, int amount, int cashAmount)
    {
        return true;
    }

    /// <summary>
    /// 记录关卡开始
    /// </summary>
    public override bool RecordLevelBegin(string level)
    {
        Umeng.GA.StartLevel(level);
        return true;
    }

    /// <summary>
    /// 记录关卡结束
    /// </summary>
    public override bool RecordLevelFinish(string level)
    {
        Umeng.GA.FinishLevel(level);
        return true;
    }

    /// <summary>
    /// 记录关卡失败
    /// </summary>
    public override bool RecordLevelFailed(string level)
    {
        Umeng.GA.FailLevel(level);
        return true;
    }

    /// <summary>
    /// 记录方式
    /// </summary>
    public override bool RecordFunctionJump(string fromScreen, string toScreen)
    {
        return true;
    }

    /// <summary>
    /// 记录页面开始
    /// </summary>
    public override bool RecordPageBegin(string screenName)
    {
        return true;
    }

    /// <summary>
    /// 记录页面结束
    /// </summary>
    public override bool RecordPageEnd(string screenName)
    {
        return true;
    }

    /// <summary>
    /// 记录玩家等级
    /// </summary>
    public override bool RecordPlayerLevel(string level)
    {
        // int.Parse throws FormatException for text that is not a whole number: "12" works, "Lv12"
        // does not. Called through the manager, the exception comes out wrapped by Invoke.
        Umeng.GA.SetUserLevel(int.Parse(level));

        return true;
    }
}
