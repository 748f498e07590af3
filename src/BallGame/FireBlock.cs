/*
 * Turns nearby balls into fire balls. After Init registers the handler, each BallGameTimesUpdated
 * event runs OnFire, unless a click is in progress. OnFire gathers colliders within
 * FIRE_BALL_RANGE and resolves each one to a GeneralBall on itself or its parent. It drops balls
 * the save manager has already saved and converts the rest to yellow FireBalls at the game data's
 * fireBlockFireLevel. OnDestroy removes the same handler, and the highlight and save hooks are
 * empty.
 */
using Framework.Event;
using UnityEngine;
using System.Collections.Generic;

namespace BallGame
{
    public class FireBlock : BlockBase
    {
        public void Init()
        {
            // Without this call the block never reacts to the event.
            Game.EventMgr.RegisterEventHandler(EventDefine.BallGameTimesUpdated, OnFire);
        }

        private void OnFire(EventDefine eventDefine, params object[] args)
        {
            Collider[] cols;
            GeneralBall ball;
            List<GeneralBall> ballList;

            if (BallGameManager.Instance.isClick)
            {
                return;
            }

            cols = Physics.OverlapSphere(transform.position, BallGameDefine.FIRE_BALL_RANGE);

            ballList = new List<GeneralBall>();

            for (int i = 0; i < cols.Length; i++)
            {
                ball = cols[i].GetComponent<GeneralBall>();

                // A collider on a child object resolves to the GeneralBall on its parent.
                if (ball == null)
                    ball = cols[i].transform.parent.GetComponent<GeneralBall>();

                if (ball == null) continue;
                
                // Balls that are already saved are left unchanged.
                if (BallGameManager.Instance.mSaveManager.CheckIfInAlreadySave(ball.Index))
                    continue;

                ballList.Add(ball);
            }


            if (ballList.Count > 0)
            {
                for (int i = 0; i < ballList.Count; i++)
                {
                    // The checks below skip list entries that report null at conversion time.
                    if (ballList[i] == null)
                        continue;
                    if (ballList[i].gameObject == null)
                        continue;
                    BallGameManager.Instance.mBallGameData.ConvertBallTypeWithoutDestroy(ballList[i].gameObject, BallType.FireBall,
                        ObjectColor.Yellow, BallGameManager.Instance.mBallGameData.fireBlockFireLevel);
                }
            }
            else
            {
                Game.Log("No Ball Can Fired");
            }
            
        }

        /// <summary>
        /// Editor-only sphere showing the search radius used by OnFire.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.white;
            Gizmos.DrawSphere(transform.position, BallGameDefine.FIRE_BALL_RANGE);
        }

        public override BlockType GetBlockType()
        {
            return BlockType.FireBlock;
        }

        public override void HighLight()
        {
        }

        public override void IsSelected()
        {
        }

        protected override void SaveSelf()
        {
        }

        protected override void SaveImpact()
        {
        }

        public void OnDestroy()
        {
            Game.EventMgr.UnregisterEventHandler(EventDefine.BallGameTimesUpdated, OnFire);
        }
    }
}
