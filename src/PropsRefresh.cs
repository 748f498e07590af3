/*
 * Recolours every general ball in the spawn to a random colour. It reports itself as auto-used:
 * AutoUse fills _aimBallList from GetAimBallList and hands off to the base BeforeUse. PlayAnim
 * plays a refresh effect, and OnEffectFinished later destroys that effect and raises the
 * props-used event. BeginUse does the recolouring and tells the props manager the animation is
 * done.
 */
using BallGame;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PropsRefresh : PropsBase
{
    public override bool IsAutoUse() => 
        true;

    public override void AutoUse()
    {
        // Targets are gathered right before BeforeUse, so the list matches the spawn at that
        // moment.
        base._aimBallList = this.GetAimBallList();
        base.BeforeUse();
    }

    public override void BeginUse()
    {
        Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Props_Refresh);
        for (int i = 0; i < base._aimBallList.Count; i++)
        {
            // Both a null entry and a null GameObject are skipped, and the loop carries on with
            // the rest.
            if (base._aimBallList[i] == null)
            {
                continue;
            }
            if (base._aimBallList[i].gameObject == null)
            {
                continue;
            }
            // Unity's integer Random.Range excludes its upper bound, so the colour index is 1 to 5
            // inclusive; for example, 3 becomes (ObjectColor)3, and 0 and 6 never occur.
            BallGameManager.Instance.mFactory.ChangeGeneralBallColor(base._aimBallList[i].gameObject, (ObjectColor)UnityEngine.Random.Range(1, 6));
        }
        BallGameManager.Instance.mPropsManager.AnimPlayFinished();
    }

    public override List<BallObjectBase> GetAimBallList() => 
        BallGameManager.Instance.mBallGameData.GetBallInSpawnByType<BallObjectBase>(typeof(GeneralBall));

    public override int GetMyTabID() => 
        1;

    public override BallGamePropsType GetPropsType() => 
        BallGamePropsType.Props_Refresh;

    public override void PlayAnim()
    {
        GameObject effect = BallGameManager.Instance.mFactory.CreateEffect(EffectType.RefreshPropEffect);
        effect.transform.parent = BallGameManager.Instance.mBallGameSceneManager.goMainGameWindow.transform;
        CoroutineTools tools = effect.AddComponent<CoroutineTools>();
        // CoroutineTools is given OnEffectFinished, the duration read from the effect itself, and
        // the effect object.
        tools.Init(new CoroutineTools.CoroutineDelegate(OnEffectFinished), UtilityTools.GetEffectDuaration(effect), effect);
    }

    private void OnEffectFinished(UnityEngine.Object obj)
    {
        // The object handed back is the effect given to Init. It is destroyed at once, before the
        // props-used event fires.
        UnityEngine.Object.DestroyImmediate(obj as GameObject);
        Game.EventMgr.Fire(Framework.Event.EventDefine.BallGameOnPropsUsed);
    }
}
