/*
 * Pops every ball in the spawn that derives from BallBase. GetAimBallList collects those balls,
 * and PlayAnim places a pin animation over the first one in the main game window. BeginUse plays
 * the burst sound once and saves each non-null target, with the pin as the cause.
 */
namespace BallGame
{
    using System.Collections.Generic;
    using UnityEngine;

    public class PropsPin : PropsBase
    {
        public override void BeginUse()
        {
            // An empty target list skips both the sound and the loop.
            if (base._aimBallList.Count > 0)
            {
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Broken);
                foreach (BallObjectBase ball in base._aimBallList)
                {
                    if (ball != null)
                    {
                        // Null entries are skipped; every other ball in the list is saved
                        // regardless of its subtype.
                        ball.IsSaved(SaveCauseFactor.PropsPin);
                    }
                }
            }
        }

        public override List<BallObjectBase> GetAimBallList() => 
            BallGameManager.Instance.mBallGameData.GetBallInSpawnByType<BallObjectBase>(typeof(BallBase));

        public override int GetMyTabID() => 
            70000001;

        public override BallGamePropsType GetPropsType() => 
            BallGamePropsType.Props_Pin;

        public override void PlayAnim()
        {
            GameObject gameObject = BallGameManager.Instance.mFactory.CreatePropsAnim(BallGamePropsAnims.Game_zhen);
            gameObject.transform.parent = BallGameManager.Instance.mBallGameSceneManager.goMainGameWindow.transform;
            // Reads index 0, so this needs at least one target. The animation goes at that ball's
            // x and y, with z set to -8.
            Vector3 position = base._aimBallList[0].transform.position;
            gameObject.transform.position = new Vector3(position.x, position.y, -8f);
            gameObject.GetComponentInChildren<Animator>().Play("Stand");
        }
    }
}
