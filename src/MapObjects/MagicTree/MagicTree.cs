/*
 * A building whose Restore sets isRestore and plays its assigned Animation; Init only runs the
 * base setup.
 */
using DDay;
using UnityEngine;

namespace TimeManagerEngine
{
    public class MagicTree : BaseBuilding
    {
        [HideInInspector]
        public bool isRestore;
        public Animation m_Animator; 
        // Use this for initialization
        public override void Init(ObjectType objType)
        {
            base.Init(objType);
        }

        public void Restore()
        {
            isRestore = true;
            m_Animator.Play();
        }
    }
}
