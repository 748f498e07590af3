/*
 * Forwards the carrier in-app purchase calls to the CmBillingAndroid singleton. Both InitIAP
 * overloads report success whatever the SDK does, and the background-music check only logs the
 * SDK's answer.
 */
using UnityEngine;

public class ChinaMobileIAP : CarrierIAPBase
{
	public ChinaMobileIAP()
	{
	}

	public override bool InitIAP()
	{
		CmBillingAndroid.Instance.InitializeApp();
		return true;
	}

	public override void CheckGameBackgroundMusic()
	{
		//***************中移测试点5： 增加背景音控制***************
		if(CmBillingAndroid.Instance.IsMusicEnabled()){
			Debug.Log("IsMusicEnabled=true");
		} else {
			Debug.Log("IsMusicEnabled=false");
		}
	}

	public override bool InitIAP(string appId, string channelId, string cpId, string developerPayload, string payUrl, string tag)
	{
		CmBillingAndroid.Instance.InitializeApp(appId, channelId, cpId, developerPayload, payUrl, tag);
		return true;
	}

	public override void Pay(string itemName, string itemDescription, string price)
	{
		//搭配计费代码
		CmBillingAndroid.Instance.DoBilling (true, true, itemName, string.Empty, itemDescription, price);
	}
}
