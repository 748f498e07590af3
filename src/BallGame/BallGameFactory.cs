/*
 * Creates and converts the pieces of a ball game. Most balls come from a reuse pool, while glass
 * balls, blocks, barriers, boxes and colliders are loaded as prefabs. Each ball or block creator
 * adds one typed component, calls its Init, then increments a counter and writes that number into
 * both Index and the object name. ConvertBall swaps the ball component on an existing object in
 * place and keeps its Index. Effects come either pooled and restarted through GetEffect, or
 * freshly loaded by type through CreateEffect. Besides these two counters, the factory keeps no
 * state between calls.
 */
using System;
using UnityEngine;

namespace BallGame
{
    /// <summary>
    /// Builds and converts game objects. BallTotalCount numbers balls and BlockTotalCount numbers
    /// jelly and ice blocks, so ids are unique only within each counter until ResetTotalCount is
    /// called.
    /// </summary>
    public class BallGameFactory  {
        /// <summary>
        /// The constructor does nothing, so both counters start at the int default of 0 and the
        /// first ball or block created gets Index 1.
        /// </summary>
        public BallGameFactory()
        {
        }

        #region  get function

        /// <summary>
        /// Each ball creator increments this before reading it, so it holds the Index of the last
        /// ball made: after three creations it is 3, and the next ball gets Index 4 and the name
        /// "4".
        /// </summary>
        public int BallTotalCount { get; set; }

        /// <summary>
        /// Only CreateJelly and CreateIce advance this counter, in the same increment-then-assign
        /// order as the ball counter.
        /// </summary>
        public int BlockTotalCount { get; set; }

        #endregion

        #region  total count function

        //初始化
        public void ResetTotalCount()
        {
            // Numbering restarts at 1 after this, while objects made earlier keep their old Index
            // values, so new objects can repeat them.
            BlockTotalCount = 0;
            BallTotalCount = 0;
        }

        #endregion
        //把球转换为其他种类的球
        public GameObject ConvertBall(GameObject Ball, BallType Type, ObjectColor Color, int IceType = -1)
        {
            // A null object, one with no BallObjectBase, or one whose component is not a BallBase
            // all return null with the object left untouched.
            if(Ball==null)
            {
                return null;
            }
            BallBase ball;
            if (Ball.GetComponent<BallObjectBase>()==null)
            {
                return null;
            }
            BallObjectBase tempBall = Ball.GetComponent<BallObjectBase>();
            if (tempBall is BallBase)
            {
                ball = tempBall as BallBase;
                // Converting to the same type and colour logs an error and returns the object as
                // it is, with no components replaced.
                if (ball.GetBallType() == Type && ball.CurrentColor == Color)
                {
                    Game.LogError("Type Color Equal Why Convert : " +Type);
                    return Ball;
                }
            }
            else
            {
                return null;
            }

            // Instantiating a component clones its whole GameObject, so the old Index and, for ice
            // balls, the ice type can still be read after the originals are removed; the clone is
            // a separate scene object and is destroyed once its values are copied.
            BallObjectBase oldBall = GameObject.Instantiate(Ball.GetComponent<BallObjectBase>()) as BallObjectBase;

            // DestroyImmediate removes the component at once; with the deferred Destroy,
            // GetComponent would keep finding the same component and this loop would not end. The
            // loop clears every BallObjectBase, so the lookup after AddComponent finds only the
            // new one.
            while (Ball.GetComponent<BallObjectBase>() != null)
            {
                GameObject.DestroyImmediate(Ball.GetComponent<BallObjectBase>());
            }


            // Only General, Bomb and Cross use Color; the other conversions ignore it.
            switch (Type)
            {
                case BallType.General:
                    Ball.AddComponent<GeneralBall>().Init(Color);
                    break;
                case BallType.FireBall:
                    Ball.AddComponent<FireBall>().Init();
                    // For a fire ball the IceType argument is reused as firedBallIndexID, so a
                    // call that leaves it out stores -1.
                    Ball.GetComponent<FireBall>().firedBallIndexID = IceType;
                    break;
                case BallType.Bomb:
                    Ball.AddComponent<BombBall>().Init(Color);
                    break;
                case BallType.IceBall:
                    // The ice kind is chosen in order: an explicit IceType wins, then the kind of
                    // an old ice ball, then ThreeTime. Converting an ice ball to an ice ball of
                    // another colour with IceType -1 keeps its kind; converting a general ball
                    // that way gives ThreeTime.
                    IceBallType IceBallType = IceBallType.ThreeTime;
                    if(IceType!= -1)
                    {
                        // The integer is cast straight to the enum with no range check.
                        IceBallType = (IceBallType)IceType;
                    }
                    else if (oldBall is IceBall)
                    {
                        IceBallType = (oldBall as IceBall).GetIceBallType();
                    }
                    Ball.AddComponent<IceBall>().Init(IceBallType);
                    break;
                case BallType.ColorBall:
                    Ball.AddComponent<ColorBall>().Init();
                    break;
                case BallType.Glass:
                    Ball.AddComponent<GlassBall>().Init();
                    break;
                case BallType.Cross:
                    // A conversion to a cross ball always produces the BigCross kind.
                    Ball.AddComponent<CrossBall>().Init(CrossBallType.BigCross, Color);
                    break;
                // An unknown type returns null after the old components were already destroyed,
                // which leaves Ball with no ball component; the copy made above is destroyed.
                default:
                    GameObject.DestroyImmediate(oldBall.gameObject);
                    return null;
            }
            // Copying Index from the clone keeps the ball's identity; BallTotalCount and the
            // object name are left unchanged by a conversion.
            Ball.GetComponent<BallObjectBase>().Index = oldBall.Index;
            GameObject.DestroyImmediate(oldBall.gameObject);
            oldBall = null;
            
            return Ball;
        }

        //修改普通球的颜色
        public bool ChangeGeneralBallColor(GameObject Ball, ObjectColor Color)
        {
            // Both the null object and the missing component cases log the same message and return
            // false.
            if (Ball == null)
            {
                Game.LogError ("Ball is Null or GeneralComponent = null");
                return false;
            }
            else
            {
                if (Ball.GetComponent<GeneralBall> () == null)
                {
                    Game.LogError ("Ball is Null or GeneralComponent = null");
                    return false;
                }
                // Recolouring reuses Init on the existing GeneralBall rather than replacing the
                // component, so the Index set at creation stays.
                Ball.GetComponent<GeneralBall> ().Init (Color);
            }
            return true;
            
        }

        /// <summary>
        ///
        /// ***********************************
        /// 创建
        /// 构造各种球
        /// ParameterList:
        /// GeneralBall
        /// </summary>
        public GameObject CreateGeneralBall(ObjectColor Color)
        {
            // The object comes from mBallRecycle and a fresh GeneralBall is added on each call.
            GameObject Ball = BallGameManager.Instance.mBallRecycle.GetUnUseBall();
            Ball.AddComponent<GeneralBall>().Init(Color);
            // Incrementing first makes Index and name equal the new count, for example a counter
            // at 4 gives Index 5 and name "5".
            BallTotalCount++;
            Ball.GetComponent<GeneralBall>().Index = BallTotalCount;
            Ball.name = BallTotalCount.ToString();
            return Ball;
        }
        /// <summary>
        ///
        /// ***********************************
        /// 创建
        /// 构造各种球
        /// ParameterList:
        /// GeneralBall
        /// </summary>
        public GameObject CreateBombBall(ObjectColor Color)
        {
            GameObject Ball = BallGameManager.Instance.mBallRecycle.GetUnUseBall();
            // Bomb balls follow the same pool, Init and numbering steps as general balls, passing
            // the colour to Init.
            Ball.AddComponent<BombBall>().Init(Color);
            BallTotalCount++;
            Ball.GetComponent<BombBall>().Index = BallTotalCount;
            Ball.name = BallTotalCount.ToString();
            return Ball;
        }

        /// <summary>
        ///
        /// ***********************************
        /// 创建
        /// 构造各种球
        /// ParameterList:
        /// GeneralBall
        /// </summary>
        public GameObject CreateCrossBall(CrossBallType Type, ObjectColor Color)
        {
            // White is never given to a cross ball; it is replaced by Blue before Init.
            if (Color == ObjectColor.White)
            {
                Color = ObjectColor.Blue;
            }

            GameObject Ball = BallGameManager.Instance.mBallRecycle.GetUnUseBall();
            // The cross kind passed here is kept, unlike ConvertBall, which always uses BigCross.
            Ball.AddComponent<CrossBall>().Init(Type, Color);
            BallTotalCount++;
            Ball.GetComponent<CrossBall>().Index = BallTotalCount;
            Ball.name = BallTotalCount.ToString();
            return Ball;
        }
        //创建综合球
        public GameObject CreateColorBall()
        {
            GameObject Ball = BallGameManager.Instance.mBallRecycle.GetUnUseBall();
            // ColorBall.Init takes no colour, and the ball is numbered from the shared ball
            // counter.
            Ball.AddComponent<ColorBall>().Init();
            BallTotalCount++;
            Ball.GetComponent<ColorBall>().Index = BallTotalCount;
            Ball.name = BallTotalCount.ToString();
            return Ball;
        }
        //创建冰块球
        public GameObject CreateIceBall(IceBallType Type)
        {
            GameObject Ball = BallGameManager.Instance.mBallRecycle.GetUnUseBall();
            // The ice kind chosen by the caller goes straight to Init with no default applied.
            Ball.AddComponent<IceBall>().Init(Type);
            BallTotalCount++;
            Ball.GetComponent<IceBall>().Index = BallTotalCount;
            Ball.name = BallTotalCount.ToString();
            return Ball;
        }
        //创建玻璃球球
        public GameObject CreateGlassBall()
        {
            // Glass balls are loaded from a prefab rather than taken from the pool, and their
            // Rigidbody mass is raised by 20 over what the loaded object had.
            GameObject Ball = Game.ResourceMgr.LoadPrefab("BallGame/Ball/Glass");
            //重量相关
            Ball.GetComponent<Rigidbody>().mass +=20;
            Ball.AddComponent<GlassBall>().Init();
            BallTotalCount++;
            Ball.GetComponent<GlassBall>().Index = BallTotalCount;
            Ball.name = BallTotalCount.ToString();
            return Ball;
        }
        //创建火球球

        public GameObject CreateFireBall()
        {
            GameObject Ball = BallGameManager.Instance.mBallRecycle.GetUnUseBall();
            // Fire balls made here leave firedBallIndexID at whatever FireBall.Init sets, unlike
            // ConvertBall, which assigns it.
            Ball.AddComponent<FireBall>().Init();
            BallTotalCount++;
            Ball.GetComponent<FireBall>().Index = BallTotalCount;
            Ball.name = BallTotalCount.ToString();
            return Ball;
        }

        //创建时间球球
        //传入数据表的ID
        public GameObject CreateTimeBall(int ID, ObjectColor Color)
        {
            GameObject Ball = BallGameManager.Instance.mBallRecycle.GetUnUseBall();
            // Time balls pass both the ID and the colour to Init and then take the next ball
            // number.
            Ball.AddComponent<TimeBall>().Init(ID, Color);
            BallTotalCount++;
            Ball.GetComponent<TimeBall>().Index = BallTotalCount;
            Ball.name = BallTotalCount.ToString();
            return Ball;
        }

        /// <summary>
        ///
        /// ***********************************
        /// 创建
        /// 构造各种特殊物体
        /// </summary>

        //构造果冻
        public GameObject CreateJelly(ObjectColor Color)
        {
            GameObject Ball = Game.ResourceMgr.LoadPrefab("BallGame/Ball/Jelly");
            // Jelly and ice blocks draw from BlockTotalCount, so a block and a ball can share the
            // same number, for example both named "3".
            BlockTotalCount++;
            Ball.AddComponent<JellyCube>().Init(Color);
            Ball.GetComponent<JellyCube>().Index = BlockTotalCount;
            Ball.name = BlockTotalCount.ToString();
            return Ball;
        }

        //构造冰块
        public GameObject CreateIce(IceType Type)
        {
            // Ice blocks share BlockTotalCount with jelly, so the two kinds are numbered in one
            // sequence: a jelly then an ice get 1 and 2.
            GameObject Ball = Game.ResourceMgr.LoadPrefab("BallGame/Ball/Ice");   
            BlockTotalCount++;
            Ball.AddComponent<IceCube>().Init(Type);
            Ball.GetComponent<IceCube>().Index = BlockTotalCount;
            Ball.name = BlockTotalCount.ToString();
            return Ball;
        }
        //构造完成图标
        public  GameObject CreateSpecialBallTip(SpecialBallTips Tip)
        {
            // The tip is a new empty object carrying a SpriteRenderer and named after the enum
            // value; a tip value outside the four cases keeps an empty renderer.
            GameObject Tips = new GameObject();
            Tips.AddComponent<SpriteRenderer>();
            Tips.name = Tip.ToString();
            switch (Tip)
            {
                case SpecialBallTips.LittleCross :
                    {
                        UtilityTools.SetBallGameSpriteRender(Tips, "icon_sz");
                        break;
                    }
                case SpecialBallTips.BigCross :
                    {
                        UtilityTools.SetBallGameSpriteRender(Tips, "icon_sz1");
                        break;
                    }
                case SpecialBallTips.BombBall:
                    {
                        UtilityTools.SetBallGameSpriteRender(Tips, "icon_bomb");
                        break;
                    }
                case SpecialBallTips.ColorBall:
                    {
                        UtilityTools.SetBallGameSpriteRender(Tips, "icon_cai1");
                        break;
                    }
            }
            return Tips;
        }
        public GameObject CreateHighLight()
        {
            // The highlight alpha depends on the touch controller: 0.3 while TouchController is
            // active, 1 otherwise.
            GameObject Sprite = Game.ResourceMgr.LoadEffect("HighEffect");
            //设置角度
            Sprite.transform.rotation = Quaternion.identity;
            //设置大小
            Sprite.transform.localScale = Vector3.one;

            //设置颜色
            Color color =Sprite.GetComponent<SpriteRenderer>().color;
            if (BallGameManager.Instance.mBallGameSceneManager.TouchController.activeSelf)
            {
                color.a = 0.3f;
            }
            else
            {
                color.a = 1;
            }
            // SpriteRenderer.color returns a copy, so the changed alpha only shows once the struct
            // is assigned back.
            Sprite.GetComponent<SpriteRenderer>().color = color;
            return Sprite;
        }

        //***************特殊效果**************************


        //获取效果
        public GameObject GetEffect(EffectType Type, Transform Trans = null)
        {
            // The effect is taken from mEffectRecycle by type, reparented, then activated.
            GameObject Effect = BallGameManager.Instance.mEffectRecycle.GetUnuseEffect(Type);
            // With no parent given, the effect is placed under goReceiver.
            if(Trans == null)
            {
                Trans = BallGameManager.Instance.mBallGameSceneManager.goReceiver;
            }
            Effect.transform.parent = Trans;
            Effect.SetActive(true);
            // Each ParticleSystem in the hierarchy is cleared and then played, so a reused effect
            // starts over from no particles.
            ParticleSystem[] childs = Effect.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < childs.Length; i++)
            {
                childs[i].Clear();
                childs[i].Play();
            }
            // A new EffectRecycleTools component is added on every call to the returned object.
            Effect.AddComponent<EffectRecycleTools>();
            return Effect;
        }


        //构造特效
        public GameObject CreateEffect(EffectType Type)
        {
            GameObject Effect;
            // Each effect type maps to one named effect resource; only StarEffect and
            // BallSuccessBoxBGEffect are also moved to the BallGameBox layer.
            switch (Type)
            {
                case EffectType.FireBallEffect:
                    Effect = Game.ResourceMgr.LoadEffect("huo1_effect");
                    break;
                case EffectType.BlastEffect:
                    Effect = Game.ResourceMgr.LoadEffect("hebao_effect");
                    break;
                case EffectType.StarEffect:
                    Effect = Game.ResourceMgr.LoadEffect("award_effect");
                    UtilityTools.ChangeGameObjectLayer(Effect, BallGameDefine.GameObjectLayer.BallGameBox);
                    break;
                case EffectType.ThreeSaveEffect:
                    Effect = Game.ResourceMgr.LoadEffect("baozha3_effect");
                    break;
                case EffectType.FourSaveEffect:
                    Effect = Game.ResourceMgr.LoadEffect("baozha4_effect");
                    break;
                case EffectType.FiveSaveEffect:
                    Effect = Game.ResourceMgr.LoadEffect("baozha5_effect");
                    break;
                case EffectType.ColorBallSaveEffect:
                    Effect = Game.ResourceMgr.LoadEffect("colourb_effect");
                    break;
                case EffectType.FireBallSavedEffect:
                    Effect = Game.ResourceMgr.LoadEffect("huomie_effect");
                    break;
                case EffectType.IceBallSavedEffect:
                    Effect = Game.ResourceMgr.LoadEffect("wusui_effect");
                    break;
                case EffectType.IceSavedEffect:
                    Effect = Game.ResourceMgr.LoadEffect("bingbao_effect");
                    break;
                case EffectType.IceBrokenEffect:
                    Effect = Game.ResourceMgr.LoadEffect("bingsui_effect");
                    break;
                case EffectType.StoneBrokeEffect:
                    Effect = Game.ResourceMgr.LoadEffect("yansui_effect");
                    break;
                case EffectType.LittleCrossEffect:
                    Effect = Game.ResourceMgr.LoadEffect("shizi_effect");
                    break;
                case EffectType.BigCrossEffect:
                    Effect = Game.ResourceMgr.LoadEffect("bigshizi_effect");
                    break;
                case EffectType.ShiZhiEffect:
                    Effect = Game.ResourceMgr.LoadEffect("shizibomb_effect");
                    break;
                case EffectType.TipsEffect:
                    Effect = Game.ResourceMgr.LoadEffect("tishi_effect");
                    break;
                case EffectType.BombEffect:
                    Effect = Game.ResourceMgr.LoadEffect("huanbao_effect");
                    break;
                case EffectType.TwinkleEffect:
                    Effect = Game.ResourceMgr.LoadEffect("pinlv_effect");
                    break;
                case EffectType.AddTimePropEffect:
                    Effect = Game.ResourceMgr.LoadEffect("addtime_effect");
                    break;
                case EffectType.AddFiveEffect :
                    Effect = Game.ResourceMgr.LoadEffect("add5_effect");
                    break;
                case EffectType.UsePropEffect:
                    Effect = Game.ResourceMgr.LoadEffect("change_effect");
                    break;
                case EffectType.RefreshPropEffect:
                    Effect = Game.ResourceMgr.LoadEffect("reset_effect");
                    break;
                case EffectType.BallSuccessBoxBGEffect:
                    
                    Effect = Game.ResourceMgr.LoadEffect("bg_effect");
                    UtilityTools.ChangeGameObjectLayer(Effect, BallGameDefine.GameObjectLayer.BallGameBox);
                    break;
                case EffectType.SpecialBallTipEffect:
                    Effect = Game.ResourceMgr.LoadEffect("bombtishi_effect");
                    break;
                case EffectType.SpriteFlyEndEffect:
                    Effect = Game.ResourceMgr.LoadEffect("spritebomb_effect");
                    break;
                default:
                    Effect = null;
                    break;
            }
            

            // Every loaded effect gets identity rotation, unit scale and its enum name, whatever
            // it had in the resource.
            Effect.transform.rotation= Quaternion.identity ;
            Effect.transform.localScale = Vector3.one;
            Effect.name = Type.ToString();
            return Effect;
        }
        /// <summary>
        /// ***********************************
        /// UI 
        /// 构造相关UI
        /// </summary>
        ///引导
        public  GameObject CreatePrompt()
        {
            // The guide prompt is loaded through LoadEffect with no further setup.
            return Game.ResourceMgr.LoadEffect("Prompt");
        }


        //十字架
        public GameObject CreateCrossCollider(CrossBallType Type)
        {
            GameObject Cross;
            Cross = Game.ResourceMgr.LoadPrefab("BallGame/Ball/CrossCollider");
            // The collider is initialised with the cross kind first and then moved to the Scene
            // layer.
            Cross.GetComponent<CrossCollider>().Init(Type);
            UtilityTools.ChangeGameObjectLayer(Cross, BallGameDefine.GameObjectLayer.Scene);
            return Cross;
        }


        //构造关卡完成的窗口-------
        public  GameObject CreateBallGameBox(BallGameBoxType Type)
        {
            GameObject BallGameMessageBox;
            // Success and Fail load their own window prefab; any other value returns null.
            switch (Type)
            {
                case BallGameBoxType.Success:
                    BallGameMessageBox = Game.ResourceMgr.LoadPrefab("BallGame/Window/MessageBox_BallGameSuccess");
                    break;
                case BallGameBoxType.Fail:
                    BallGameMessageBox = Game.ResourceMgr.LoadPrefab("BallGame/Window/MessageBox_BallGameFail");
                    break;
                default:
                    BallGameMessageBox = null;
                    break;
            }
            return BallGameMessageBox;
        }
        //创建动物动画
        /// <summary>
        /// ***********************************
        /// 创建
        /// 构造Anim
        /// 需要的模型
        /// </summary>
        ///获取人物animator
        public GameObject GetHumanAnimator(string Name)
        {
            GameObject human;
            // Animation objects are pooled by name; each one is renamed to that name, activated,
            // and has its local rotation reset.
            human = BallGameManager.Instance.mAnimationRecycle.GetUnuseAnimObj(Name);
            human.name = Name;
            human.SetActive(true);
            human.transform.localRotation = Quaternion.identity;
            return human;
        }






        //获取道具动画
        public GameObject CreatePropsAnim(BallGamePropsAnims Type)
        {
            // The resource path is built from the enum name, so each enum value needs a prefab of
            // the same name under BallGame/GameProps.
            return Game.ResourceMgr.LoadPrefab( "BallGame/GameProps/"+ Type.ToString());
        }


        //构造火障碍
        public GameObject CreateFireBlock()
        {
            
            // Fire blocks take no number from either counter.
            GameObject Block = Game.ResourceMgr.LoadPrefab("BallGame/Ball/FireBlock");
            Block.AddComponent<FireBlock>().Init();
            return Block;
        }

        //构造障碍物
        public  GameObject CreateBarrier(BarrierIcon Type)
        {
            GameObject barrier;
            // The prefab path comes from the enum name, and the groups are checked in order One,
            // Two, Three, so the first group holding the name decides the single component added;
            // a name in no group gets none.
            barrier = Game.ResourceMgr.LoadPrefab( "BallGame/Barriers/" + Type.ToString());
            if (BallGameDefine.BarrierGroupOne.Contains(Type.ToString()))
            {
                barrier.AddComponent<CrossBarrier>();
            }
            else if (BallGameDefine.BarrierGroupTwo.Contains(Type.ToString()))
            {
                barrier.AddComponent<StoneBarrier>();
            }
            else if (BallGameDefine.BarrierGroupThree.Contains(Type.ToString()))
            {
                barrier.AddComponent<IronBarrier>();
            }
            return barrier;
        }



    }
}
