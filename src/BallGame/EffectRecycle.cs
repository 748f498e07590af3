/*
 * Keeps unused effect GameObjects in lists keyed by name so they can be reused instead of rebuilt.
 * GetUnuseEffect looks up by the EffectType's name, but RecycleEffect stores by the object's own
 * name. So a recycled effect is handed out again only when its GameObject name matches that enum
 * name. When nothing usable is pooled, CreateEffectByName builds a fresh effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    //特效回收池，按特效名缓存不用的特效
    public class EffectRecycle
    {
        private Dictionary<string, List<GameObject>> _effectDict = new Dictionary<string, List<GameObject>>();

        private Dictionary<string, List<GameObject>> EffectDict
        {
            get
            {
                lock (this)
                {
                    return _effectDict;
                }
            }
            set
            {
                lock (this)
                {
                    _effectDict = value;
                }
            }
        }

        //取一个未使用的特效，池里没有时新建
        public GameObject GetUnuseEffect(EffectType type)
        {
            string effectName = type.ToString();
            if (!EffectDict.ContainsKey(effectName))
            {
                return CreateEffectByName(effectName);
            }
            if (EffectDict[effectName].Count <= 0)
            {
                return CreateEffectByName(effectName);
            }
            // Takes the oldest entry. With [a, b] under "UsePropEffect", this returns a and leaves
            // [b]; the next call returns b and drops the key.
            GameObject effect = EffectDict[effectName][0];
            EffectDict[effectName].RemoveAt(0);
            if (EffectDict[effectName].Count <= 0)
            {
                EffectDict.Remove(effectName);
            }
            // A pooled object destroyed elsewhere compares equal to null under Unity's overloaded
            // equality, so a new effect is created in its place.
            if (effect == null)
            {
                return CreateEffectByName(effectName);
            }
            return effect;
        }

        //回收特效
        public void RecycleEffect(GameObject effect)
        {
            if (!EffectDict.ContainsKey(effect.name))
            {
                List<GameObject> effectList = new List<GameObject>();
                EffectDict.Add(effect.name, effectList);
            }
            // Before it is pooled, the effect is hidden, parked at the origin of the scene's
            // receiver and stripped of its EffectRecycleTools component.
            effect.SetActive(false);
            effect.transform.parent = BallGameManager.Instance.mBallGameSceneManager.goReceiver;
            effect.transform.localPosition = Vector3.zero;
            Object.DestroyImmediate(effect.GetComponent<EffectRecycleTools>());
            EffectDict[effect.name].Add(effect);
        }

        //按名字找到特效类型并创建
        private GameObject CreateEffectByName(string effectName)
        {
            // Casts each index from 0 to 25 to EffectType and compares its name. If none match, an
            // empty new GameObject comes back instead of a factory effect.
            for (int i = 0; i < 26; i++)
            {
                if (((EffectType)i).ToString() == effectName)
                {
                    return BallGameManager.Instance.mFactory.CreateEffect((EffectType)i);
                }
            }
            return new GameObject();
        }
    }
}
