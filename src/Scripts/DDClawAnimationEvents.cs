/*
 * Relays StopAttack to the assigned DDClaw, so an animation event on this object can end the
 * claw's attack.
 */
using UnityEngine;

namespace DDay
{
    public class DDClawAnimationEvents : MonoBehaviour
    {
        public DDClaw m_TargetUnit;

        public void StopAttack()
        {
            m_TargetUnit.StopAttack();    
        }
    }
}
