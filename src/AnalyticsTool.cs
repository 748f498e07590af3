using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 使用统计工具接口  更改接口需要修改相应的接口函数
/// </summary>
public abstract class AnalyticsTool : AnalyticsInterface
{
    /// <summary>
    /// Public arrays that nothing in these classes reads or writes.
    /// </summary>
    public string[] EventArray = null;	//交换的Value值(通关用)
    public string[] StringArray = null;	//交换的Value值(通关用)

    //初始化
    public abstract bool Init();

    /// <summary>
    /// 供应应商的一些特定需求，比如UMeng或者几个SDK自身的数量属性
    /// </summary>
    /// <returns>The user data.</returns>
    /// <param name="platformId">Platform identifier.</param>
    /// <param name="uuid">Uuid.</param>
    public abstract bool RecordUserData_ByString(string platformId, string uuid);

    /// <summary>
    /// 记录玩家的基本信息
    /// </summary>
    /// <param name="platformId">Platform identifier.</param>
    /// <param name="uuid">Uuid.</param>
    /// <param name="rechargeRmb">Recharge rmb.</param>
    /// <param name="vipLevel">Vip level.</param>
    /// <param name="playerLevel">Player level.</param>
    /// <param name="serverId">Server identifier.</param>
    public abstract bool RecordUserData(long platformId, int uuid, int rechargeRmb, int vipLevel, int playerLevel, string serverId);

    /// <summary>
    /// 指定统计渠道标识
    /// </summary>
    public abstract bool RecordChannel(BallGameDefine.ChannelEnum channelKey);

    /// <summary>
    /// 记录玩家的按钮点击
    /// </summary>
    /// <returns>The button.</returns>
    /// <param name="buttonKey">Button key.</param>
    /// <param name="groupType">Group type.</param>
    public abstract bool RecordBtn(string buttonKey, int groupType);

    /// <summary>
    /// 记录自定义事件
    /// </summary>
    /// <param name="sEvent">S event.</param>
    public abstract bool RecordEvent(string sEvent);

    /// <summary>
    /// 记录typed自定义事件
    /// </summary>
    /// <param name="sEvent">S event.</param>
    /// <param name="type">Type.</param>
    public abstract bool RecordEventWithTypeArg(string sEvent, string type);

    /// <summary>
    /// 记录带参数自定义事件
    /// </summary>
    /// <param name="sEvent">S event.</param>
    /// <param name="dict">Dict.</param>
    public abstract bool RecordEventWithArgs(string sEvent, Dictionary<string, string> dict);

    /// <summary>
    /// 记录有值自定义事件
    /// </summary>
    /// <param name="sEvent">S event.</param>
    /// <param name="dict">Dict.</param>
    /// <param name="iValue">I value.</param>
    public abstract bool RecordEventWithArgsAndValue(string sEvent, Dictionary<string, string> dict, int iValue);



    /// <summary>
    /// 记录游戏内获取货币
    /// </summary>
    /// <param name="v">物品类型.</param>
    /// <param name="virtualCoinType">道具ID.</param>
    /// <param name="amount">数量.</param>
    /// <param name="s">奖励方式.</param>
    public abstract bool RecordGain(PropsType v, long virtualCoinType, int amount, RewardSource s);


    /// <summary>
    /// 记录游戏中消费情况
    /// </summary>
    /// <param name="f">消费类型.</param>
    /// <param name="amount">数量.</param>
    /// <param name="s">消费动机.</param>
    public abstract bool RecordCapitalConsume(Financial f, int amount, RewardSource s);

    /// <summary>
    /// 记录获取的游戏数据是否有获取（以游戏币、钻石等）
    /// </summary>
    /// <param name="f">类型.</param>
    /// <param name="amount">数量.</param>
    /// <param name="s">方式.</param>
    public abstract bool RecordCapitalIncrease(Financial f, int amount, RewardSource s);

    /// <summary>
    /// 记录游戏内购买消耗
    /// </summary>
    /// <param name="v">物品类型.</param>
    /// <param name="virtualCoinType">购买道具ID.</param>
    /// <param name="f">现金币类型.</param>
    /// <param name="amount">数量.</param>
    /// <param name="cashAmount">价格.</param>
    public abstract bool RecordBuy(PropsType v, long virtualCoinType, Financial f, int amount, int cashAmount);

    /// <summary>
    /// 记录游戏内使用道具
    /// </summary>
    /// <returns>The use.</returns>
    /// <param name="var">Variable.</param>
    /// <param name="amount">Amount.</param>
    /// <param name="price">Price.</param>
    public abstract bool RecordUse(PropsType var, int amount, double price);

    /// <summary>
    /// 记录游戏内销售状态
    /// </summary>
    /// <param name="v">物品类型.</param>
    /// <param name="virtualCoinType">购买道具ID.</param>
    /// <param name="f">现金币类型.</param>
    /// <param name="amount">数量.</param>
    /// <param name="cashAmount">价格.</param>
    public abstract bool RecordSell(PropsType v, long virtualCoinType, Financial f, int amount, int cashAmount);

    /// <summary>
    /// 记录关卡开始
    /// </summary>
    /// <param name="level">标识.</param>
    public abstract bool RecordLevelBegin(string level);


    /// <summary>
    /// 记录关卡结束
    /// </summary>
    /// <returns>The level finish.</returns>
    /// <param name="level">标识.</param>
    public abstract bool RecordLevelFinish(string level);


    /// <summary>
    /// 记录关卡失败
    /// </summary>
    /// <returns>The level failure.</returns>
    /// <param name="level">标识.</param>
    public abstract bool RecordLevelFailed(string level);

    /// <summary>
    /// 记录功能跳转
    /// </summary>
    /// <param name="fromScreen">From screen.</param>
    /// <param name="toScreen">To screen.</param>
    public abstract bool RecordFunctionJump(string fromScreen, string toScreen);


    /// <summary>
    /// 记录页面开始
    /// </summary>
    /// <returns>The page begin.</returns>
    /// <param name="screenName">Screen name.</param>
    public abstract bool RecordPageBegin(string screenName);

    /// <summary>
    /// 记录页面结束
    /// </summary>
    /// <returns>The page end.</returns>
    /// <param name="screenName">Screen name.</param>
    public abstract bool RecordPageEnd(string screenName);

    /// <summary>
    /// 记录玩家等级
    /// </summary>
    /// <param name="level">Level.</param>
    public abstract bool RecordPlayerLevel(string level);


    /// <summary>
    /// Financial, PropsType and RewardSource are shared by all tools through the manager's
    /// signatures.
    /// </summary>
    public enum Financial   //游戏中的现金币类型
    {
        Unknown,
        RMB,
        Gem,
        Money, Magic
    }

    /// <summary>
    /// The UMeng tool reports these by their integer value (None = 0, Gem = 4). Reordering or
    /// inserting members changes the ids that are sent.
    /// </summary>
    public enum PropsType   //游戏中物品类型
    {
        None,
        Cross_Props,
        Bomb_Props,
        Color_Props,
        Gem         //宝石
    }

    /// <summary>
    /// Cast to Umeng.GA.BonusSource by numeric value in the UMeng tool, so member order must line
    /// up with that enum.
    /// </summary>
    public enum RewardSource
    {
        Unknown,
        System,
        VideoADs,	//视频广告
        OfferW,     //积分墙
        IAP,		//内购
        Facebook	//FB
    }
}
