/*
 * A jelly block: Init picks its sprites and human animation from its color, and SaveSelf reports
 * the save to the shared game data and plays the break sound. SaveImpact frees the nearest ice
 * cubes and then removes itself. Selection adds or removes the block from the game data's selected
 * list, and the highlight object is created on first selection, reused while selected and
 * destroyed when deselected.
 */
namespace BallGame
{
    using System.Collections.Generic;
    using UnityEngine;

    public class JellyCube : BlockBase
    {
        public JellyCube()
        {
        }

        public void Init(ObjectColor color)
        {
            base.Init(color);
            // The ObjectColor value is cast to JellyIcon and HumanAnimType by number, so those
            // enums must stay aligned with ObjectColor; the mask sprite uses the same icon name
            // plus "_mask".
            UtilityTools.SetBallGameSpriteRender(base.gameObject, ((JellyIcon) color).ToString());
            UtilityTools.SetBallGameSpriteRender(this.ObjectStruct.Mask, ((JellyIcon) color).ToString() + "_mask");
            base.ShowHumanAnim((BallGameDefine.HumanAnimType) color);
        }

        public override BlockType GetBlockType() => 
            BlockType.Jelly;

        protected override void SaveSelf()
        {
            BallGameManager.Instance.mBallGameData.OnJellyCubeSaved();
            Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Jelly_Broken);
        }

        protected override void SaveImpact()
        {
            // The break sound plays only when at least one ice cube is found; each is saved with
            // the JellyCube cause, last to first, and the block destroys itself even when the list
            // is empty.
            List<IceCube> list = BallGameManager.Instance.mBallGameData.GetNearestIceCubeList(base.transform.position);
            if (list.Count > 0)
            {
                Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Jelly_Broken);
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    list[i].IsSaved(SaveCauseFactor.JellyCube);
                }
            }
            this.DestroySelf();
        }

        public void UpdateHighLight()
        {
            if (this.Selected)
            {
                // Reactivating an existing highlight skips the alpha logic below, so alpha is only
                // chosen when the object is first created.
                if (this.HighLightObject != null)
                {
                    this.HighLightObject.SetActive(true);
                    return;
                }
                this.HighLightObject = BallGameManager.Instance.mFactory.CreateHighLight();
                this.HighLightObject.transform.parent = this.ObjectStruct.EffectRoot;
                this.HighLightObject.transform.localPosition = Vector3.zero;
                Color color = this.HighLightObject.GetComponent<SpriteRenderer>().color;
                // Alpha is 0.7 while the touch controller object is active, otherwise fully
                // opaque.
                if (BallGameManager.Instance.mBallGameSceneManager.TouchController.activeSelf)
                {
                    color.a = 0.7f;
                }
                else
                {
                    color.a = 1f;
                }
                this.HighLightObject.GetComponent<SpriteRenderer>().color = color;
            }
            else if (this.HighLightObject != null)
            {
                this.HighLightObject.SetActive(false);
                Destroy(this.HighLightObject);
                this.HighLightObject = null;
            }
        }

        /// <summary>
        /// Syncs list membership with the current Selected flag; callers set Selected before
        /// calling this.
        /// </summary>
        public override void IsSelected()
        {
            if (this.Selected)
            {
                BallGameManager.Instance.mBallGameData.AddBallToSelectedList(this);
            }
            else
            {
                BallGameManager.Instance.mBallGameData.RemoveBallFromSelectedList(this);
            }
        }

        public override void HighLight()
        {
            this.UpdateHighLight();
        }
    }
}
