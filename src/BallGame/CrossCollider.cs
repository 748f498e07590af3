/*
 * Drives a cross-shaped sweep around a parent ball, using two preset sets of box colliders. Init
 * destroys the set the chosen cross type does not use and keeps the other as the active set.
 * CalculateBalls then enables the active set, so OnTriggerStay passes each overlapping collider to
 * DelObj. DelObj records breakable barriers, or balls with a clear line from the owner, in the
 * game data. Init must run first, because _activeColliders stays null until then.
 */
using System.Collections.Generic;
using Framework.Event;
using UnityEngine;

namespace BallGame
{
    public class CrossCollider : MonoBehaviour
    {
        public BoxCollider[] hideColliders;

        public BoxCollider[] showColliders;

        private CrossBallType _type;

        private BoxCollider[] _activeColliders;

        private List<GameObject> _dealObj = new List<GameObject>();

        public void Init(CrossBallType type)
        {
            BoxCollider[] unusedColliders;
            int i;

            _type = type;
            // LittleCross keeps hideColliders and destroys showColliders; any other type keeps
            // showColliders instead.
            unusedColliders = _type == CrossBallType.LittleCross ? showColliders : hideColliders;
            i = unusedColliders.Length - 1;

            while (i >= 0)
            {
                DestroyImmediate(unusedColliders[i]);
                i--;
            }

            _activeColliders = _type == CrossBallType.LittleCross ? hideColliders : showColliders;
        }

        public void CalculateBalls()
        {
            foreach (var col in _activeColliders)
            {
                col.enabled = true;
            }
        }

        public void DelObj(Collider other)
        {
            GameObject objOther;
            Vector3 pos;
            Vector3 otherPos;
            Ray ray;
            BarrierBase barrier;
            BarrierBase hitBarrier;

            objOther = other.gameObject;

            if (objOther == null) return;

            // OnTriggerStay fires on every physics step while the overlap lasts, so objects
            // already in _dealObj are skipped.
            if (_dealObj.Contains(objOther)) return;

            barrier = other.GetComponent<BarrierBase>();

            if (barrier != null)
            {
                if (barrier.CanBreak())
                {
                    BallGameManager.Instance.mBallGameData.AddBarriersByCross(barrier);
                }
                return;
            }

            _dealObj.Add(objOther);

            // A collider on a child object is resolved to its parent when only the parent carries
            // BallObjectBase.
            if (objOther.GetComponent<BallObjectBase>() == null && objOther.transform.parent != null)
            {
                objOther = objOther.transform.parent.gameObject;
            }

            if (objOther.GetComponent<BallObjectBase>() == null) return;

            // The ball that owns this cross is never saved by it.
            if (objOther == transform.parent.gameObject) return;

            pos = transform.parent.position;
            otherPos = objOther.transform.position;

            ray = new Ray(pos, (otherPos - pos));

            // Casts from the owner towards the target over their exact distance.
            var hits = Physics.RaycastAll(ray, Mathf.Abs(Vector3.Distance(pos, otherPos)), 512);

            // Hits are checked from the end of the array. A cross barrier is passed over, a stone
            // barrier is recorded in place of the ball, and an iron barrier stops the ball being
            // saved.
            for (int i = hits.Length - 1; i >= 0; i--)
            {
                hitBarrier = hits[i].transform.GetComponent<BarrierBase>();

                if (hitBarrier.GetBarrierType() == BarrierType.CrossBarrier)
                {
                    continue;
                }
                if (hitBarrier.GetBarrierType() == BarrierType.StoneBarrier)
                {
                    BallGameManager.Instance.mBallGameData.AddBarriersByCross(hitBarrier);
                    return;
                }
                if (hitBarrier.GetBarrierType() == BarrierType.IronBarrier)
                {
                    return;
                }
            }

            BallGameManager.Instance.mBallGameData.AddSavedBallByCross(objOther);
        }

        public void OnTriggerStay(Collider other)
        {
            DelObj(other);
        }
    }
}
