/// <summary>
/// 运营商付费接口
/// </summary>
public interface CarrierIAPInterface
{
    /// <summary>
    /// Implementers must provide both InitIAP overloads: this one with no arguments and the one
    /// with six key strings.
    /// </summary>
    bool InitIAP();

    void CheckGameBackgroundMusic();

    bool InitIAP(string key1, string key2, string key3, string key4, string key5, string key6);

    void Pay(string price, string name, string userCustom);
}
