/*
 * Gives lazy, cached access to a ball object's child nodes and puts the object back into its
 * preset state. Reset shows the mask, hides the highlight and label, empties both the character
 * slot and the effect root, and re-enables child colliders. Character children are handed to the
 * manager's animation recycler, while effect children are destroyed outright.
 */
using UnityEngine;

namespace BallGame
{
    public class BallObjectStruct : MonoBehaviour
    {
        Transform _TriggerTranslate;
        Transform _EffectRoot;
        GameObject _NPCHighLight;
        GameObject _Mask;
        GameObject _Label;

        /// <summary>
        /// Each getter looks up its child path only while the cached field compares equal to null.
        /// Unity's null check is also true for destroyed objects, so a destroyed child is looked up
        /// again.
        /// </summary>
        public Transform TriggerTranslate { get { if (_TriggerTranslate == null) { _TriggerTranslate = transform.FindChild("trigger/human"); } return _TriggerTranslate; } }
        public Transform EffectRoot { get { if (_EffectRoot == null) { _EffectRoot = transform.FindChild("EffectRoot"); } return _EffectRoot; } }
        public GameObject NPCHighLight { get { if (_NPCHighLight == null) { _NPCHighLight = transform.FindChild("HighLight").gameObject; } return _NPCHighLight; } }
        public GameObject Mask { get { if (_Mask == null) { _Mask = transform.FindChild("Mask").gameObject; } return _Mask; } }
        public GameObject Label { get { if (_Label == null) { _Label = transform.FindChild("Label").gameObject; } return _Label; } }
        //用于预设状态
        public void Reset()
        {
            Mask.SetActive(true);
            NPCHighLight.SetActive(false);
            Label.SetActive(false);

            // Each pass takes child 0, so this loop only ends if RecycleAnim moves that child out
            // from under TriggerTranslate.
            while (TriggerTranslate.childCount > 0)
                BallGameManager.Instance.mAnimationRecycle.RecycleAnim(TriggerTranslate.GetChild(0).gameObject); //----->回收角色
            // DestroyImmediate is needed here, because Destroy defers removal to the end of the
            // frame, so childCount would never drop and the loop would not end.
            while (EffectRoot.childCount > 0)
                DestroyImmediate(EffectRoot.GetChild(0).gameObject);//----->销毁特效

            // Without the includeInactive flag, only colliders on active objects are returned and
            // re-enabled.
            var colliders = GetComponentsInChildren<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = true;
            }
        }
    }
}
