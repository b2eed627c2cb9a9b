using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// The enemy time machine that stands for the gate on level 50; the catapult's hits wear it down.
    /// </summary>
    public class EnemyTimeMachine : MonoBehaviour
    {
        public Animator animator;

        // lvl: the hits it still takes (0: destroyed), as Catapult.Downgrade gets it
        public void TakeDamage(int lvl)
        {
            animator.SetInteger("Level", Mathf.Max(0, lvl));
        }
    }
}
