/*
 * Saves any GlassBall touching this object's collider with cause GlassDropDown, ignoring objects
 * without that component.
 */
using UnityEngine;

namespace BallGame
{
    public class BottomTrigger : MonoBehaviour
    {
        private void ChkGlassBall(GameObject gameObject )
        {
            GlassBall ball = gameObject.GetComponent<GlassBall>();
            if (ball == null) return;
            ball.IsSaved(SaveCauseFactor.GlassDropDown);
        }

        /// <summary>
        /// Forwards each frame of contact, so IsSaved is called repeatedly while the ball stays in
        /// contact.
        /// </summary>
        public void OnCollisionStay(UnityEngine.Collision _collision)
        {            
            OnCollisionEnter(_collision);
        }

        public void OnCollisionEnter(UnityEngine.Collision _collision)
        {
            ChkGlassBall(_collision.gameObject);
        }
    }
}
