/// <summary>
/// 非IAP付费接口
/// </summary>
public abstract class CarrierIAPBase : CarrierIAPInterface
{
    /// <summary>
    /// Overloads share the name InitIAP: one uses built-in configuration, the other takes six keys.
    /// </summary>
    public abstract bool InitIAP();

    /// <summary>
    /// 检查游戏背景音乐，目前只有双酷平台要求检查
    /// </summary>
    public abstract void CheckGameBackgroundMusic();

    /// <summary>
    /// 初始代理支付SDK
    /// </summary>
    /// <param name="key1">Key1.</param>
    /// <param name="key2">Key2.</param>
    public abstract bool InitIAP(string key1, string key2, string key3, string key4, string key5, string key6);

    /// <summary>
    /// price is passed as text and its format is left to the implementing backend.
    /// </summary>
    public abstract void Pay(string price, string name, string userCustom);
}
