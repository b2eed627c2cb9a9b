/*
 * Trigger on a gremlin child object that starts a resource grab when it touches a food, wood,
 * stone or gem obstacle. The obstacle must not be queued for a task, and the trigger switches
 * itself off for priests.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class GremlinCollider : MonoBehaviour
    {
        ObjectType[] m_AllowedTypes = new
            ObjectType[] { ObjectType.Res_Food,
            ObjectType.Res_Wood,
            ObjectType.Res_Stone,
            ObjectType.Res_Gem

       };

        public Gremlin m_TargetUnit;

        private void OnEnable()
        {
            // Priests never collect resources, so their trigger object deactivates as soon as it
            // is enabled.
            if (m_TargetUnit.isPriest) { gameObject.SetActive(false); }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            // Carrying gremlins ignore new touches; TakeResource applies its own IsCanTakeResource
            // check as well.
            if (m_TargetUnit.IsHaveResource)
            {
                return;
            }
            // The obstacle is looked up from the touched collider's object upward, so colliders on
            // its children count too.
            Obstacle _obst = other.gameObject.GetComponentInParent<Obstacle>();
            if (_obst == null)
            {
                return;
            }

            for (int i = 0; i < m_AllowedTypes.Length; i++)
            {
                // Obstacles queued in a task are skipped. The first matching type starts the grab
                // and the loop stops.
                if ((_obst.ObjectType == m_AllowedTypes[i]) && (!_obst.IsInTaskQueue))
                {
                    m_TargetUnit.TakeResource(_obst);
                    break;
                }
            }
        }
    }
}
