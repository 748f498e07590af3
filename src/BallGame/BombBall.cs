/*
 * Bomb ball. Once saved, it plays its sound and, after 0.1 seconds, blasts everything within
 * BOMB_BOX_RADIUS. The blast coroutine saves balls and other pieces that no uncrossable barrier
 * shields, and it gathers the breakable barriers it finds. A second pass breaks only the gathered
 * barriers that an uncrossable barrier does not hide from the bomb. Only after both passes does
 * the bomb destroy itself. While selected, it sits in the shared selected list like other special
 * balls.
 */
namespace BallGame
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	public class BombBall : BallBase
	{
		/// <summary>
		/// Layer mask for both RaycastAll calls, so only colliders on its layers count as obstacles
		/// between the bomb and a target.
		/// </summary>
		private const int BarrierLayerMask = 512;

		/// <summary>
		/// Reach of the blast.
		/// </summary>
		private float MaxBlastRadius = BallGameDefine.BOMB_BOX_RADIUS;

		/// <summary>
		/// Passes the colour to the base Init, then parents the bomb and tip effects under
		/// EffectRoot at zero offset so they follow the ball.
		/// </summary>
		public void Init(ObjectColor ballColor)
		{
		    base.Init(ballColor);
			GameObject iEffect = BallGameManager.Instance.mFactory.CreateEffect(EffectType.BombEffect);
		    iEffect.transform.parent = this.ObjectStruct.EffectRoot;
		    iEffect.transform.localPosition = Vector3.zero;
			GameObject iTipEffect = BallGameManager.Instance.mFactory.CreateEffect(EffectType.SpecialBallTipEffect);
		    iTipEffect.transform.parent = this.ObjectStruct.EffectRoot;
		    iTipEffect.transform.localPosition = Vector3.zero;
			this.CurrentBallType = BallType.Bomb;
		    this.RemoveHumanAnim();
		}

		protected override void SaveSelf()
		{
			Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Bomb);
		}

		protected override void SaveImpact()
		{
			// The blast runs as a coroutine on this ball, so it takes effect after the 0.1 second
			// wait and not within this call.
			base.StartCoroutine(this.BlastBarriers());
		}

		public override void IsSelected()
		{
		    // Selecting raises HasSpecialBallSelected, but deselecting only removes the ball from
		    // the list and leaves the flag unchanged.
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

		private IEnumerator BlastBarriers()
		{
			yield return new WaitForSeconds(0.1f);

			GameObject iBlastEffect = BallGameManager.Instance.mFactory.GetEffect(EffectType.BlastEffect, null);
			iBlastEffect.transform.localPosition = transform.gameObject.transform.position;
			// Places the blast at the bomb's world position, then moves it one unit back along z.
			iBlastEffect.transform.position -= Vector3.forward;

			// Keeps the ice sound to a single play per blast, however many ice cubes are in range.
			bool iceBrokenPlayed = false;
			Collider[] collidersInRange = Physics.OverlapSphere(base.transform.position, MaxBlastRadius);
			List<BarrierBase> tempList = new List<BarrierBase>();

			for(int i = collidersInRange.Length - 1; i >= 0; i--)
			{
				if(collidersInRange[i] == null || collidersInRange[i].gameObject == null)
				{
					continue;
				}
				BarrierBase barrier = collidersInRange[i].GetComponent<BarrierBase>();
				if(barrier != null)
				{
					// Barriers in range are only collected here; they break in the second pass,
					// after a line-of-sight check. Duplicates are skipped, since one barrier can
					// own several colliders.
					if(!tempList.Contains(barrier) && barrier.CanBreak())
					{
						tempList.Add(barrier);
					}
					continue;
				}

				BallObjectBase piece = collidersInRange[i].GetComponent<BallObjectBase>();
				if(piece == null)
				{
					// Child colliders of a piece carry no component themselves, so the search
					// goes up through the parents; a root-level collider finds none.
					piece = collidersInRange[i].transform.GetComponentInParent<BallObjectBase>();
				}
				if(piece == null)
				{
					continue;
				}
				// Glass balls, colour balls and fire blocks are left untouched by the blast.
				if (piece is GlassBall) continue;
				if (piece is ColorBall) continue;
				if (piece is FireBlock) continue;
				if(!iceBrokenPlayed && piece is IceCube)
				{
					iceBrokenPlayed = true;
					Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Ice_Broken);
				}

				Vector3 targetPosition = piece.transform.position;
				Ray ray = new Ray(transform.position, targetPosition - transform.position);
				RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Abs(Vector3.Distance(transform.position, targetPosition)), BarrierLayerMask);
				bool reachable = true;
				// Hits are checked starting from the end of the array, and each breakable barrier
				// met is collected. The first uncrossable barrier marks the piece unreachable, and
				// any hits after it go unchecked.
				for(int j = hits.Length - 1; j >= 0; j--)
				{
					BarrierBase hitBarrier = hits[j].transform.GetComponent<BarrierBase>();
					if(hitBarrier.CanBreak() && !tempList.Contains(hitBarrier))
					{
						tempList.Add(hitBarrier);
					}
					if(!hitBarrier.CanCross())
					{
						reachable = false;
						break;
					}
				}
				if(!reachable)
				{
					continue;
				}
				// Balls are queued through the save manager, while other pieces are saved
				// directly.
				if(piece is BallBase)
				{
				    BallGameManager.Instance.mSaveManager.PushBallToSave(piece, SaveCauseFactor.BombBall, true);
				}
				else
				{
				    piece.IsSaved(SaveCauseFactor.BombBall);
				}
			}

			for(int barrierIndex = tempList.Count - 1; barrierIndex >= 0; barrierIndex--)
			{
				if(tempList[barrierIndex] == null)
				{
					continue;
				}
				// A collected barrier breaks only if no other barrier on the line from the bomb to
				// it is uncrossable; its own hit is ignored. A barrier lying behind an uncrossable
				// one therefore stays intact, even though it was collected.
				Ray ray = new Ray(transform.position, tempList[barrierIndex].transform.position - transform.position);
				RaycastHit[] hits = Physics.RaycastAll(ray, Mathf.Abs(Vector3.Distance(transform.position, tempList[barrierIndex].transform.position)), BarrierLayerMask);
				bool canBreak = true;
				for(int i = 0; i < hits.Length; i++)
				{
					if(hits[i].transform.gameObject == tempList[barrierIndex].gameObject)
					{
						continue;
					}
					if(!hits[i].transform.GetComponent<BarrierBase>().CanCross())
					{
						canBreak = false;
						break;
					}
				}
				if(canBreak)
				{
					tempList[barrierIndex].Break();
				}
			}

			// Runs only after every save and break has been issued.
			DestroySelf();
		}
	}
}
