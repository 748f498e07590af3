/*
 * Passes three calls on: two fire win and failure animation events through the event manager, and
 * one calls ShowEffect on the GainShow found in a parent.
 */
using UnityEngine;
using Framework.Event;
public class AnimationEvent : MonoBehaviour {

    public void OnSuccessAnimFinished()
    {
        Game.EventMgr.Fire(EventDefine.BallGameWinAnimFinished);
    }

    public void OnFailureAnimDown()
    { 
        
        Game.EventMgr.Fire(EventDefine.BallGameFailureAnimDownFinished);
    }

    public void ShowEffect()
    {
        this.GetComponentInParent<GainShow>().ShowEffect();
    }
}
