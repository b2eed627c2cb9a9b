/*
 * An obstacle that counts live devastators in a static counter. When a unit finishes work on one,
 * it turns off the field, sets the idle trigger, disables the collider and reports the remaining
 * count.
 */
using System;
using UnityEngine;

namespace TimeManagerEngine
{
    public class Devastator : Obstacle
    {
        public static Action<int> onDevastatorDestroy;
        /// <summary>
        /// Shared by all instances: raised in Init, lowered in WorkFinished, set to 0 in DeInit.
        /// </summary>
        public static int count = 0;
        [HideInInspector]
        public bool isActivated = true;

        [SerializeField] 
        private GameObject devastatorField;
        
        
        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            count++;
        }
        
        public override bool DeInit(bool destroy = false, float destroyDelay = 0)
        {
            count = 0;
            return base.DeInit(destroy, destroyDelay); 
        }

        public override void WorkFinished(Unit worker, ActionType action)
        {
            base.WorkFinished(worker, action);
            devastatorField.SetActive(false);
            GetComponentInChildren<Animator>().SetTrigger("Idle");
            GetComponent<MeshCollider>().enabled = false;
            count--;
            // Listeners get the remaining count; with three initialised and one finished they
            // receive 2. The call is skipped when no listener is attached.
            onDevastatorDestroy?.Invoke(count);
        }
    }

}
