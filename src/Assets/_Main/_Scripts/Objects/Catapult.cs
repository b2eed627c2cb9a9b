/*
 * A catapult obstacle that finds an enemy base or gate near its path point, faces it and damages
 * it. Init locates the target through FindTarget and picks the animator controller and mirroring
 * from the target's side. Restore readies it and marks the target with an arrow, Activate plays
 * the work animation, and OnWorkEnd passes the target's additionalInfo_1 to Downgrade, which
 * damages an EnemyTimeMachine on the target and refreshes its sprite. FindCatapult maps a target
 * back to the catapult aiming at it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{

    public class Catapult : Obstacle
    {
        /// <summary>
        /// Set only by FindTargetBuilding; it stays null if no matching object is joined to the
        /// path point, and Init then leaves the catapult model inactive.
        /// </summary>
        public BaseObject target { get; private set; }
        [HideInInspector]
        public bool isActivated;
        private string[] gateSprites = new[] { "obst_gate_3", "obst_gate_2", "obst_gate_1", "obst_gate_0" };
        private string[] enemyBaseSprites = new[] { "obst_enemybase03", "obst_enemybase02", "obst_enemybase01", "obst_enemybase_destr" };
        public GameObject Arrow;
        private const string kAnim_Destroyed = "Destroyed";
        private const string kAnim_Idle = "Idle";
        private const string kAnim_Work = "Work";
        public GameObject catapult;
        public Animator animator;
        public RuntimeAnimatorController catapultLeft;
        public RuntimeAnimatorController catapultRight;
        public bool useRightAnim = false;
        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            spriteObject.ForceCreateCollider();
            if (target == null)
            {
                FindTargetBuilding();
            }
            if (target != null)
            {
                // isLeft means the catapult stands to the right of its target, so it fires
                // leftward.
                bool isLeft = (transform.position.x > target.transform.position.x);
                animator.runtimeAnimatorController = (isLeft) ? catapultLeft : catapultRight;
                // Without right-hand animations the left controller is always used, and the model
                // is mirrored on x when the target lies to the right; for example, localScale
                // (1,1,1) becomes (-1,1,1).
                if (!useRightAnim)
                {
                    animator.runtimeAnimatorController = catapultLeft;
                    if (!isLeft) {
                        catapult.transform.localScale = new Vector3(-catapult.transform.localScale.x, catapult.transform.localScale.y, catapult.transform.localScale.z);
                    }
                }
                catapult.SetActive(true);
            }
        }


        public override bool DeInit(bool destroy = false, float destroyDelay = 0)
        {
            // When this is a catapult with additionalInfo_1 set to 1, the flag is cleared and
            // Restore runs before the base teardown.
            if (IsCatapult)
            {
                if (additionalInfo_1 == 1)
                {
                    additionalInfo_1 = 0;
                    Restore();
                }
            }
            return base.DeInit(destroy, destroyDelay);
        }

        /// <summary>
        /// Searches the objects on points joined to this catapult's path point for the first
        /// Obst_Enemybase03 or Obst_Gate.
        /// </summary>
        private void FindTargetBuilding()
        {
            PathPoint point = ObjectPathPoint;
            List<ObjectType> objectTypes = new List<ObjectType>();
            objectTypes.Add(ObjectType.Obst_Enemybase03);
            objectTypes.Add(ObjectType.Obst_Gate);
            BaseObject gate = FindTarget(point, objectTypes);
            if (gate)
            {
                Debug.Log("Найдена цель для катапульты", gate);
                this.target = gate;
            }
        }

        /// <summary>
        /// Turns off this catapult's own collider and places the arrow 150 units above the target,
        /// so target must already be set.
        /// </summary>
        public void Restore()
        {
            animator.Play(kAnim_Idle);
            GetComponent<Collider>().enabled = false;
            Arrow.SetActive(true);
            Arrow.transform.position = target.transform.position + new Vector3(0, 150, 0);
        }

        public void Activate()
        {
            animator.Play(kAnim_Work);
            AudioManager.I.PlaySound(AudioClipId.sound_catapult01);
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                OnWorkEnd();
            }
        }

        /// <summary>
        /// The level passed on is the target's current additionalInfo_1; OnWorkEnd itself does not
        /// change it.
        /// </summary>
        public void OnWorkEnd()
        {
            AudioManager.I.PlaySound(AudioClipId.sound_catapult02);
            Downgrade(target.additionalInfo_1);
        }

        /// <summary>
        /// Each call lowers the target's additionalInfo_1 by one, and when it reaches exactly 0 the
        /// target is deinitialised and the arrow hidden; starting from 3, the third call does this.
        /// </summary>
        public void DowngradeHP()
        {
            target.additionalInfo_1--;
            if (target.additionalInfo_1 == 0)
            {
                target.DeInit();
                Arrow.SetActive(false);
            }
        }

        /// <summary>
        /// The EnemyTimeMachine gets lvl before clamping; a value of 0 or less then disables the
        /// target's collider and is clamped to 0 before the target redraws its sprite.
        /// </summary>
        public void Downgrade(int lvl)
        {
            EnemyTimeMachine enemyTimeMachine = target.GetComponent<EnemyTimeMachine>();
            if (enemyTimeMachine)
            {
                enemyTimeMachine.TakeDamage(lvl);      
            }
            if (lvl <= 0)
            {
                lvl = 0;
                target.GetComponent<Collider>().enabled = false;
                Debug.Log("Постройка разрушена", gameObject);

            }
            if (target.IsEnemybase)
            {
                string sprite = enemyBaseSprites[lvl];
            }
            if (target.IsGate)
            {
                string sprite = gateSprites[lvl];
            }
            target.UpdateSprite();
        }

        /// <summary>
        /// Walks each joint of the start point, each point in that joint other than the start point
        /// itself, then each object on that point, and returns the first whose ObjectType is in
        /// objectTypes, or null. The innermost break only ends that loop; the target checks in the
        /// outer loops stop the rest of the scan, so joint order decides which object wins.
        /// </summary>
        public static BaseObject FindTarget(PathPoint ObjectPathPoint, List<ObjectType> objectTypes, bool debug = false)
        {
            ObjectType testType = ObjectType.Obj_None;
            BaseObject target = null;

            if (debug) Debug.LogFormat("Count Joints ={0}", ObjectPathPoint.Joints.Count);
            for (int i = 0; i < ObjectPathPoint.Joints.Count; i++)
            {
                if (target) break;
                for (int j = 0; j < ObjectPathPoint.Joints[i].Points.Length; j++)
                {
                    if (ObjectPathPoint.Joints[i].Points[j] == ObjectPathPoint) continue;
                    if (target) break;
                    for (int k = 0; k < ObjectPathPoint.Joints[i].Points[j].PointObjects.Count; k++)
                    {
                        if (debug) Debug.LogFormat("i={0} j={1} k={2} type={3}", i, j, k, ObjectPathPoint.Joints[i].Points[j].PointObjects[k].ObjectType);
                        testType = ObjectPathPoint.Joints[i].Points[j].PointObjects[k].ObjectType;
                        if (objectTypes.Contains(testType))
                        {
                            target = ObjectPathPoint.Joints[i].Points[j].PointObjects[k];
                            break;
                        }
                    }
                }
            }
            return target;
        }

        /// <summary>
        /// A linear scan over every loaded Catapult found by FindObjectsOfType, returning the first
        /// whose target is obj, else null.
        /// </summary>
        public static Catapult FindCatapult(BaseObject obj)
        {
            Catapult[] catapults = FindObjectsOfType<Catapult>();
            for (int i = 0; i < catapults.Length; i++)
            {
                if (catapults[i].target == obj)
                {
                    return catapults[i];
                }
            }
            return null;
        }


    }
}
