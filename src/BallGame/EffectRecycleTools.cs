/*
 * Sends a spawned effect back to the manager's effect pool after it has played. Its wait is the
 * computed duration, or the first child ParticleSystem's duration if that is zero or less.
 */
using UnityEngine;
using System.Collections;

namespace BallGame
{
    public class EffectRecycleTools : MonoBehaviour
    {
        IEnumerator Start()
        {
            float delayTime = UtilityTools.GetEffectDuaration(gameObject);
            delayTime = delayTime <= 0 ? GetComponentInChildren<ParticleSystem>().duration : delayTime;
            yield return new WaitForSeconds(delayTime);
            BallGameManager.Instance.mEffectRecycle.RecycleEffect(gameObject);
        }
    }
}
