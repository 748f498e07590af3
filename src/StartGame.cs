/*
 * On Awake, reads the Game and CarrierIAPManager instances, then sets the Social app key from
 * BallGameDefine.
 */
using UnityEngine;
using Framework.Data;
public class StartGame : MonoBehaviour {
    void Awake()
    {
        Game game = Game.Instance;
        CarrierIAPManager iapManager = CarrierIAPManager.Instance;
        Social.SetAppKey(BallGameDefine.AppID);
    }
}
