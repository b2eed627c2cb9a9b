/*
 * Trigger that makes the assigned claw attack whichever Worker owns a 2D collider entering it;
 * Attack turns this collider's object off, so one worker is attacked at a time.
 */
using TimeManagerEngine;
using UnityEngine;

namespace DDay
{
    public class DDClawCollider : MonoBehaviour
    {
        public DDClaw m_TargetUnit;

        void OnTriggerEnter2D(Collider2D other)
        {
			Worker worker = other.gameObject.GetComponentInParent<Worker>();
	        if(worker == null)
	        {
		        return;
	        }
            m_TargetUnit.Attack(worker);
        }
    }
}
