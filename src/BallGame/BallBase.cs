/*
 * Gives balls a type, sprites chosen from their color, a selection highlight and a delayed save
 * sequence on top of the shared object base. Init colors the ball and sets its sprites.
 * RefreshHighLight makes the highlight child match Selected. TwinkleAndSave plays an effect and,
 * after a short wait, hands off to the base IsSaved.
 */
using UnityEngine;
using System.Collections;
using BallGame;

namespace BallGame
{
    public abstract class BallBase : BallObjectBase
    {
        protected BallBase()
        {
        }
        private BallType ballType;
        public BallType CurrentBallType
        {
            get
            {
                return ballType;
            }
            set
            {
                ballType = value;
            }
        }
        public BallType GetBallType()
        {
            return CurrentBallType;
        }
        /// <summary>
        /// Hides the base Init rather than overriding it, so a call through a BallObjectBase
        /// reference skips the scale reset and the sprite setup.
        /// </summary>
        public new void Init(ObjectColor color)
        {
            base.Init(color);
            transform.localScale = Vector3.one;
            if (gameObject != null)
            {
                // The color is cast to BallIcon and that enum name is the sprite name; the mask
                // uses the same name with a suffix.
                UtilityTools.SetBallGameSpriteRender(gameObject, ((BallIcon)CurrentColor).ToString());
            }
            if (ObjectStruct != null)
            {
                UtilityTools.SetBallGameSpriteRender(ObjectStruct.Mask, ((BallIcon)CurrentColor).ToString() + "_mask");
            }
        }
        public void RefreshHighLight()
        {
            if (Selected)
            {
                if (HighLightObject != null)
                {
                    HighLightObject.SetActive(true);
                }
                else
                {
                    // Made on the first selection and parented under the effect root, offset by -1
                    // on the local z axis.
                    HighLightObject = BallGameManager.Instance.mFactory.CreateHighLight();
                    HighLightObject.transform.parent = ObjectStruct.EffectRoot;
                    HighLightObject.transform.localPosition = new Vector3(0, 0, -1);
                }
            }
            else if (HighLightObject != null)
            {
                HighLightObject.SetActive(false);
                // On deselect the highlight is destroyed, not just hidden, so the next selection
                // builds a new one.
                Destroy(HighLightObject);
                HighLightObject = null;
            }
        }
        public override ObjectType GetObjectType()
        {
            return ObjectType.Ball;
        }
        public void TwinkleAndSave(SaveCauseFactor cause)
        {
            // Status is set before the type check, so any other ball type is marked TwinkleAndSave
            // but gets no effect and no save.
            Status = BallObjectStatus.TwinkleAndSave;
            if (GetBallType() != BallType.Cross && GetBallType() != BallType.General && GetBallType() != BallType.Bomb && GetBallType() != BallType.TimeBall)
            {
                return;
            }
            GameObject effect = BallGameManager.Instance.mFactory.CreateEffect(EffectType.TwinkleEffect);
            effect.transform.parent = ObjectStruct.EffectRoot;
            effect.transform.localPosition = Vector3.zero;
            effect.transform.localScale = Vector3.one;
            StartCoroutine(TwinkleAndSaveCoroutine(cause));
        }
        private IEnumerator TwinkleAndSaveCoroutine(SaveCauseFactor cause)
        {
            // The save runs 0.3 seconds after the effect starts; the broken sound plays only for
            // GeneralBall when the cause is not AutoSave.
            yield return new WaitForSeconds(0.3F);
            if (this is GeneralBall && cause != SaveCauseFactor.AutoSave)
            {
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Broken);
            }
            IsSaved(cause);
        }
        public override void HighLight()
        {
            RefreshHighLight();
        }
    }
}
