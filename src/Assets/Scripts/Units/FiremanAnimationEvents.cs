/*
 * Relays the fireman's animation events (water hit end, mid-honk, honk end) to the Fireman they
 * belong to.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class FiremanAnimationEvents : MonoBehaviour
    {
        public Fireman target;

        public void WaterHitFinished()
        {
            target.WaterHitFinished();
        }

        public void HonkOnEnemyDone()
        {
            target.HonkOnEnemyDone();
        }

        public void HonkFinished()
        {
            target.HonkFinished();
        }
    }
}
