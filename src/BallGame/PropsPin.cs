namespace BallGame
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Pops every ball in play.
    /// </summary>
    public class PropsPin : PropsBase
    {
        public override void BeginUse()
        {
            // An empty target list gives no sound and does nothing.
            if (base.m_ballAimList.Count > 0)
            {
                Game.soundManager.PlaySound(BallGameDefine.SoundName.Sound_Ball_Broken);
                foreach (BallObjectBase base2 in base.m_ballAimList)
                {
                    if (base2 != null)
                    {
                        base2.IsSaved(SaveCauseFactor.PropsPin);
                    }
                }
            }
        }

        /// <summary>
        /// Targets BallBase, so special balls are included as well as ordinary ones.
        /// </summary>
        public override List<BallObjectBase> GetAimBallList() => 
            BallGameManager.Instance.ballGameCtrl.GetBallInSpawnByType<BallObjectBase>(typeof(BallBase));

        public override int GetMyTabID() => 
            70000001;

        public override BallGamePropsType GetPropsType() => 
            BallGamePropsType.Props_Pin;

        public override void PlayAnim()
        {
            GameObject gameObject = BallGameManager.Instance.ballGameResource.CreatePropsAnim(BallGamePropsAnims.Game_zhen);
            gameObject.transform.parent = BallGameManager.Instance.uIRoot.transform;
            Vector3 position = base.m_ballAimList[0].transform.position;
            // Uses the first target's position; an empty list throws here.
            gameObject.transform.position = new Vector3(position.x, position.y, -8f);
            gameObject.GetComponentInChildren<Animator>().Play("Stand");
        }
    }
}
