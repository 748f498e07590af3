/*
 * Colour ball. When saved, it breaks the ice cubes that the game data reports as nearest. It then
 * saves every jelly cube and spawned ball of saveColor, skipping bomb and cross balls, and
 * destroys itself. Init sets its sprite, tip effect and type, and hides its mask.
 */
namespace BallGame
{
	using System.Collections.Generic;
	using UnityEngine;

	public class ColorBall : BallBase
	{
		/// <summary>
		/// Colour whose jelly cubes and spawned balls get saved; with None, only the ice breaks and
		/// a warning is logged.
		/// </summary>
		public ObjectColor saveColor;
		public BallType blockerType;

		public void Init()
		{
		    UtilityTools.SetBallGameSpriteRender(this.gameObject, "icon_cai");
			GameObject iTipEffect = BallGameManager.Instance.mFactory.CreateEffect(EffectType.SpecialBallTipEffect);
		    iTipEffect.transform.parent = this.ObjectStruct.EffectRoot;
		    iTipEffect.transform.localPosition = Vector3.zero;
		    this.CurrentBallType = BallType.ColorBall;
		    this.RemoveHumanAnim();
		    this.ObjectStruct.Mask.SetActive(false);
		}

		protected override void SaveSelf()
		{
		}

		protected override void SaveImpact()
		{
			List<IceCube> nearbyIceCubes = BallGameManager.Instance.mBallGameData.GetNearestIceCubeList(base.transform.position);
			// The ice sound plays once for the whole group, and only when at least one cube is
			// returned.
			if(nearbyIceCubes.Count > 0)
			{
				Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Ice_Broken);
				foreach(IceCube iceCube in nearbyIceCubes)
				{
				    if (iceCube != null && iceCube.gameObject != null)
				    {
				        iceCube.IsSaved(SaveCauseFactor.ColorBall);
				    }
				}
			}
			if(this.saveColor != ObjectColor.None)
			{
				List<BallObjectBase> ballList = new List<BallObjectBase>();
				ballList.AddRange(BallGameManager.Instance.mBallGameData.GetJellyCubeByColor(this.saveColor));
				ballList.AddRange(BallGameManager.Instance.mBallGameData.GetBallInSpawnByColor(this.saveColor));
				// Jelly cubes and spawned balls share one list, so a single backward loop handles
				// both.
				for(int j = ballList.Count - 1; j >= 0; j--)
				{
					if(ballList[j] == null || ballList[j].gameObject == null)
					{
						continue;
					}
				    if (ballList[j] is BombBall)
				    {
				        continue;
				    }
				    if (ballList[j] is CrossBall)
				    {
				        continue;
				    }
				    // Each target is tagged with the colour-ball save effect before it is queued
				    // under the ColorBall cause.
				    ballList[j].Effect = EffectType.ColorBallSaveEffect;
				    BallGameManager.Instance.mSaveManager.PushBallToSave(ballList[j], SaveCauseFactor.ColorBall, true);
				}
			}
			else
			{
                Game.LogWarning("Only Two Color Ball Can Be Here");
			}
			
			// Reached from both branches, so the ball is removed even when no colour is set.
			DestroySelf();
		}

		public override void IsSelected()
		{
		    if (this.Selected)
		    {
		        BallGameManager.Instance.mBallGameData.HasSpecialBallSelected = true;
		        BallGameManager.Instance.mBallGameData.AddBallToSelectedList(this);
		    }
		    else
		    {
		        BallGameManager.Instance.mBallGameData.RemoveBallFromSelectedList(this);
		    }
		}
	}
}
