/*
 * Hammers jelly cubes, ice cubes and ordinary spawned balls. GetAimBallList joins three queries
 * into one list. BeginUse gives each target an effect according to its kind and then saves it,
 * with the new hammer as the cause. PlayAnim shows a hammer animation under the props animation
 * root over the first target, converting its position from the game ball camera to the UI ball
 * camera.
 */
using BallGame;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PropsNewHammer : PropsBase
{
    public override void BeginUse()
    {
        foreach (BallObjectBase ball in base._aimBallList)
        {
            if (ball != null)
            {
                // Jelly cubes get a separately spawned effect placed at their world position.
                // General balls instead have their Effect set to the prop-use effect type. Ice
                // cubes get neither.
                if (ball is JellyCube)
                {
                    GameObject effect = BallGameManager.Instance.mFactory.GetEffect(EffectType.UsePropEffect, null);
                    effect.transform.localPosition = ball.gameObject.transform.position;
                }
                else if (ball is GeneralBall)
                {
                    (ball as GeneralBall).Effect = EffectType.UsePropEffect;
                }
                // Every non-null target is saved, whichever branch it took above.
                ball.IsSaved(SaveCauseFactor.PropsNewHammer);
            }
        }
    }

    public override List<BallObjectBase> GetAimBallList()
    {
        // The result lists jelly cubes first, then ice cubes, then spawned balls. So index 0, used
        // by PlayAnim, is a jelly cube whenever one exists.
        List<BallObjectBase> aimBallList = BallGameManager.Instance.mBallGameData.GetBlockInSceneByType<JellyCube>();
        aimBallList.AddRange(BallGameManager.Instance.mBallGameData.GetBlockInSceneByType<IceCube>());
        // Balls of these four special types are left out of the spawned-ball query, so this prop
        // never targets them.
        List<Type> exceptTypes = new List<Type> {
            typeof(CrossBall),
            typeof(BombBall),
            typeof(FireBall),
            typeof(ColorBall)
        };
        aimBallList.AddRange(BallGameManager.Instance.mBallGameData.GetBallInSpawnExceptTypeList(exceptTypes));
        return aimBallList;
    }

    public override int GetMyTabID() => 
        1;

    public override BallGamePropsType GetPropsType() => 
        BallGamePropsType.Props_NewHammer;

    public override void PlayAnim()
    {
        GameObject gameObject = BallGameManager.Instance.mFactory.CreatePropsAnim(BallGamePropsAnims.Game_chuizi);
        gameObject.transform.parent = Game.Config.propsAnimRoot;
        // The first target's world position is mapped from what the game ball camera sees to the
        // matching point for the UI ball camera, then z is fixed at -8.
        Vector3 position = UtilityTools.ConvertWorldPosByCamera(Game.Config.gameBallCamera, Game.Config.uiBallCamera, base._aimBallList[0].transform.position);
        gameObject.transform.position = new Vector3(position.x, position.y, -8f);
        gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
    }
}
