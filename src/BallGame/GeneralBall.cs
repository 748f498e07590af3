using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    public class GeneralBall : BallBase 
    {
        public GeneralBall()
        {
        }

        public void Init(BallGameDefine.ObjectColor color)
        {
            base.Init(color);
            ballType = BallGameDefine.BallType.General;

            this.ShowHumanAnim((BallGameDefine.HumanAnimType)color);
        }

        /// <summary>
        /// A disabled mask means the ball is not yet in the selection, so this call adds it;
        /// otherwise it removes it. Each call toggles membership.
        /// </summary>
        public override void IsSelected()
        {
            bool isSelected = spriteMask.enabled == false;

            if (isSelected)
                BallGameManager.Instance.logicManager.AddBallToSelectedList(this);
            else
                BallGameManager.Instance.logicManager.RemoveBallFromSelectedList(this);
        }

        protected override void SaveSelf()
        {
            // The save is counted for every cause, including bombs, before the early return below.
            BallGameManager.Instance.logicManager.OnGeneralBallSaved();
            // Saves caused by a bomb skip this ball's own effect.
            if (saveCauseType == BallGameDefine.SaveCauseFactor.BombBall)
                return;
            GameObject instance = BallGameManager.Instance.effectManager.GetEffect(EffectType, null);
            instance.transform.localPosition = gameObject.transform.position;
            // Shifting one unit along -Z places the effect in front of the ball.
            instance.transform.position -= Vector3.forward;
        }

        protected override void SaveImpact()
        {
            // Only these causes spread to neighbours. Neighbours are saved with the GeneralBall
            // cause, so a general ball cleared that way does not spread again.
            if (saveCauseType == BallGameDefine.SaveCauseFactor.Selected
                || saveCauseType == BallGameDefine.SaveCauseFactor.ColorBall
                || saveCauseType == BallGameDefine.SaveCauseFactor.AutoSave)
            {
                List<IceCube> iceCubeList = BallGameManager.Instance.logicManager.GetNearestIceCubeList(transform.position);
				foreach (IceCube iceCube in iceCubeList)
				{
					if(iceCube != null && iceCube.gameObject != null)
					{
						iceCube.IsSaved(BallGameDefine.SaveCauseFactor.GeneralBall);
					}
				}
               List<IceBall> iceBallList = BallGameManager.Instance.logicManager.GetNearestIceBallList(transform.position);
				foreach (IceBall iceBall in iceBallList)
				{
					if(iceBall != null && iceBall.gameObject != null)
					{
						iceBall.IsSaved(BallGameDefine.SaveCauseFactor.GeneralBall);
					}
				}
				Collider[] tColliderContainer = Physics.OverlapSphere(transform.position, BallGameDefine.BOMB_BOX_RADIUS);
				for (int i = 0; i < tColliderContainer.Length; i++)
				{
					// Overlap results can include colliders whose objects have already been
					// destroyed, so each entry is checked.
					if(tColliderContainer[i] == null)
						continue;
					FireBall tMissBomb = tColliderContainer[i].GetComponent<FireBall>();
					if (tMissBomb != null)
					{
						tMissBomb.IsSaved(BallGameDefine.SaveCauseFactor.GeneralBall);
					}
				}
            }
            // Runs for every cause, whether or not neighbours were released.
            DestroySelf();
        }
    }
}
