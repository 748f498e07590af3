/*
 * Sends each analytics call to a list of registered tools by reflection. Each public Record method
 * packs its arguments into an object array in parameter order and passes it, with a RecordType, to
 * callObjectEnumerator. That method looks up a method named after the enum member on every tool
 * and invokes it. Within this class, tools are registered only by the constructor, which builds
 * the UMeng tool, initialises it and adds it to the list; m_Support records whether both steps
 * succeeded and gates every later call. The static Instance is built when the class is first used,
 * so UMeng starts at that moment.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

//使用统计管理器
public class AnalyticsManager : AnalyticsInterface
{
    /// <summary>
    /// Set once in the constructor. While it is false, every Record call logs an error and returns
    /// false, even if tools are later added to the list from outside.
    /// </summary>
    private bool m_Support = false;  //支持使用统计
    /// <summary>
    /// Stays null until the constructor registers a tool. Because it is public, it can be changed
    /// from outside; callObjectEnumerator returns false when it is null or empty.
    /// </summary>
    public List<AnalyticsTool> m_AnalyListTool = null;  //添加/移除支持使用统计工具列表
    /// <summary>
    /// Created eagerly. Because the field is public it can be set to null from outside, and
    /// xInstance then builds a new one, which registers its UMeng tool again.
    /// </summary>
    public static AnalyticsManager Instance = new AnalyticsManager();

    /// <summary>
    /// Accessor that never returns null. A manager rebuilt here registers its own UMeng tool in the
    /// constructor, like the first one.
    /// </summary>
    public static AnalyticsManager xInstance
    {
        get
        {
            if (Instance == null)
            {
                Game.LogError("AnalyticsManager is Null");
                Instance = new AnalyticsManager();
            }
            return Instance;
        }
    }

    //创建时注册UMeng使用统计工具
    public AnalyticsManager()
    {
        // Creating the tool does nothing by itself; Init, called next, starts the UMeng session
        // with the app key and channel.
        UMengAnalyticsInterface t = new UMengAnalyticsInterface();
        // The && short-circuits: if Init returns false, the tool is never added to the list and
        // m_Support stays false. The UMeng Init returns true, so the result rests on ClassExist,
        // which returns true for any non-null tool.
        m_Support = t.Init() && ClassExist(t);
    }

    //是否含有AnalyticsTool类型的Object，不含则添加
    //Para1：使用统计解释类
    //return：true已存在或已添加
    private bool ClassExist(AnalyticsTool t)
    {
        if (t == null)
            return false;

        if (m_AnalyListTool == null)
            m_AnalyListTool = new List<AnalyticsTool>();

        // Contains compares with Equals. A tool already in the list is not added again, so one
        // call reaches it only once, but the method still returns true after logging.
        if (!m_AnalyListTool.Contains(t))   //如果不含则添加
            m_AnalyListTool.Add(t);
        else                                //如果含有则返回
            Game.LogError(t.GetType().ToString() + " is Exist in AnalyticsManager");

        return true;
    }

    //记录统计类型枚举
    //Para1：枚举队列对应的参数包
    private bool callObjectEnumerator(RecordType rType, object[] parArray)
    {
        bool isSuccess = false;

        // This is checked before the list, so an unsupported manager logs its reason, while a null
        // or empty list returns false without logging.
        if (!m_Support)
        {
            Game.LogError("Not Support Analytices");
            return false;
        }
        else if (m_AnalyListTool == null)
            return false;
        else if (m_AnalyListTool.Count > 0)
        {
            isSuccess = false;
            foreach (AnalyticsTool t in m_AnalyListTool)
            {
                // The lookup is by name only, so a RecordType member's text must equal a public
                // method name on the tool's runtime type. If that type declares two public methods
                // with the name, GetMethod throws AmbiguousMatchException.
                MethodInfo mInfo = t.GetType().GetMethod(rType.ToString());

                if (mInfo != null)
                {
                    // parArray must match the found method's parameter count and types, which is
                    // why every wrapper packs all its arguments, defaults included. An exception
                    // thrown inside a tool leaves Invoke wrapped in TargetInvocationException and
                    // ends the loop, so later tools are skipped.
                    var result = mInfo.Invoke(t, parArray);
                    // Success is an OR over the tools: once one returns true, it stays true. For
                    // example, tools returning false, true, false give true, and all false gives
                    // false. The cast expects a bool return.
                    if (result != null && !isSuccess)
                        isSuccess = (bool)result;
                }
                else
                    Game.LogError(t.GetType().ToString() + " No This Function : " + rType.ToString() + " Please Check and Confirm");
            }
            return isSuccess;
        }
        else
            return false;
    }

    //记录渠道标识
    //Para1：渠道枚举
    public bool RecordChannel(BallGameDefine.ChannelEnum eType)
    {
        // Every wrapper boxes its arguments into the array in the same order as the tool method's
        // parameters; reordering either side breaks the reflective call.
        object[] parArray = new object[1];
        parArray.SetValue(eType, 0);

        return callObjectEnumerator(RecordType.RecordChannel, parArray);
    }

    //记录玩家UI （可记录公会信息、平台信息、sdk信息）
    //Para1：玩家账号
    //Para2：玩家的游戏uuid
    public bool RecordUserData_ByString(string platformId, string uuid = "")
    {
        // uuid defaults to an empty string, which the UMeng tool treats the same as having no
        // uuid.
        object[] parArray = new object[2];
        parArray.SetValue(platformId, 0);
        parArray.SetValue(uuid, 1);

        return callObjectEnumerator(RecordType.RecordUserData_ByString, parArray);
    }

    //记录玩家的基本信息
    //Para1：玩家账号
    //Para2：玩家的游戏uuid
    //Para3：玩家总充值数
    //Para4：玩家的VIP等级
    //Para5：玩家的游戏等级
    //Para6：玩家所属游戏服
    public bool RecordUserData(long platformId, int uuid, int rechargeRmb, int vipLevel, int playerLevel, string serverId)
    {
        object[] parArray = new object[6];
        parArray.SetValue(platformId, 0);
        parArray.SetValue(uuid, 1);
        parArray.SetValue(rechargeRmb, 2);
        parArray.SetValue(vipLevel, 3);
        parArray.SetValue(playerLevel, 4);
        parArray.SetValue(serverId, 5);

        return callObjectEnumerator(RecordType.RecordUserData, parArray);
    }

    //记录玩家点击界面上的特定按钮
    //Para1：按钮Key
    //Para2：记录分组类型---一般用于跳转到其他功能界面时使用
    public bool RecordBtn(string buttonKey, int groupType)
    {
        object[] parArray = new object[2];
        parArray.SetValue(buttonKey, 0);
        parArray.SetValue(groupType, 1);

        return callObjectEnumerator(RecordType.RecordBtn, parArray);
    }

    //记录自定义事件
    //Para1：自定义事件
    public bool RecordEvent(string sEvent)
    {
        object[] parArray = new object[1];
        parArray.SetValue(sEvent, 0);

        return callObjectEnumerator(RecordType.RecordEvent, parArray);
    }

    //记录有值自定义事件
    //Para1：带参数自定义事件
    //Para2：参数
    //Para3：传递的信息参数
    public bool RecordEventWithArgsAndValue(string sEvent, Dictionary<string, string> dict, int iValue)
    {
        object[] parArray = new object[3];
        parArray.SetValue(sEvent, 0);
        parArray.SetValue(dict, 1);
        parArray.SetValue(iValue, 2);

        return callObjectEnumerator(RecordType.RecordEventWithArgsAndValue, parArray);
    }

    //记录带类型参数的自定义事件
    //Para1：带静态参数自定义事件
    //Para2：定义的类型
    public bool RecordEventWithTypeArg(string sEvent, string type)
    {
        object[] parArray = new object[2];
        parArray.SetValue(sEvent, 0);
        parArray.SetValue(type, 1);

        return callObjectEnumerator(RecordType.RecordEventWithTypeArg, parArray);
    }

    //记录带参数自定义事件
    //Para1：带参数自定义事件
    //Para2：参数
    public bool RecordEventWithArgs(string Event, Dictionary<string, string> dict)
    {
        object[] parArray = new object[2];
        parArray.SetValue(Event, 0);
        parArray.SetValue(dict, 1);

        return callObjectEnumerator(RecordType.RecordEventWithArgs, parArray);
    }

    //记录游戏获取虚拟货币的值
    //Para1：道具类型
    //Para2：购买道具ID
    //Para3：数量
    //Para4：奖励方式
    public bool RecordGain(AnalyticsTool.PropsType v, long virtualCoinType, int amount, AnalyticsTool.RewardSource s = AnalyticsTool.RewardSource.Unknown)
    {
        // s defaults to RewardSource.Unknown here, so the tool always receives all four arguments.
        object[] parArray = new object[4];
        parArray.SetValue(v, 0);
        parArray.SetValue(virtualCoinType, 1);
        parArray.SetValue(amount, 2);
        parArray.SetValue(s, 3);

        return callObjectEnumerator(RecordType.RecordGain, parArray);
    }

    //记录游戏中消费现金币
    //Para1：消费类型
    //Para2：数量
    //Para3：消费动机
    public bool RecordCapitalConsume(AnalyticsTool.Financial f, int amount, AnalyticsTool.RewardSource s = AnalyticsTool.RewardSource.Unknown)
    {
        object[] parArray = new object[3];
        parArray.SetValue(f, 0);
        parArray.SetValue(amount, 1);
        parArray.SetValue(s, 2);

        return callObjectEnumerator(RecordType.RecordCapitalConsume, parArray);
    }

    //记录游戏获取现金币
    //Para1：类型
    //Para2：数量
    //Para3：方式
    public bool RecordCapitalIncrease(AnalyticsTool.Financial f, int amount, AnalyticsTool.RewardSource s = AnalyticsTool.RewardSource.Unknown)
    {
        object[] parArray = new object[3];
        parArray.SetValue(f, 0);
        parArray.SetValue(amount, 1);
        parArray.SetValue(s, 2);

        return callObjectEnumerator(RecordType.RecordCapitalIncrease, parArray);
    }

    //记录游戏内购买，支持道具类型与货币值匹配
    public bool RecordBuy(AnalyticsTool.PropsType v, long coinType, AnalyticsTool.Financial f, int amount, int cashAmount)
    {
        object[] parArray = new object[5];
        parArray.SetValue(v, 0);
        parArray.SetValue(coinType, 1);
        parArray.SetValue(f, 2);
        parArray.SetValue(amount, 3);
        parArray.SetValue(cashAmount, 4);

        return callObjectEnumerator(RecordType.RecordBuy, parArray);
    }

    //记录游戏内使用道具
    public bool RecordUse(AnalyticsTool.PropsType var, int amount, double price)
    {
        // price is a double passed through unchanged, unlike RecordBuy's integer cashAmount, which
        // the UMeng tool divides by amount.
        object[] parArray = new object[3];
        parArray.SetValue(var, 0);
        parArray.SetValue(amount, 1);
        parArray.SetValue(price, 2);

        return callObjectEnumerator(RecordType.RecordUse, parArray);
    }

    //记录游戏内销售
    //Para1：物品类型
    //Para2：购买道具ID
    //Para3：现金币类型
    //Para4：数量
    //Para5：价格
    public bool RecordSell(AnalyticsTool.PropsType v, long virtualCoinType, AnalyticsTool.Financial f, int amount, int cashAmount)
    {
        object[] parArray = new object[5];
        parArray.SetValue(v, 0);
        parArray.SetValue(virtualCoinType, 1);
        parArray.SetValue(f, 2);
        parArray.SetValue(amount, 3);
        parArray.SetValue(cashAmount, 4);

        return callObjectEnumerator(RecordType.RecordSell, parArray);
    }

    //记录关卡开始
    //Para1：关卡标识
    public bool RecordLevelBegin(string level)
    {
        object[] parArray = new object[1];
        parArray.SetValue(level, 0);

        return callObjectEnumerator(RecordType.RecordLevelBegin, parArray);
    }

    //记录关卡结束
    //Para1：关卡标识
    public bool RecordLevelFinish(string level)
    {
        object[] parArray = new object[1];
        parArray.SetValue(level, 0);

        return callObjectEnumerator(RecordType.RecordLevelFinish, parArray);
    }

    //记录关卡失败
    //Para1：关卡标识
    public bool RecordLevelFailed(string level)
    {
        object[] parArray = new object[1];
        parArray.SetValue(level, 0);

        return callObjectEnumerator(RecordType.RecordLevelFailed, parArray);
    }

    //记录方式
    //Para1：跳转方式  从哪个界面跳转到那个界面
    //Para2：跳向屏幕---跳到哪个界面上
    public bool RecordFunctionJump(string fromScreen, string toScreen)
    {
        object[] parArray = new object[2];
        parArray.SetValue(fromScreen, 0);
        parArray.SetValue(toScreen, 1);

        return callObjectEnumerator(RecordType.RecordFunctionJump, parArray);
    }

    //记录页面开始
    //Para1：记录标识
    public bool RecordPageBegin(string screenName)
    {
        object[] parArray = new object[1];
        parArray.SetValue(screenName, 0);

        return callObjectEnumerator(RecordType.RecordPageBegin, parArray);
    }

    //记录页面结束
    //Para1：记录标识
    public bool RecordPageEnd(string screenName)
    {
        object[] parArray = new object[1];
        parArray.SetValue(screenName, 0);

        return callObjectEnumerator(RecordType.RecordPageEnd, parArray);
    }

    //记录玩家等级
    //Para1：玩家等级
    public bool RecordPlayerLevel(string level)
    {
        // The level travels as a string. The UMeng tool parses it with int.Parse, so a value that
        // is not a whole number throws inside Invoke.
        object[] parArray = new object[1];
        parArray.SetValue(level, 0);

        return callObjectEnumerator(RecordType.RecordPlayerLevel, parArray);
    }

    /// <summary>
    /// callObjectEnumerator uses each member's name as the method name to look up on a tool.
    /// Renaming a member, or the tool method it matches, makes that tool log "No This Function" and
    /// skip the call.
    /// </summary>
    public enum RecordType  //函数记录枚举
    {
        RecordUserData,             //记录玩家的基本信息
        RecordUserData_ByString,    //记录玩家UI （可记录公会信息、平台信息、sdk信息）
        RecordChannel,              //记录渠道标识
        RecordBtn,                  //记录玩家点击界面上的特定按钮
        RecordEvent,                //记录自定义事件
        RecordEventWithTypeArg,     //记录带类型参数的自定义事件
        RecordEventWithArgs,        //记录带参数自定义事件
        RecordEventWithArgsAndValue,//记录有值自定义事件
        RecordGain,                 //记录获取虚拟币
        RecordCapitalConsume,       //记录游戏中消费现金币
        RecordCapitalIncrease,      //记录游戏获取现金币
        RecordUse,                  //记录游戏中使用物品
        RecordBuy,                  //记录游戏购买商品
        RecordSell,                 //记录游戏中销售商品
        RecordLevelBegin,           //记录关卡开始
        RecordLevelFinish,          //记录关卡结束
        RecordLevelFailed,          //记录关卡失败
        RecordFunctionJump,         //记录方式
        RecordPageBegin,            //记录页面开始
        RecordPageEnd,              //记录页面结束
        RecordPlayerLevel,          //记录玩家等级
    };
}
