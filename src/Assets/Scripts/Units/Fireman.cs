/*
 * Controls a fireman or warrior unit. For a fire target without water it first joins the shortest
 * reachable queue at a water column, fetches water, then runs to the fire again. For gremlins,
 * claws and enemy units it stops the enemy, plays a honk, and the honk's animation events through
 * FiremanAnimationEvents make the enemy retreat and end the job. GetAnimationNameAndEnableObjects
 * switches the bucket, weapon and cage props to suit each animation. Every fireman registers in
 * ObjectsManager.firemans, which the honk handlers scan to send other firemen home.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TimeManagerEngine;

namespace TimeManagerEngine
{
    public class Fireman : Unit
    {
        [Header("Fireman Fields")]
        public GameObject bucket;
        public GameObject bucket_idle;
        public GameObject pipe;

        [Header("DD2 Warrior")]
        public GameObject shield;
        public GameObject sword;

        public GameObject cage;
        public GameObject cage_effect_prefab;

        /// <summary>
        /// Only firemen with this flag fetch water before a fire; others run straight to the
        /// target.
        /// </summary>
        public bool canExtinguishFlame;

        /// <summary>
        /// Set after a water column visit and cleared in OnWorkComplete; it also changes which
        /// props show.
        /// </summary>
        bool haveWater;

        public WaterColumn targetWaterColumn;
        /// <summary>
        /// The reserved queue spot at targetWaterColumn; it is released when the fireman leaves the
        /// queue.
        /// </summary>
        public WorkPoint waterColumnWorkPoint;

        public bool isWarrior;

        /// <summary>
        /// Set on returning home and cleared by CageOn; it decides whether the weapon shows for
        /// non-removal animations.
        /// </summary>
        bool withWeapon;

        protected override void Start()
        {
            base.Start();

            // Registration lets honk handlers find other firemen chasing the same enemy.
            ObjectsManager.I.firemans.Add(this);
            if (bucket)
            {
                bucket.gameObject.SetActive(false);
            }
            if (pipe)
            {
                pipe.gameObject.SetActive(false);
            }
            if (bucket_idle)
            {
                bucket_idle.gameObject.SetActive(false);
            }

            // The props are added to the base class's animationRelatedObjects list.
            if (bucket)
            {
                animationRelatedObjects.Add(bucket);
            }
            if (bucket_idle)
            {
                animationRelatedObjects.Add(bucket_idle);
            }
            if (pipe)
            {
                animationRelatedObjects.Add(pipe);
            }
            if (cage)
            {
                animationRelatedObjects.Add(cage);
            }
        }

        protected override void RunToWorkObject(Action callback)
        {
            isFree = false;

            bool isFireEvent = target.IsFire;
            waterColumnWorkPoint = null;

            // A fire target with no water in hand sends the fireman to a water column first.
            if (canExtinguishFlame && isFireEvent && !haveWater)
            {
                // Among the water columns that are not destroyed, the list is ordered by queue
                // length. Only those whose queue length equals the first entry's are kept: queues
                // of 0, 0 and 2 leave the two empty ones.
                List<WaterColumn> columns = ObjectsManager.I.waterColumnsList.Where(a => !a.isDestroyed).SortBy((a, b) => a.queue.Count < b.queue.Count).ToList();
                columns = columns.Where(a => a.queue.Count == columns[0].queue.Count).ToList();

                PathInfo minPath = null;
                targetWaterColumn = null;

                foreach (WaterColumn col in columns)
                {
                    // Of the tied columns, the one with the shortest path is chosen; PNT_NO_WAY
                    // marks an unreachable column.
                    PathInfo pathToTarget = PathGraph.I.CalculatePath(ObjectPathPoint, col.ObjectPathPoint);
                    if (pathToTarget.length != PathPointToFind.PNT_NO_WAY)
                    {
                        if (minPath == null || pathToTarget.length < minPath.length)
                        {
                            targetWaterColumn = col;
                            minPath = pathToTarget;
                        }
                    }
                }

                if (targetWaterColumn != null)
                {
                    // The fireman reserves a queue spot and joins the queue before moving. The
                    // path ends at that spot, and arrival starts WaterColumnReached.
                    waterColumnWorkPoint = targetWaterColumn.GetFreeQueuePoint();
                    waterColumnWorkPoint.CurrentWorker = this;

                    targetWaterColumn.queue.Add(this);

                    curPath = GetPathToPoint(targetWaterColumn.ObjectPathPoint);
                    AddWorkPointToPath(curPath, waterColumnWorkPoint);

                    StartRunToObject(WaterColumnReached, curPath, targetWaterColumn);

                    return;
                }
                // With no reachable column, the action is cancelled and the fireman goes home on
                // the next scheduled step.
                Schedule.Action(() => { GoToHouse(); ActionsQueueManager.I.WorkerCanseledWork(this, currentAction, target); }, 0f, true);
            }
            else
            {
                if (target)
                {
                    // The enemy is told at once, so it stops moving and waits while the fireman
                    // walks to it.
                    if (target is TimeManagerEngine.Gremlin)
                    {
                        (target as TimeManagerEngine.Gremlin).PrepareForFireman();
                    }
                    if (target is DDay.DDClaw)
                    {
                        (target as DDay.DDClaw).PrepareForFireman();
                    }
                    if (target is TimeManagerEngine.EnemyUnit)
                    {
                        (target as TimeManagerEngine.EnemyUnit).PrepareForFireman();
                    }
                }
                curPath = GetPathToObject(target);

                AudioManager.I.PlaySound(AudioClipId.sound_fireman_start_walk);

                base.RunToWorkObject(callback);
                return;
            }
        }

        /// <summary>
        /// Waits for this fireman's turn in the column queue, then starts WaterColumn_GetWater.
        /// </summary>
        protected void WaterColumnReached()
        {
            StartCoroutine(WaterColumn_waitqueueWorker(WaterColumn_StartGetWater));
        }

        protected void WaterColumn_StartGetWater()
        {
            StartCoroutine(WaterColumn_GetWater());
        }

        protected IEnumerator WaterColumn_GetWater()
        {
            // The queue spot is swapped for a currently free spot before walking to it.
            waterColumnWorkPoint.CurrentWorker = null;
            waterColumnWorkPoint = targetWaterColumn.GetFreeQueuePoint();
            waterColumnWorkPoint.CurrentWorker = this;

            // A two-point path built outside the path graph. Its IDs -1 and -2 mark it as ad hoc,
            // and both ends take the z of the current path point.
            PathInfo pathInfo = new PathInfo();
            PathPoint startPathPoint = new PathPoint();
            startPathPoint.PointID = -1;
            Vector3 startPos = transform.position;
            startPos.z = ObjectPathPoint.PointPosition.z;
            startPathPoint.PointPosition = startPos;
            pathInfo.Add(startPathPoint);

            PathPoint endPathPoint = new PathPoint();
            endPathPoint.PointID = -2;
            Vector3 endPos = waterColumnWorkPoint.visualPoint.position;
            endPos.z = ObjectPathPoint.PointPosition.z;
            endPathPoint.PointPosition = endPos;
            pathInfo.Add(endPathPoint);

            yield return StartCoroutine(RunToObject(null, pathInfo, targetWaterColumn));

            PlayAnimation(ActionType.Act_None, "idle");

            targetWaterColumn.bucket.SetActive(true);

            AudioManager.I.PlaySound(AudioClipId.sound_well);
            // The fill time is 2 seconds divided by the work speed boost; a coefficient of 2 gives
            // 1 second.
            yield return new WaitForSeconds(2 / BoostsManager.I.WorkSpeedCoeff);

            // Finishing waits while game time is stopped.
            while (AppTimer.I.gameTimeScale == 0f)
            {
                yield return 0;
            }

            targetWaterColumn.bucket.SetActive(false);

            waterColumnWorkPoint.CurrentWorker = null;
            targetWaterColumn.queue.Remove(this);

            haveWater = true;

            // With haveWater set, calling StartRunToWorkObject with the target re-enters
            // RunToWorkObject and takes the direct-run branch to the fire.
            StartRunToWorkObject(target);
        }

        protected IEnumerator WaterColumn_waitqueueWorker(Action callback)
        {
            PlayAnimation(ActionType.Act_None, "idle");

            // Checks the queue head every 0.1 seconds, then waits 0.1 more once this fireman is
            // first.
            while (targetWaterColumn.queue[0] != this)
            {
                yield return new WaitForSeconds(0.1f);
            }

            yield return new WaitForSeconds(0.1f);
            
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// An animation event that sets needToStopWork, ending the base work loop for a water hit.
        /// </summary>
        public void WaterHitFinished()
        {
            needToStopWork = true;
        }

        protected override IEnumerator AnimateWork(float duration, Action callback)
        {
            // With no target the work completes at once; the method returns null instead of an
            // enumerator.
            if (target == null)
            {
                OnWorkComplete();
                return null;
            }
            // Gremlins, claws and enemy units get no work animation. They are notified, which
            // starts the honk, and the honk's animation events finish the job.
            if (target.IsGremlin)
            {
                (target as TimeManagerEngine.Gremlin).FiremanReached(this);
                return EmptyAnimateWork(duration, callback);
            }
            else
            if (target.IsClaw)
            {
                (target as DDay.DDClaw).FiremanReached(this);
                return EmptyAnimateWork(duration, callback);
            }
            else
            if (target.IsEnemyUnit)
            {
                // An enemy unit target is an Obstacle that holds the EnemyUnit as a child
                // component.
                if (target is TimeManagerEngine.Obstacle)
                {
                    TimeManagerEngine.EnemyUnit unit = target.GetComponentInChildren<TimeManagerEngine.EnemyUnit>();
                    if (unit)
                    {
                        unit.FiremanReached(this);
                    }
                }
                return EmptyAnimateWork(duration, callback);
            }

            objectToWorkHaveAnimation = true;

            return base.AnimateWork(duration, callback);
        }

        public IEnumerator EmptyAnimateWork(float duration, Action callback)
        {
            yield break;
        }

        protected override void OnWorkComplete()
        {
            // Finishing a job clears the water and all remembered enemies, so the next fire needs
            // a new column visit.
            haveWater = false;

            currentEnemyClaw = null;
            currentEnemyGremlin = null;
            currentEnemyUnit = null;

            isFree = true;
            base.OnWorkComplete();
        }

        protected override void OnReturnedToHouse()
        {
            withWeapon = true;
            base.OnReturnedToHouse();
        }

        public void GoToHouse()
        {
            RunToHouse();
        }

        Gremlin currentEnemyGremlin;
        Priest currentEnemyPriest;

        public void OnGremlinReached(Gremlin enemy)
        {
            // The enemy's demolish action is removed, and every other fireman aimed at the same
            // enemy is sent home, so only this one honks.
            ActionsQueueManager.I.RemoveAction(ActionType.Act_Obj_Demolish, enemy);

            foreach (Fireman fireman in ObjectsManager.I.firemans)
            {
                if (fireman != this && fireman.target == enemy)
                {
                    fireman.RunToHouse();
                }
            }
            // This fireman's own run is stopped so the honk plays where it stands.
            if (curRunCoroutine != null)
            {
                StopCoroutine(curRunCoroutine);
            }

            PlayAnimation(ActionType.Act_None, "honk");
            currentEnemyGremlin = enemy;
            LookAt(enemy.transform.position);
        }

        /// <summary>
        /// Does the same as OnGremlinReached for a Priest, storing it in currentEnemyPriest.
        /// </summary>
        public void OnPriestReached(Priest enemy)
        {
            ActionsQueueManager.I.RemoveAction(ActionType.Act_Obj_Demolish, enemy);

            foreach (Fireman fireman in ObjectsManager.I.firemans)
            {
                if (fireman != this && fireman.target == enemy)
                {
                    fireman.RunToHouse();
                }
            }
            if (curRunCoroutine != null)
            {
                StopCoroutine(curRunCoroutine);
            }

            PlayAnimation(ActionType.Act_None, "honk");
            currentEnemyPriest = enemy;
            LookAt(enemy.transform.position);
        }

        DDay.DDClaw currentEnemyClaw;
        public void OnClawReached(DDay.DDClaw enemy)
        {
            ActionsQueueManager.I.RemoveAction(ActionType.Act_Obj_Demolish, enemy);

            foreach (Fireman fireman in ObjectsManager.I.firemans)
            {
                if (fireman != this && fireman.target == enemy)
                {
                    fireman.RunToHouse();
                }
            }
            if (curRunCoroutine != null)
            {
                StopCoroutine(curRunCoroutine);
            }

            PlayAnimation(ActionType.Act_None, "honk");
            currentEnemyClaw = enemy;
            LookAt(enemy.transform.position);
        }

        TimeManagerEngine.EnemyUnit currentEnemyUnit;
        public void OnEnemyUnitReached(TimeManagerEngine.EnemyUnit enemy)
        {
            ActionsQueueManager.I.RemoveAction(ActionType.Act_Obj_Demolish, enemy);

            foreach (Fireman fireman in ObjectsManager.I.firemans)
            {
                if (fireman != this && fireman.target == enemy)
                {
                    fireman.RunToHouse();
                }
            }
            if (curRunCoroutine != null)
            {
                StopCoroutine(curRunCoroutine);
            }

            // Unlike the other handlers, this one plays honk with Act_Obj_Demolish as the action
            // type.
            PlayAnimation(ActionType.Act_Obj_Demolish, "honk");
            currentEnemyUnit = enemy;
            LookAt(enemy.transform.position);
        }

        /// <summary>
        /// An animation event in the middle of the honk. It sends the stored gremlin or claw to die
        /// and stops the enemy unit's attack, then finishes as HonkFinished does.
        /// </summary>
        public void HonkOnEnemyDone()
        {
            if (currentEnemyGremlin != null)
            {
                currentEnemyGremlin.RunToDie();
            }
            if (currentEnemyClaw != null)
            {
                currentEnemyClaw.RunToDie();
            }
            if (currentEnemyUnit != null)
            {
                currentEnemyUnit.StopAttack();
            }

            HonkFinished();
        }

        public void HonkFinished()
        {
            // An enemy unit counts as the target when its parent transform is the target's
            // transform. Waterlilies, ferns and obstacles also end the job here, and a fern is
            // opened first.
            if (target == currentEnemyGremlin || target == currentEnemyClaw || (currentEnemyUnit != null && target.transform == currentEnemyUnit.transform.parent) || target.IsWaterlily || target.IsFern || target.IsObstacle)
            {
                if (target.IsFern)
                {
                    (target as Obstacle).FernOpened();
                }

                OnWorkComplete();
            }
            else
            {
                // Otherwise a busy fireman runs to its work object again and a free one goes home.
                if (!isFree)
                {
                    RunToWorkObject(OnWorkObjectReached);
                }
                else
                {
                    RunToHouse();
                }
            }
        }

        protected override void CallSoundAccordingToAnimation(string animName)
        {
            // The hit animation sounds water, and the honk sounds both the horn and the enemy.
            if (animName.Equals("hit"))
            {
                AudioManager.I.PlaySound(AudioClipId.sound_fireman_water);
            }
            else
            if (animName.Equals("honk"))
            {
                AudioManager.I.PlaySound(AudioClipId.sound_fireman_horn);
                AudioManager.I.PlaySound(AudioClipId.sound_enemy);
            }
        }

        protected override string GetAnimationNameAndEnableObjects(ActionType action, string animName = null)
        {
            string animationName = null;

            // The bucket and weapon are hidden first, and each branch shows only what its
            // animation needs.
            bucket.SetActive(false);

            SetWeapon(false);
            // For removal of an ordinary obstacle, fire gets the bucket with runVedro and anything
            // else gets the weapon with hit. Waterlilies and ferns get honk with the weapon
            // instead.
            if (action == ActionType.Act_Obst_Remove && !target.IsWaterlily && !target.IsFern)
            {
                if (target.IsFire)
                {
                    bucket.SetActive(true);

                    animationName = "runVedro";
                }
                else
                {
                    SetWeapon(true);

                    animationName = "hit";
                }
            }
            else
            if (action == ActionType.Act_Obst_Remove)
            {
                if (target.IsWaterlily || target.IsFern)
                {
                    animationName = "honk";
                    SetWeapon(true);
                }
            }
            else
            if (withWeapon)
            {
                SetWeapon(true);
            }

            // When no choice was made above, the base class picks the name.
            if (string.IsNullOrEmpty(animationName))
            {
                animationName = base.GetAnimationNameAndEnableObjects(action, animName);
            }

            // Water in hand overrides the weapon and bucket choices. For example, with water and
            // withWeapon set, a base Run first shows the weapon, then hides it again here.
            if (animationName == "Run" && haveWater)
            {
                SetWeapon(false);
            }
            if (animationName == "idle" && haveWater)
            {
                bucket.SetActive(false);
            }
            // Honk hides the bucket, and with water it shows bucket_idle in place of the weapon.
            if (animationName == "honk")
            {
                bucket.SetActive(false);
                if (haveWater)
                {
                    bucket_idle.SetActive(true);
                    SetWeapon(false);
                }
            }

            return animationName;
        }

        /// <summary>
        /// Shield and sword are checked separately, since either may be unassigned.
        /// </summary>
        void SetWeapon(bool active)
        {
            if (shield)
            {
                shield.SetActive(active);
            }
            if (sword)
            {
                sword.SetActive(active);
            }
        }

        /// <summary>
        /// Caged units show the cage and lose their weapon until withWeapon is set again on
        /// returning home.
        /// </summary>
        public void CageOn()
        {
            cage.SetActive(true);
            SetWeapon(false);
            withWeapon = false;
        }

        public void CageOff()
        {
            // The release effect object is destroyed after 2 seconds.
            GameObject effect = Instantiate(cage_effect_prefab, transform.position, Quaternion.identity);
            effect.SetActive(true);
            Destroy(effect, 2);

            // The fireman is moved up one level, out from under its current parent.
            transform.parent = transform.parent.parent;

            var sRends = GetComponentsInChildren<SpriteRenderer>();

            // Every child sprite fades to alpha 0 over 0.25 seconds.
            for (int i = 0; i < sRends.Length; i++)
            {
                var color = sRends[i].color;
                color.a = 0;
                sRends[i].DOColor(color, 0.25f).SetEase(Ease.InOutCubic);
            }

            // The cage shrinks to zero, then gets its scale back and is hidden before the unit
            // registers as a warrior.
            cage.transform.DOScale(Vector3.zero, 0.25f).OnComplete(()=>
            {
                cage.transform.localScale = Vector3.one;
                cage.SetActive(false);
                ObjectsManager.I.AddWarrior(this, true);
            }).SetEase(Ease.InOutCubic);
        }

    }
}
