/*
 * Breaks ice cubes on the board. GetAimBallList gathers every block in the scene, and PlayAnim
 * spawns a hammer animation over the first target in the main game window. BeginUse plays the
 * breaking sound once and frees each ice cube in the list, with the hammer as the cause.
 */
namespace BallGame
{
    using System.Collections.Generic;
    using UnityEngine;

    public class PropsHammer : PropsBase
    {
        public override void BeginUse()
        {
            // With an empty target list, no sound plays and nothing is freed.
            if (base._aimBallList.Count > 0)
            {
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Ice_Broken);
                foreach (BallObjectBase block in base._aimBallList)
                {
                    // Only IceCube blocks are saved; other BlockBase kinds gathered into the list
                    // are passed over.
                    if ((block is IceCube) && (block != null))
                    {
                        block.IsSaved(SaveCauseFactor.PropsHammer);
                    }
                }
            }
        }

        public override List<BallObjectBase> GetAimBallList() => 
            BallGameManager.Instance.mBallGameData.GetBlockInSceneByType<BlockBase>();

        public override int GetMyTabID() => 
            70000003;

        public override BallGamePropsType GetPropsType() => 
            BallGamePropsType.Props_Hammer;

        public override void PlayAnim()
        {
            GameObject gameObject = BallGameManager.Instance.mFactory.CreatePropsAnim(BallGamePropsAnims.Game_chuizi);
            gameObject.transform.parent = BallGameManager.Instance.mBallGameSceneManager.goMainGameWindow.transform;
            // The animation takes the first target's x and y, with z fixed at -8 rather than the
            // target's own depth.
            Vector3 position = base._aimBallList[0].transform.position;
            gameObject.transform.position = new Vector3(position.x, position.y, -8f);
            gameObject.GetComponentInChildren<Animator>().Play("Stand");
        }
    }
}
