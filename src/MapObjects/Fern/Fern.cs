/*
 * Sets up a map obstacle that can hold a caged enemy or fireman, tags it with per-kind info
 * values, and lets it open and close again. Init runs the base setup, forces a collider from the
 * sprite, and then branches. An enemy unit gets its prefab as a hidden child plus an invisible
 * obstacle copy named Fatso; a human warrior that is not a catapult gets a caged fireman. It then
 * fills additionalInfo_1 or additionalInfo_2 and refreshes the sprite unless the object is a
 * bridge or repeater. FernOpened sets the animator flag, disables the mesh collider, drops the
 * object from its path point and hides the path blocker. FernIdle undoes the flag, collider and
 * path point steps after 30 seconds of game time.
 */
using System.Collections;
using UnityEngine;

namespace TimeManagerEngine
{

    public class Obstacle : BaseMapObject
    {
        /// <summary>
        /// Animator bool parameter that IsOpened reads and that FernOpened and FernIdle write, so
        /// all three must agree on this name.
        /// </summary>
        private const string kIsOpenedBoolName = "IsOpened";

        public Renderer renderer_pathBlocker;

        [HideInInspector]
        public ObjectType creator;
        [SerializeField] private Animator fernAnimator;
        /// <summary>
        /// With no animator assigned this reports false, so such an obstacle always reads as
        /// closed.
        /// </summary>
        public bool IsOpened
        {
            get
            {
                if (fernAnimator == null)
                    return false;
                return fernAnimator.GetBool(kIsOpenedBoolName);
            }
        }
        
        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            spriteObject.ForceCreateCollider(); 
            // The enemy prefab is picked by the same objType, parented here and put 10 units below
            // the obstacle's origin. It copies the spawn point and path point so it starts from
            // the obstacle's place in the path graph.
            if (IsEnemyUnit)
                {
                    //Вставка врага внутрь запертого препятствия
                    var enemyTransform = Instantiate(ObjectsManager.I.GetPrefab(objType)).transform;
                    enemyTransform.parent = transform;
                    enemyTransform.localPosition = Vector3.down * 10f;
                    
                    var enemy = enemyTransform.GetComponent<EnemyUnit>();
                    if (enemy)
                    {
                        enemy.spawnPoint = spawnPoint;
                        enemy.ObjectPathPoint = ObjectPathPoint;
                    }

                    // A second obstacle prefab is added as a child. Its collider and mesh renderer
                    // are switched off at the end of this branch, so it neither takes clicks nor
                    // draws.
                    var fatso = Instantiate(ObjectsManager.I.prefab_obstacle).transform;
                    fatso.parent = this.transform;
                    fatso.localPosition = Vector3.zero;
                    fatso.name = "Fatso";

                    // Per enemy kind: a snake gets 0 and Fatso shifts 33 units right; a wolf gets
                    // 2, a lion 3 and a bird 1, each with Fatso scaled 1.5 in x and y. Other enemy
                    // kinds keep the existing additionalInfo_1.
                    if (IsEnemySnake)
                    {
                        additionalInfo_1 = 0;
                        fatso.localPosition = Vector3.right*33;
                    }
                    else if (IsEnemyWolf)
                    {
                        additionalInfo_1 = 2;
                        fatso.localScale = new Vector3(1.5f, 1.5f, 1f);
                    }       
                    else if (IsEnemyLion)
                    {
                        additionalInfo_1 = 3;
                        fatso.localScale = new Vector3(1.5f, 1.5f, 1f);
                    }
                    else if (IsEnemyBird)
                    {
                        additionalInfo_1 = 1;
                        fatso.localScale = new Vector3(1.5f, 1.5f, 1f);
                    }

                    fatso.GetComponent<Collider>().enabled = false;
                    fatso.GetComponent<MeshRenderer>().enabled = false;
                }
                else if ((!IsCatapult) && (IsHumanWarrior))
                {
                    //Вставка Человека внутрь клетки
                    var firemanTransform = Instantiate(ObjectsManager.I.prefab_fireman).transform;
                    // The fireman sits at the obstacle's origin, switches to its caged state and
                    // shares the obstacle's path point.
                    firemanTransform.parent = transform;
                    firemanTransform.localPosition = Vector3.zero;
                    var fireman = firemanTransform.GetComponent<Fireman>();
                    if (fireman)
                    {
                        fireman.CageOn();
                        fireman.ObjectPathPoint = ObjectPathPoint;
                    }
                }
            // This chain runs after the enemy branch, so a match here overwrites an
            // additionalInfo_1 set above. Only the first matching kind applies. Bridge02 and
            // Bridge03 set additionalInfo_2 to 1 and 2 instead.
            if (IsGate)
            {
                additionalInfo_1 = 3;
            }
            else if (IsEnemybase)
            {
                additionalInfo_1 = 3;
            }
            else if (IsPool)
            {
                additionalInfo_1 = 1;
            }
            else if (IsPaint)
            {
                additionalInfo_1 = 1;
            }
            else if (GameConsts.IsObst_Bridge02(objType))
            {
                additionalInfo_2 = 1;
            }
            else if (GameConsts.IsObst_Bridge03(objType))
            {
                additionalInfo_2 = 2;
            }
            else if (IsRepeater)
            {
                additionalInfo_1 = 2;
            }

            // This runs after both info fields are assigned, so UpdateSprite is called with the
            // final values.
            if (!GameConsts.IsObst_Bridge(objType) && !GameConsts.IsRepeater(objType))
            {
                UpdateSprite();
            }
        }

        /// <summary>
        /// Order: sound, animator flag, collider off, removal from the path point's object list,
        /// blocker hidden. Unlike IsOpened there is no null check, so fernAnimator, a MeshCollider
        /// and renderer_pathBlocker must all exist.
        /// </summary>
        public void FernOpened()
        {
            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_fern_opened);
            fernAnimator.SetBool(kIsOpenedBoolName, true);
            GetComponent<MeshCollider>().enabled = false;
            if (objectPathPoint != null)
                objectPathPoint.PointObjects.Remove(this);
            renderer_pathBlocker.gameObject.SetActive(false);
        }

        /// <summary>
        /// Adds the game delta each frame until the total reaches 30, so time only counts as fast
        /// as the game clock runs. For example, at 0.02 per frame that is 1500 frames. The path
        /// blocker is not shown again.
        /// </summary>
        private IEnumerator FernIdle()
        {
            float maxTime = 30;
            float currentTime = 0;
            while (currentTime < maxTime)
            {
                currentTime += wqGlobalSingletonBehaviour<AppTimer>.I.gameDTime;

                yield return null;
            }
            fernAnimator.SetBool(kIsOpenedBoolName, false);
            this.GetComponent<MeshCollider>().enabled = true;
            if (objectPathPoint != null)
                objectPathPoint.PointObjects.Add(this);
        }
    }
}
