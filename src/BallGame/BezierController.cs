/*
 * Moves its object along a randomised Bezier path to a target over 1.4 to 1.7 seconds, then spawns
 * an end effect there, passes the object to the recycler and plays a scoring sound. Init sets up
 * the curve that Update advances.
 */
using UnityEngine;

namespace BallGame
{
    public class BezierController : MonoBehaviour
    {
        private float CalcTime;
        private float TotalTime;
        private Bezier mBezier;
        public void Init(Vector3 endPos)
        {
            CalcTime = 0;

            var p1 =
                new Vector3(Random.Range(-0.3f, 0.5f), -0.6f, 0);

            var p2 =
                new Vector3(-0.4f, -0.2f, 0);

            var p3 =
                new Vector3(0.4f, -0.2f, 0);

            endPos = new Vector3(endPos.x, endPos.y + 0.05f, endPos.z);

            // The integer Random.Range(0, 2) returns 0 or 1, picking one of two mirrored bends,
            // applied relative to the end point.
            mBezier = new Bezier(transform.position,
                p1, Random.Range(0, 2) == 1 ? p2 : p3, endPos);

            // About as long as the 1.5 s scale tween of the flyer, give or take -0.1 to 0.2 seconds.
            TotalTime = 1.5f + Random.Range(-0.1f, 0.2f);
        }

        void Update()
        {
            if (CalcTime < TotalTime)
            {
                // Time is sampled before it advances, so the last fraction stays below 1 and the
                // object may stop short of endPos.
                transform.position = mBezier.GetPointAtTime(CalcTime / TotalTime);

                CalcTime += Time.deltaTime;
            }
            else
            {
                GameObject endEffect = BallGameManager.Instance.mFactory.GetEffect(EffectType.SpriteFlyEndEffect);
                endEffect.transform.position = transform.position;

                // The ratio of the two camera sizes scales the effect; sizes 5 and 10 would give
                // 0.5.
                float scale = Game.Config.uiBallCamera.orthographicSize / Game.Config.gameBallCamera.orthographicSize;

                endEffect.transform.localScale = new Vector3(scale, scale, 1);

                BallGameManager.Instance.mAnimationRecycle.RecycleAnim(gameObject);

                if (!BallGameManager.Instance.mIsGameEnding)
                {
                    Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_AddScore);
                }
                else
                {
                    Game.Audio.PlaySoundWithVolume(BallGameDefine.SoundName.Sound_Ball_AddScore, 0.2f);
                }
            }
        }
    }
}
