/*
 * A plain coloured ball that joins or leaves the shared selection list as its Selected flag
 * changes. When saved, it reports the save to the game data and spawns an effect unless a bomb
 * ball caused the save. Its impact then passes the hit to nearby ice cubes, ice balls and fire
 * balls for some causes, and finally destroys the ball.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    public class GeneralBall : BallBase 
    {
        public GeneralBall()
        {
        }

        public void Init(ObjectColor color)
        {
            base.Init(color);
            CurrentBallType = BallType.General;

            // The colour's numeric value is reused as the figure animation type.
            this.ShowHumanAnim((BallGameDefine.HumanAnimType)color);
        }

        /// <summary>
        /// A selected ball is added to the selection; otherwise it is removed.
        /// </summary>
        public override void IsSelected()
        {
            bool isSelected = Selected;

            if (isSelected)
                BallGameManager.Instance.mBallGameData.AddBallToSelectedList(this);
            else
                BallGameManager.Instance.mBallGameData.RemoveBallFromSelectedList(this);
        }

        protected override void SaveSelf()
        {
            BallGameManager.Instance.mBallGameData.OnGeneralBallSaved();
            // Bomb-ball saves are still counted but show no effect.
            if (SaveCause == SaveCauseFactor.BombBall)
                return;
            GameObject instance = BallGameManager.Instance.mFactory.GetEffect(Effect, null);
            instance.transform.localPosition = gameObject.transform.position;
            // Shifts the effect one unit toward negative z from the ball's position.
            instance.transform.position -= Vector3.forward;
        }

        protected override void SaveImpact()
        {
            // Only these three causes chain to neighbours. Neighbours are saved with cause
            // GeneralBall, so a bomb-ball save destroys this ball without spreading.
            if (SaveCause == SaveCauseFactor.Selected
                || SaveCause == SaveCauseFactor.ColorBall
                || SaveCause == SaveCauseFactor.AutoSave)
            {
                List<IceCube> iceCubeList = BallGameManager.Instance.mBallGameData.GetNearestIceCubeList(transform.position);
				foreach (IceCube iceCube in iceCubeList)
				{
					// Unity's null check also skips entries whose objects were destroyed earlier
					// in the same chain.
					if(iceCube != null && iceCube.gameObject != null)
					{
						iceCube.IsSaved(SaveCauseFactor.GeneralBall);
					}
				}
               List<IceBall> iceBallList = BallGameManager.Instance.mBallGameData.GetNearestIceBallList(transform.position);
				foreach (IceBall iceBall in iceBallList)
				{
					if(iceBall != null && iceBall.gameObject != null)
					{
						iceBall.IsSaved(SaveCauseFactor.GeneralBall);
					}
				}
				// Fire balls are found by a physics sphere of BOMB_BOX_RADIUS rather than a data
				// lookup, so only fire balls with colliders inside it are hit.
				Collider[] tColliderContainer = Physics.OverlapSphere(transform.position, BallGameDefine.BOMB_BOX_RADIUS);
				for (int i = 0; i < tColliderContainer.Length; i++)
				{
					if(tColliderContainer[i] == null)
						continue;
					FireBall fireBall = tColliderContainer[i].GetComponent<FireBall>();
					if (fireBall != null)
					{
						fireBall.IsSaved(SaveCauseFactor.GeneralBall);
					}
				}
            }
            // Runs for every cause, whether or not the save chained.
            DestroySelf();
        }
    }
}
