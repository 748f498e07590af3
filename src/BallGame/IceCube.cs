/*
 * An ice block that breaks after one, two or three hits, set by its IceType. Init sets the sprite
 * and mask art for the type and starts a random human animation if none is running. SaveSelf plays
 * the break effect and sound, then either destroys the cube after notifying the game data or drops
 * it one level. After dropping a level, BrokeCD clears canBroke, so further hits are ignored until
 * BALL_BROKEN_TIME_GAP seconds pass.
 */
using System.Collections;
using UnityEngine;

namespace BallGame
{
    public class IceCube : BlockBase
    {
        /// <summary>
        /// Hits are ignored while this is false, during the cooldown after a hit.
        /// </summary>
        private bool canBroke = true;

        public IceType iceType { get; private set; } = IceType.OneTimeBroke; 

        
        public void Init(IceType type)
        {
            BallGameDefine.HumanAnimType animType;

            iceType = type;

            // The sprite name comes from iceType cast to IceIcon, and the mask sprite adds "_mask"
            // to that name.
            UtilityTools.SetBallGameSpriteRender(gameObject, ((IceIcon)iceType).ToString());

            UtilityTools.SetBallGameSpriteRender(ObjectStruct.Mask, ((IceIcon)iceType).ToString() + "_mask");

            // Re-running Init when the cube drops a level keeps the animation that is already
            // running.
            if (HumanAnim != null) return;

            // The integer Random.Range excludes its maximum, so the animation value is 1 to 5.
            animType = (BallGameDefine.HumanAnimType) Random.Range(1, 6);

            ShowHumanAnim(animType);
        }

        public override BlockType GetBlockType()
        {
            return BlockType.Ice;
        }

        protected override void SaveSelf()
        {
            GameObject effect;

            if (!canBroke) return;

            effect = BallGameManager.Instance.mFactory.GetEffect(EffectType.IceBrokenEffect, null);
            effect.transform.localPosition = gameObject.transform.position;
            Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Ice_Broken);

            // Hammer props destroy the cube at any level. For example, a ThreeTimeBroke cube needs
            // three ordinary hits spaced at least the cooldown apart: three to two, two to one,
            // then destroyed.
            if (SaveCause == SaveCauseFactor.PropsHammer || iceType == IceType.OneTimeBroke || SaveCause == SaveCauseFactor.PropsNewHammer)
            {
                BallGameManager.Instance.mBallGameData.OnIceCubeSaved();
                DestroySelf();
            }
            else if (iceType == IceType.TwoTimeBroke)
            {
                Init(IceType.OneTimeBroke);
                BrokeCD();
            }
            else if (iceType == IceType.ThreeTimeBroke)
            {
                Init(IceType.TwoTimeBroke);
                BrokeCD();
            }
        }
        
        public void BrokeCD()
        {
            canBroke = false;
            StartCoroutine(BrokeCD_Ie());
        }

        /// <summary>
        /// Clears the hit cooldown after BALL_BROKEN_TIME_GAP seconds.
        /// </summary>
        private IEnumerator BrokeCD_Ie()
        {
            yield return new WaitForSeconds(BallGameDefine.BALL_BROKEN_TIME_GAP);
            canBroke = true;
        }
        
        protected override void SaveImpact() 
        {
            if (!canBroke)
                return; 
        }
        
        public override void HighLight()
        {
        }

        public override void IsSelected()
        {
        }
    }
}
