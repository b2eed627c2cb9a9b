/*
 * An obstacle that holds a pet; finishing work on it frees the pet and removes the object, while
 * Init and DeInit only defer to the base.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class PetRescueObject : Obstacle
    {
        [HideInInspector]
        public Worker pet;
        [HideInInspector]
        public bool isActivated = true;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
        }

        public override bool DeInit(bool destroy = false, float destroyDelay = 0)
        {
            return base.DeInit(destroy, destroyDelay);
        }

        public void OnWorkEnd()
        {
            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_catapult02);
        }
        /// <summary>
        /// The pet field must be set before work ends. The pet is told to return home after this
        /// job and moves again, then this object is destroyed.
        /// </summary>
        public override void WorkFinished(Unit worker, ActionType action)
        {
            base.WorkFinished(worker, action);
            pet.needToReturnHomeAfterWork = true;
             pet.MoveAgain();
             Destroy(gameObject);

        }
    }
}
