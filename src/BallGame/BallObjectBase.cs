/*
 * Holds the state every ball-game object shares: status, index, selection, color, save cause and
 * its BallObjectStruct parts. Setting Selected calls the subclass HighLight and IsSelected hooks
 * and plays a click sound. IsSaved records the cause, then calls the subclass SaveSelf and
 * SaveImpact. DestroySelf turns any human animator into a flying one before the object is pooled
 * or destroyed. Awake caches ObjectStruct, which the animation and reset code depend on, and Reset
 * clears fields for reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using BallGame;
using Object = UnityEngine.Object;

namespace BallGame
{
    public abstract class BallObjectBase : MonoBehaviour
    {
        public BallObjectStatus Status;
        public int Index;
        public BallObjectStruct ObjectStruct;
        public GameObject HighLightObject;
        public GameObject HumanAnim;
        public List<Collider> Colliders;
        public List<Rigidbody> Rigidbodies;
        public EffectType Effect;
        private bool isSelected;
        public bool Selected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Assigning the same value does nothing, so hooks and sounds fire only on a real
                // change; HighLight and IsSelected run on both select and deselect, sounds only on
                // select.
                if (isSelected == value)
                {
                    return;
                }
                isSelected = value;
                HighLight();
                IsSelected();
                if (!isSelected)
                {
                    return;
                }
                if (this is BallBase)
                {
                    var selectedBalls = BallGameManager.Instance.mBallGameData.GetBallInSelectionByType<BallBase>(typeof(BallBase));
                    // Ice balls are dropped from the counted selection, walking backwards so
                    // RemoveAt skips no entry.
                    for (int i = selectedBalls.Count - 1; i >= 0; i--)
                    {
                        if (selectedBalls[i] is IceBall)
                        {
                            selectedBalls.RemoveAt(i);
                        }
                    }
                    if (selectedBalls.Count >= 12)
                    {
                        Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Click_12);
                    }
                    else if (selectedBalls.Count > 1)
                    {
                        // From 2 to 11 counted balls the sound comes from arithmetic on the enum:
                        // 5 balls gives 10 + 5 - 1 = 14, the SoundName with that underlying value.
                        Game.Audio.PlaySound(((BallGameDefine.SoundName)(10 + selectedBalls.Count - 1)));
                    }
                    else
                    {
                        Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Click_01);
                    }
                }
                else if (this is JellyCube)
                {
                    Game.Audio.PlaySound(BallGameDefine.SoundName.Sound_Ball_Jelly_Click);
                }
            }
        }
        public ObjectColor CurrentColor
        {
            get
            {
                return objectColor;
            }
            private set
            {
                objectColor = value;
            }
        }
        public void Init(ObjectColor color)
        {
            this.CurrentColor = color;
        }
        public void ShowHumanAnim(BallGameDefine.HumanAnimType animType)
        {
            RemoveHumanAnim();
            // An animator is shown only if this type is watched or the manager's mIsGameEnding flag is set;
            // otherwise any old one is still cleared first.
            if (!BallGameManager.Instance.mBallGameData.fubenManager.IsWatched(GetType()) && !BallGameManager.Instance.mIsGameEnding)
            {
                return;
            }
            // Parented under TriggerTranslate so RemoveHumanAnim can find and recycle it later.
            HumanAnim = BallGameManager.Instance.mFactory.GetHumanAnimator(animType.ToString());
            HumanAnim.transform.parent = ObjectStruct.TriggerTranslate;
            HumanAnim.transform.localPosition = Vector3.zero;
            HumanAnim.transform.localScale = Vector3.one;
        }
        public void RemoveHumanAnim()
        {
            // Every child under TriggerTranslate goes back to the pool, not only the tracked HumanAnim; walking
            // backwards keeps indices valid as children are detached.
            for (int i = ObjectStruct.TriggerTranslate.childCount - 1; i >= 0; i--)
            {
                BallGameManager.Instance.mAnimationRecycle.RecycleAnim(ObjectStruct.TriggerTranslate.GetChild(i).gameObject);
            }
            HumanAnim = null;
        }
        public void IsSaved(SaveCauseFactor cause)
        {
            // Unity's overloaded equality makes this true for a destroyed component, so a save
            // that arrives after destruction is ignored.
            if (this == null)
            {
                return;
            }
            if (gameObject == null)
            {
                return;
            }
            // SaveCause and Status are set before SaveSelf and SaveImpact, so both subclass hooks
            // can read the cause.
            SaveCause = cause;
            Status = BallObjectStatus.Saving;
            SaveSelf();
            SaveImpact();
        }
        public void DestroySelf()
        {
            // The fly animation starts first because it reads the tracked HumanAnim before the
            // object is pooled or destroyed.
            ShowFlyAnim();
            if (gameObject != null && GetObjectType() == ObjectType.Ball)
            {
                // Only Ball objects are pooled through the ball recycler; every other type is
                // destroyed at once.
                BallGameManager.Instance.mBallRecycle.RecycleBall(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }
        public void ShowFlyAnim()
        {
            if (HumanAnim != null)
            {
                // The position is projected through the game camera to screen space and back
                // through the UI camera, so the flying copy starts where the figure appeared on
                // screen.
                var screenPosition = Game.Config.gameBallCamera.WorldToScreenPoint(HumanAnim.transform.position);
                var worldPosition = Game.Config.uiBallCamera.ScreenToWorldPoint(screenPosition);
                var animName = HumanAnim.name;
                BallGameDefine.HumanAnimType animType = BallGameDefine.HumanAnimType.huang;
                // The name is checked against enum values 1 to 5; the last value contained in the
                // name wins, and huang is kept if none match.
                for (int i = 1; i <= 5; i++)
                {
                    if (animName.Contains(((BallGameDefine.HumanAnimType)i).ToString()))
                    {
                        animType = (BallGameDefine.HumanAnimType)i;
                    }
                }
                BallGameManager.Instance.mAnimationRecycle.RecycleAnim(HumanAnim);
                // Ice and glass objects keep the type found in the old animator's name; all others
                // take CurrentColor cast to HumanAnimType.
                if (this is IceCube || this is IceBall || this is GlassBall)
                {
                    HumanAnim = BallGameManager.Instance.mFactory.GetHumanAnimator(animType.ToString() + "_fei");
                }
                else
                {
                    HumanAnim = BallGameManager.Instance.mFactory.GetHumanAnimator(((BallGameDefine.HumanAnimType)CurrentColor).ToString() + "_fei");
                }
                UtilityTools.ChangeGameObjectLayer(HumanAnim.gameObject, BallGameDefine.GameObjectLayer.UI);
                HumanAnim.transform.parent = Game.Config.propsAnimRoot;
                HumanAnim.transform.localScale = Vector3.one;
                HumanAnim.transform.position = new Vector3(worldPosition.x, worldPosition.y, 0);
                var targetPosition = BallGameManager.Instance.window.mScoreLab.transform.position;
                // Pooled animators may already carry these components, so they are reused, and
                // TweenScale is rewound before it plays again.
                var bezier = HumanAnim.GetComponent<BezierController>();
                if (bezier == null)
                {
                    bezier = HumanAnim.AddComponent<BezierController>();
                }
                bezier.Init(targetPosition);
                var tweenScale = HumanAnim.GetComponent<TweenScale>();
                if (tweenScale == null)
                {
                    tweenScale = HumanAnim.AddComponent<TweenScale>();
                }
                else
                {
                    tweenScale.ResetToBeginning();
                }
                tweenScale.from = HumanAnim.transform.localScale;
                // With scale just set to one, the tween shrinks the figure from 1 to 0.5 over 1.5
                // seconds.
                tweenScale.to = tweenScale.from * 0.5f;
                tweenScale.duration = 1.5f;
                tweenScale.PlayForward();
            }
        }
        public void InitStruct()
        {
            ObjectStruct = GetComponent<BallObjectStruct>();
        }
        public void Reset()
        {
            if (GetObjectType() == ObjectType.Ball)
            {
                // Only Ball objects reset their struct; Index -1, status None and color None are
                // set for every type.
                ObjectStruct.Reset();
            }
            Index = -1;
            Status = BallObjectStatus.None;
            // The backing field is cleared directly, bypassing the Selected setter, so a reset
            // plays no sound and calls no highlight hooks.
            isSelected = false;
            objectColor = ObjectColor.None;
        }
        public void Awake()
        {
            InitStruct();
        }
        public abstract void HighLight();
        public abstract void IsSelected();
        protected abstract void SaveSelf();
        protected abstract void SaveImpact();
        public abstract ObjectType GetObjectType();
        public SaveCauseFactor SaveCause;
        private ObjectColor objectColor;
    }
}
