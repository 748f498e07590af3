/*
 * Add-time prop that needs no target balls and starts itself through AutoUse. PlayAnim hides the
 * props bar and plays the add-time effect over the current step display. When the effect's
 * duration ends, the effect is destroyed and the props-used event fires. BeginUse plays its sound
 * and buys 5 extra times.
 */
using UnityEngine;
using System.Collections.Generic;
using BallGame;
using Framework.Event;

public class PropsAddTime : PropsBase
{
    public PropsAddTime()
    {

    }
    //播放道具动画，使用道具时间轴
    public override void BeginUse()
    {
        Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Props_AddTime);
        BallGameManager.Instance.mBallGameData.BuyExtraTimes(5);
        BallGameManager.Instance.mPropsManager.AnimPlayFinished();
    }

    //获得目标ball
    public override List<BallObjectBase> GetAimBallList()
    {
        return new List<BallObjectBase>();
    }
    //返回道具tab的id
    public override int GetMyTabID()
    {
        return 1;
    }

    public override BallGamePropsType GetPropsType() { return BallGamePropsType.Props_AddTimes; }

    //在Ball上播放动画
    public override void PlayAnim()
    {
        BallGameManager.Instance.window.mPropsBar.SetActive(false);
        // Built with CreateEffect and destroyed when done, not recycled.
        GameObject effect = BallGameManager.Instance.mFactory.CreateEffect(BallGame.EffectType.AddTimePropEffect);
        effect.transform.parent = BallGameManager.Instance.window.mStepEffectRoot.transform;
        BallGameManager.Instance.window.mStepEffectRoot.SetActive(true);
        effect.transform.position = BallGameManager.Instance.window.mCurrentStep.transform.position;
        effect.transform.localScale = Vector3.one;
        // CoroutineTools is given the finish callback, the effect's length from
        // UtilityTools.GetEffectDuaration, and the effect.
        CoroutineTools ct = effect.AddComponent<CoroutineTools>();
        ct.Init(_effectPlayFinished, UtilityTools.GetEffectDuaration(effect), effect);
    }
    void _effectPlayFinished(Object effect)
    {
        // Object here is UnityEngine.Object, since System is not imported.
        Object.DestroyImmediate(effect as GameObject);
        Game.EventMgr.Fire(EventDefine.BallGameOnPropsUsed);
    }
    public override bool IsAutoUse()
    {
        return true;
    }
    public override void AutoUse()
    {
        // Sets an empty list without going through UseOn, so OnUseFinished can still clear it.
        _aimBallList = new List<BallObjectBase>();
        BeforeUse();
    }
}
