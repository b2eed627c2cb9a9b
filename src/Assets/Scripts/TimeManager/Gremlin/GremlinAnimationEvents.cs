/*
 * Forwards the gremlin pick-up animation event to Gremlin.PickUpResource.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class GremlinAnimationEvents : MonoBehaviour
    {
        public Gremlin m_TargetUnit;

        public void PickUpResource()
        {
            m_TargetUnit.PickUpResource();
        }
    }
}
