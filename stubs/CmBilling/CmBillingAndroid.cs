// Stand-in for China Mobile's CmBillingAndroid (global namespace): records each request and answers every
// purchase UNPAID ("<index>|2" sent to the named object and method). Nothing here makes a purchase succeed.
using UnityEngine;

public class CmBillingAndroid
{
    static readonly CmBillingAndroid instance = new CmBillingAndroid();

    public static CmBillingAndroid Instance => instance;

    public static int InitializeCount { get; private set; }
    public static int ExitWithUICount { get; private set; }
    public static int BillingCount { get; private set; }
    public static string LastBillingIndex { get; private set; }
    public static string LastBillingObject { get; private set; }
    public static string LastBillingMethod { get; private set; }

    internal static void ResetRecord()
    {
        InitializeCount = ExitWithUICount = BillingCount = 0;
        LastBillingIndex = LastBillingObject = LastBillingMethod = null;
    }

    public void InitializeApp() => InitializeCount++;
    public void InitializeApp(string appName, string companyName, string telNumber, string chargePoint, string gameName, string cpParam) => InitializeCount++;

    public bool IsMusicEnabled() => true;

    public void ExitWithUI() => ExitWithUICount++;

    public void DoBilling(bool useSms, bool isRepeated, string index, string cpparam, string gameObject, string runtimeScriptMethod)
    {
        BillingCount++;
        LastBillingIndex = index;
        LastBillingObject = gameObject;
        LastBillingMethod = runtimeScriptMethod;
        GameObject target = GameObject.Find(gameObject);
        // The reply is sent at once, inside DoBilling, and only if an object with that name
        // exists; no payment dialog is shown, unlike the real SDK.
        if (target != null) target.SendMessage(runtimeScriptMethod, index + "|2");
    }
}
