public class CarrierIAPManager : CarrierIAPInterface
{
    /// <summary>
    /// Created eagerly. The constructor gives it the China Mobile backend and initialises it.
    /// </summary>
    public static CarrierIAPManager Instance = new CarrierIAPManager();
    private CarrierIAPBase m_InterfaceT = null;

    /// <summary>
    /// A manager rebuilt here gets a new backend the same way.
    /// </summary>
    public static CarrierIAPManager xInstance
    {
        get
        {
            if (Instance == null)
            {
                Game.LogError("CarrierIAPManager is Null");
                Instance = new CarrierIAPManager();
            }
            return Instance;
        }
    }

    public CarrierIAPManager()
    {
        m_InterfaceT = new ChinaMobileIAP();
        InitIAP();
    }

    public bool InitIAP()
    {
        // Every method forwards directly to m_InterfaceT, with no null check or extra logic.
        return m_InterfaceT.InitIAP();
    }

    public void CheckGameBackgroundMusic()
    {
        m_InterfaceT.CheckGameBackgroundMusic();
    }

    public bool InitIAP(string key1, string key2, string key3, string key4, string key5, string key6)
    {
        return m_InterfaceT.InitIAP(key1, key2, key3, key4, key5, key6);
    }

    public void Pay(string price, string name, string userCustom)
    {
        m_InterfaceT.Pay(price, name, userCustom);
    }
}
