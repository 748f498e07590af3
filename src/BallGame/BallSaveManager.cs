/*
 * Queues balls for saving and releases them one at a time on a short timer, while some kinds are
 * saved at once. PushBallToSave filters by type and cause, dedupes by Index through
 * m_lstAlreadySaved, and feeds m_lstWaitandSave, which RealSave drains every 0.03 s.
 * SaveSelectedBall handles a player selection separately, choosing an effect from its size. Broken
 * sounds share a counter so bursts play spaced 0.05 s apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    //小球保存不能马上销毁，要等下一帧（重要）
    public class BallSaveManager : MonoBehaviour
    {
        /// <summary>
        /// One pending save; killAtNextLand makes RealSave call TwinkleAndSave instead of IsSaved
        /// for ball kinds that support it.
        /// </summary>
        public class BallSaveStruct
        {
            public BallObjectBase currentBall;
            public SaveCauseFactor factor;
            public bool killAtNextLand;
        }

        //考虑两个或更多同时引爆的情况 
        List<BallSaveStruct> m_lstWaitandSave = new List<BallSaveStruct>();

        /// <summary>
        /// Indexes of balls queued or selected for saving; entries stay until Destroy, so a ball is
        /// queued at most once.
        /// </summary>
        List<int> m_lstAlreadySaved = new List<int>();

        int needPlayCount;

        #region Public
        public void PushBallToSaveImmediately(BallObjectBase ball, SaveCauseFactor causeFactor)
        {
            if (ball != null)
            {
                ball.IsSaved(causeFactor);
            }
        }

        /// <summary>
        /// Null balls are ignored, while blocks, ice balls, and non-bomb, non-cross balls hit by a
        /// bomb or cross cause are saved at once without queuing.
        /// </summary>
        public void PushBallToSave(BallObjectBase ball, SaveCauseFactor causeFactor, bool kill = true)
        {
            if (ball == null)
            {
                return;
            }

            if (ball is BlockBase)
            {
                PushBallToSaveImmediately(ball, causeFactor);

                return;
            }

            if (ball is IceBall)
            {
                PushBallToSaveImmediately(ball, causeFactor);

                return;
            }

            if (!(ball is BombBall) && !(ball is CrossBall))
            {
                if (causeFactor == SaveCauseFactor.BombBall ||
                    causeFactor == SaveCauseFactor.BigCrossBall ||
                    causeFactor == SaveCauseFactor.LittleCrossBall)
                {
                    PushBallToSaveImmediately(ball, causeFactor);

                    return;
                }
            }

            // The index check comes after the immediate cases, so those are never recorded or
            // deduped.
            if (m_lstAlreadySaved.Contains(ball.Index))
            { 
                return;
            }

            // Starting RealSave only on an empty queue keeps one coroutine running, and entries
            // pushed while it runs join its loop; it waits 0.03 s before reading, so adding after
            // the start is fine.
            if (m_lstWaitandSave.Count <= 0)
            {
                StartCoroutine(RealSave());
            }

            BallSaveStruct BallSave = new BallSaveStruct();

            BallSave.factor = causeFactor;

            BallSave.currentBall = ball;

            BallSave.killAtNextLand = kill; 

            m_lstAlreadySaved.Add(ball.Index);

            m_lstWaitandSave.Add(BallSave);
        }

        private IEnumerator RealSave()
        {
            yield return new WaitForSeconds(0.03f);

            while (m_lstWaitandSave.Count > 0)
            {
                BallSaveStruct BallSave = m_lstWaitandSave[0];

                m_lstWaitandSave.RemoveAt(0);

                if (BallSave.currentBall != null)
                {
                    if (BallSave.currentBall is GeneralBall ||
                        BallSave.currentBall is TimeBall ||
                        BallSave.currentBall is BombBall ||
                        BallSave.currentBall is CrossBall)
                    {
                        // With kill set, a twinkling ball saves itself after its effect, and an
                        // AutoSave cause also requests a batched broken sound.
                        if (BallSave.killAtNextLand)
                        {
                            if (BallSave.factor == SaveCauseFactor.AutoSave)
                            {
                                PlayBallBrokenSound();
                            }

                            (BallSave.currentBall as BallBase).TwinkleAndSave(BallSave.factor);
                        }
                        else
                        {
                            BallSave.currentBall.IsSaved(BallSave.factor);
                        }
                    }
                    else
                    {
                        BallSave.currentBall.IsSaved(BallSave.factor);
                    }
                }

                // No wait follows the last entry, so three queued balls are saved at about 0.03,
                // 0.06 and 0.09 s, then the coroutine ends.
                if (m_lstWaitandSave.Count > 0)
                {
                    yield return new WaitForSeconds(0.03f);
                }
            }
        }

        public int GetWaitSaveCount()
        {
            return m_lstWaitandSave.Count;
        }

        public bool CheckIfInAlreadySave(int iSerID)
        {
            if (m_lstAlreadySaved.Contains(iSerID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Modifies the caller's list: blocks and time balls are removed and saved at once, and
        /// Save later empties what remains.
        /// </summary>
        public void SaveSelectedBall(List<BallObjectBase> lstSelected)
        { 
            for (int i = lstSelected.Count - 1; i >= 0; i--)
            {
                if (lstSelected[i] is BlockBase ||
                    lstSelected[i] is TimeBall)
                {
                    PushBallToSaveImmediately(lstSelected[i], SaveCauseFactor.Selected);

                    lstSelected.RemoveAt(i);
                }
            }
            
            // The default stays ThreeSaveEffect for fewer than three balls; four remaining give
            // FourSaveEffect, six give FiveSaveEffect.
            EffectType et = EffectType.ThreeSaveEffect;

            if (lstSelected.Count > 0)
            {
                if (lstSelected.Count == 3)
                {
                    et = EffectType.ThreeSaveEffect;
                }
                else if (lstSelected.Count == 4)
                {
                    et = EffectType.FourSaveEffect;
                }
                else if (lstSelected.Count >= 5)
                {
                    et = EffectType.FiveSaveEffect;
                }

                // Only general balls get the effect and are recorded as saved, though Save still
                // saves every ball left in the list.
                for (int i = lstSelected.Count - 1; i >= 0; i--)
                {
                    if (lstSelected[i] is GeneralBall)
                    {
                        var ball = lstSelected[i] as GeneralBall;
                        ball.Effect = et;
                        if (!m_lstAlreadySaved.Contains(lstSelected[i].Index))
                        {
                            m_lstAlreadySaved.Add(lstSelected[i].Index);
                        }
                    }
                }

                StartCoroutine(Save(lstSelected));
            }
        }

        IEnumerator Save(List<BallObjectBase> bs)
        {
            while (bs != null && bs.Count > 0)
            {
                BallObjectBase ball = bs[0];

                bs.RemoveAt(0);

                if (ball != null)
                {
                    Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Broken);

                    ball.IsSaved(SaveCauseFactor.Selected);
                }

                yield return new WaitForSeconds(BallGameDefine.fSelectedSaveInterval);
            }
        }
        public void PlayBallBrokenSound()
        {
            // Only the first request in a batch starts the coroutine; three calls in one frame
            // play sounds at about 0.05, 0.10 and 0.15 s.
            if (needPlayCount <= 0)
            {
                StartCoroutine(DelayReleasePlayCount());
            }

            ++needPlayCount;
        }

        IEnumerator DelayReleasePlayCount()
        {
            yield return new WaitForSeconds(0.05f);

            if (needPlayCount > 0)
            {
                Game.Audio.PlaySoundWithVolume(BallGameDefine.SoundName.Sound_Ball_Broken, 0.2f);

                --needPlayCount;
            }

            if (needPlayCount > 0)
            { 
                StartCoroutine(DelayReleasePlayCount());
            }
            else if (needPlayCount < 0)
            {
                needPlayCount = 0;
            }
        }

        #endregion

        #region Private

        #endregion

        /// <summary>
        /// Forgets saved indexes and drops queued saves.
        /// </summary>
        public void Destroy()
        { 
            m_lstAlreadySaved.Clear();
            m_lstWaitandSave.Clear();
        }
    }
}
