/*
 * Pools animation GameObjects by name. GetUnuseAnimObj takes the first pooled object for a name
 * and falls back to CreateAnimObj when none is pooled or the one taken has been destroyed.
 * CreateAnimObj clones a matching child of the effect-samples node if there is one, and otherwise
 * loads a prefab by path. RecycleAnim deactivates an object, parks it under the recycle node and
 * files it under its current name.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BallGame
{
    public class AnimationRecycle
    {
        private Dictionary<string, List<GameObject>> _unUseAnimationDict
        {
            get
            {
                lock(this)
                {
                    return _unuseAnimationList;
                }
            }
            set
            {
                lock(this)
                {
                    _unuseAnimationList = value;
                }
            }
        }
        public Dictionary<string, List<GameObject>> _unuseAnimationList = new Dictionary<string, List<GameObject>>();

        public GameObject GetUnuseAnimObj(string animationName)
        {
            // because recycle object may be destroyed by no animation layer, 
            // we should check the object is destroyed or not
            GameObject animObj = null;
            if (_unUseAnimationDict.ContainsKey(animationName) == true)
            {
                if (_unUseAnimationDict[animationName].Count > 0)
                {
                    animObj = _unUseAnimationDict[animationName][0];
                    _unUseAnimationDict[animationName].RemoveAt(0);

                    // Dropping an emptied list means a key exists only while objects are pooled
                    // under it; RecycleAnim creates the list again when needed.
                    if (_unUseAnimationDict[animationName].Count == 0)
                    {
                        _unUseAnimationDict.Remove(animationName);
                    }

                    // A destroyed object has already been taken off the list, so it is dropped
                    // here and a fresh object is made below.
                    if (animObj != null)
                    {
                        return animObj;
                    }
                }
            }

            return CreateAnimObj(animationName);
        }

        public GameObject CreateAnimObj(string animationName)
        {
            // use in simulator
            var simulatorMatchNode = Game.Config._EffectSamples;
            // A sample child found under the effect-samples node takes priority over the prefab
            // loaded by path.
            var animPrefab = simulatorMatchNode.FindChild(animationName);
            if (animPrefab != null)
            {
                var animObj = Object.Instantiate(animPrefab.gameObject) as GameObject;
                animObj.SetActive(true);
                return animObj;
            }
            return Game.ResourceMgr.LoadPrefab("BallGame/Animator/" + animationName);
        }

        public void RecycleAnim(GameObject animObj)
        {
            List<GameObject> animObjList;
            // Objects are filed under their current name, so reuse depends on that name matching
            // what callers later pass to GetUnuseAnimObj.
            if (_unUseAnimationDict.ContainsKey(animObj.name) == false)
            {
                animObjList = new List<GameObject>();
                _unUseAnimationDict.Add(animObj.name, animObjList);
            }

            animObj.SetActive(false);
            animObj.transform.parent = Game.Config.animation_recycle;
            animObj.transform.localPosition = Vector3.zero;

            _unUseAnimationDict[animObj.name].Add(animObj);
        }
    }
}
