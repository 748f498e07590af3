/*
 * A cross-shaped special ball that, when saved, clears the balls and barriers picked up by a cross
 * collider attached to it. Init builds the effects and the collider, and it must run before
 * SaveImpact, because the coroutine uses m_TipColliderRoot. SaveImpact starts a coroutine that has
 * the collider fill the shared savedBalls and savedBarriers lists in mBallGameData, waits briefly,
 * then saves each ball and breaks each barrier it can reach. At the end the coroutine removes the
 * collider and the ball itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BallGame
{
    public class CrossBall : BallBase
    {
        private CrossBallType m_CrossBallType;
        private GameObject m_TipColliderRoot;

        /// <summary>
        /// Calls the base Init(color) first so the colour is set before the cross-specific setup.
        /// </summary>
        public void Init(CrossBallType type, ObjectColor color)
        {
            Init(color);
            m_CrossBallType = type;

            // Picks the big or little cross effect from the type; any type other than BigCross
            // gets the little one.
            GameObject effectObject = BallGameManager.Instance.mFactory.CreateEffect(type == CrossBallType.BigCross ? EffectType.BigCrossEffect : EffectType.LittleCrossEffect);
            effectObject.transform.parent = ObjectStruct.EffectRoot;
            effectObject.transform.localPosition = Vector3.zero;

            GameObject otherEffect = BallGameManager.Instance.mFactory.CreateEffect(EffectType.SpecialBallTipEffect);
            otherEffect.transform.parent = ObjectStruct.EffectRoot;
            otherEffect.transform.localPosition = Vector3.zero;

            // The collider is a child with zero local position and unit scale, so it is centred on
            // the ball and moves with it.
            m_TipColliderRoot = BallGameManager.Instance.mFactory.CreateCrossCollider(type);
            m_TipColliderRoot.transform.parent = transform;
            m_TipColliderRoot.transform.localPosition = Vector3.zero;
            m_TipColliderRoot.transform.localScale = Vector3.one;
            CurrentBallType = BallType.Cross;
            RemoveHumanAnim();
        }

        protected override void SaveSelf()
        {
            Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Bomb);
            GameObject effectObject = BallGameManager.Instance.mFactory.GetEffect(EffectType.ShiZhiEffect);
            effectObject.transform.position = new Vector3(transform.position.x, transform.position.y, -3);   
        }

        protected override void SaveImpact()
        {
            StartCoroutine(AddBallToSaveList());
        }

        /// <summary>
        /// HasSpecialBallSelected is set on selection, but deselecting only removes the ball from
        /// the list and leaves the flag alone.
        /// </summary>
        public override void IsSelected()
        {
            if (Selected)
            {
                BallGameManager.Instance.mBallGameData.HasSpecialBallSelected = true;
                BallGameManager.Instance.mBallGameData.AddBallToSelectedList(this);
            }
            else
            {
                BallGameManager.Instance.mBallGameData.RemoveBallFromSelectedList(this);
            }
        }

        IEnumerator AddBallToSaveList()
        {
            // Negates the ball's local angles on the child so the cross keeps a fixed orientation
            // while the ball spins; for a rotation about one axis, such as z at 30 degrees
            // becoming -30, this cancels the parent's rotation exactly.
            m_TipColliderRoot.transform.localEulerAngles = -1f * transform.localEulerAngles;
            m_TipColliderRoot.GetComponent<CrossCollider>().CalculateBalls();
            // Waits 0.1 s so the collider's CalculateBalls result can land in savedBalls
            // before it is read.
            yield return new WaitForSeconds(0.1f);

            List<BallObjectBase> savedBalls = BallGameManager.Instance.mBallGameData.savedBalls;
            bool iceBrokenPlayed = false;
            // Runs backwards because each processed entry is removed from this same list, and
            // lower indices stay valid after a removal; null, destroyed and self entries are
            // skipped and left in the list.
            for (int i = savedBalls.Count - 1; i >= 0; i--)
            {
                if (savedBalls[i] == null)
                    continue;

                if (savedBalls[i].gameObject == null)
                    continue;

                if (savedBalls[i] == this)
                    continue;

                // The ice-break sound plays at most once per blast, however many ice cubes are
                // hit.
                if (!iceBrokenPlayed && savedBalls[i] is IceCube)
                {
                    iceBrokenPlayed = true;
                    Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Ice_Broken);
                }

                SaveCauseFactor factor = m_CrossBallType == CrossBallType.BigCross ? SaveCauseFactor.BigCrossBall : SaveCauseFactor.LittleCrossBall;

                // Balls go through the save manager's queue, while other saved objects are saved
                // directly with the same cause factor.
                if (savedBalls[i] is BallBase)
                {
                    BallGameManager.Instance.mSaveManager.PushBallToSave(savedBalls[i], factor);
                }
                else
                {
                    savedBalls[i].IsSaved(factor);
                }

                BallGameManager.Instance.mBallGameData.savedBalls.Remove(savedBalls[i]);
            }

            List<BarrierBase> savedBarriers = BallGameManager.Instance.mBallGameData.savedBarriers;
            
            for (int j = 0; j < savedBarriers.Count; j++)
            {
                if (savedBarriers[j] == null)
                    continue;

                // Casts from the ball's centre to the barrier, limited to the distance between
                // them, against layer 9 only.
                Ray ray = new Ray(transform.position, savedBarriers[j].transform.position - transform.position);
                RaycastHit[] hits;
                hits = Physics.RaycastAll(ray, Mathf.Abs(Vector3.Distance(transform.position, savedBarriers[j].transform.position)), 1 << 9);
                bool reachable = true;
                int k = 0;
                // A barrier counts as reachable if every hit on the way is the barrier itself or a
                // cross barrier: hits of [target, cross barrier] allow the break, and any other
                // barrier in between blocks it.
                while (k < hits.Length)
                {
                    if (hits[k].transform.gameObject == savedBarriers[j].gameObject)
                    {
                        k++;
                        continue;
                    }

                    if (hits[k].transform.GetComponent<BarrierBase>().GetBarrierType() == BarrierType.CrossBarrier)
                    {
                        k++;
                        continue;
                    }

                    reachable = false;
                    break;
                }

                if (reachable)
                    savedBarriers[j].Break();
            }
            // The barrier list is emptied after this pass, including barriers that were not
            // reached.
            savedBarriers.Clear();
            // The collider is destroyed at once, before the ball itself is removed.
            DestroyImmediate(m_TipColliderRoot);
            DestroySelf();
            yield break;
        }

        public CrossBallType GetCrossBallType()
        {
            return m_CrossBallType;
        }
    }
}
