/*
 * Drives one enemy gremlin along the path given by its EnemyManager info, from the spawn point and
 * back, using chained coroutines. Each arrival calls StartRunToNextPoint again, which starts a
 * fresh RunToNextPoint. On the way it may grab a resource obstacle. GremlinCollider reports the
 * touch, TakeResource starts the pick-up animation, and that animation's event reaches
 * PickUpResource through GremlinAnimationEvents. A Fireman first calls PrepareForFireman, then
 * FiremanReached on arrival, and later RunToDie, which releases the resource, pays out any reward
 * and finally calls DeInit. The isRunPaused and isWaitingForFireman flags are shared by the
 * movement, resource and fireman code paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
    public class Gremlin : BaseMoveableObject
    {
        /// <summary>
        /// Animation state names passed to PlayAnimation or animator.Play; the pick-up animation
        /// carries the event that ends a resource grab.
        /// </summary>
        private const string kRunAnimationName = "Run";
        private const string kIdleAnimationName = "Idle";
        private const string kPickUpAnimationName = "Pet_Pick";
        private const string kReturnToSpawnAnimationName = "Pet_RunBag";

        /// <summary>
        /// After each reversal at a path end, m_CurrentPassCount is compared with this. With 1, the
        /// first reversal turns the gremlin back and the second sends it to the spawn point.
        /// </summary>
        private const int kPassCount = 1;

        [SerializeField]
        public bool isPriest;
        /// <summary>
        /// Set only by the priest branch of RunToNextPoint; RunToDie restarts its production.
        /// </summary>
        private ProductionBuilding nearestBuilding;
        public bool isGoingToDie;
        public EnemyManager.EnemyInfo info;
        public GremlinCollider aCollider;
        public int curPathPointInd;
        /// <summary>
        /// A copy of info.path.points, so removing one-shot points leaves the shared path intact.
        /// RunToSpawnPoint and RunToDie still read the spawn point from info.path.points[0].
        /// </summary>
        private List<EnemyManager.EnemyPathPoint> pathPoints;
        public tk2dBaseSprite m_ResourceIcon;
        private int m_CurrentPassCount;
        private AudioSource m_GremlinAudio;

        /// <summary>
        /// Walking direction through pathPoints: +1 forward, -1 backward; it flips at each open
        /// path end.
        /// </summary>
        private int pathDeltaInd = 1;

        protected override void Start()
        {
            m_GremlinAudio = GetComponent<AudioSource>();
            // The volume is applied at once because the OnEnable subscription only reports later
            // changes.
            HandleOnSoundsVolumeChanged();

            m_ResourceIcon.gameObject.SetActive(false);
            base.Start();

            pathPoints = new List<EnemyManager.EnemyPathPoint>(info.path.points);
            curPathPointInd = 0;

            // The gremlin starts on the first path point, moved to the workers layer depth.
            Vector3 startPos = pathPoints[0].point.PointPosition;
            startPos.z = WorkersLayer.z;
            SetPosition(startPos);

            StartRunToNextPoint();

            // Removing before adding keeps a single subscription when Start and CopyStart both run
            // on the same object.
            AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
            AppTimer.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;

            // The fake work point's visual point is attached to the model, offset 80 along local
            // z.
            fakeWorkPoint.visualPoint.parent = modelTransfrom;
            fakeWorkPoint.visualPoint.localPosition = new Vector3(0f, 0f, 80f);
        }

        /// <summary>
        /// Turns back on what RunToDie and FiremanReached switched off (the collider object, the UI
        /// item and its click collider). It also resets the run and resource flags, then repeats
        /// Start's setup including base.Start, so a finished gremlin can walk its path again.
        /// </summary>
        public void CopyStart()
        {
            m_GremlinAudio = GetComponent<AudioSource>();

            aCollider.gameObject.SetActive(true);
            uiItem.gameObject.SetActive(true);
            uiItem.GetComponent<Collider>().enabled = true;

            isWaitingForFireman = false;
            isRunPaused = false;
            m_IsCanTakeResource = true;
            m_IsResourcePickUp = false;

            isWaitingForFireman = false;

            HandleOnSoundsVolumeChanged();

            m_ResourceIcon.gameObject.SetActive(false);
            base.Start();

            pathPoints = new List<EnemyManager.EnemyPathPoint>(info.path.points);
            curPathPointInd = 0;

            Vector3 startPos = pathPoints[0].point.PointPosition;
            startPos.z = WorkersLayer.z;
            SetPosition(startPos);

            StartRunToNextPoint();

            AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
            AppTimer.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;

            fakeWorkPoint.visualPoint.parent = modelTransfrom;
            fakeWorkPoint.visualPoint.localPosition = new Vector3(0f, 0f, 80f);
        }

        private void OnEnable()
        {
            uiItem.OnClick += HandleOnClick;
            Player.I.event_sound_volume_changed += HandleOnSoundsVolumeChanged;
        }

        private void OnDisable()
        {
            uiItem.OnClick -= HandleOnClick;
            Player.I.event_sound_volume_changed -= HandleOnSoundsVolumeChanged;
        }

        private void OnDestroy()
        {
            // The Inited checks keep teardown from touching a manager that is not set up. Removing
            // the demolish action drops any queued fireman job aimed at this gremlin.
            if(ActionsQueueManager.Inited)
            {
                ActionsQueueManager.I.RemoveAction(ActionType.Act_Obj_Demolish, this);
            }
            if (AppTimer.Inited)
            {
                AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
            }
        }

        public void HandleOnSoundsVolumeChanged()
        {
            // Player volume is divided by 100; a SoundVolume of 50 gives an AudioSource volume of
            // 0.5.
            m_GremlinAudio.volume = Player.I.SoundVolume / 100f;
        }

        private void HandleOnClick()
        {
            GameLogicManager.I.SelectObject(this);
        }

        protected override void OnPathPointChanged()
        {
            base.OnPathPointChanged();
        }

        Coroutine coroutine_RunToNextPoint;

        void StartRunToNextPoint()
        {
            // Nothing restarts while a fireman is coming or has arrived; RunToSpawnPoint and
            // RunToDie move the gremlin instead.
            if (isWaitingForFireman) return;

            // Stopping the previous coroutine keeps only one path step running.
            if (coroutine_RunToNextPoint != null) { StopCoroutine(coroutine_RunToNextPoint); }

            coroutine_RunToNextPoint = StartCoroutine(RunToNextPoint());
        }

        IEnumerator RunToNextPoint()
        {
            // With a single point there is nowhere to go: the run animation plays in place and the
            // coroutine ends.
            if (pathPoints.Count == 1)
            {
                PlayAnimation(ActionType.Act_None, kRunAnimationName);
                yield break;
            }

            if (pathPoints[curPathPointInd].delay != 0)
            {
                PlayAnimation(ActionType.Act_None, kRunAnimationName);
                yield return new WaitForSeconds(pathPoints[curPathPointInd].delay);
            }

            // Polled each fixed update while a resource pick-up or a fireman has paused the run.
            while (isRunPaused)
            {
                yield return new WaitForFixedUpdate();
            }

            // Checked again after the waits, since PrepareForFireman may have been called during
            // them.
            if (isWaitingForFireman)
            {
                yield break;
            }

            // curPoint is read before the index moves. Removing a one-shot point shifts the rest
            // down, so the same index names the next point: in [A, B*, C] at index 1, B is removed
            // and index 1 becomes C.
            PathPoint curPoint = pathPoints[curPathPointInd].point;
            if (pathPoints[curPathPointInd].isOneShot)
            {
                pathPoints.RemoveAt(curPathPointInd);
            }
            else
            {
                curPathPointInd += pathDeltaInd;
            }

            if (!isPriest)
            {
                // A closed path whose last point equals the first jumps to index 1, skipping the
                // duplicate. Such a path then loops without reversing or counting passes.
                if ((curPathPointInd == pathPoints.Count) && (pathPoints[pathPoints.Count - 1].point == pathPoints[0].point))
                {
                    curPathPointInd = 1;
                }

                // Example on the open path [A,B,C,D]: after D the index is 4, so the direction
                // becomes -1, the index becomes 2 (C), and the pass count becomes 1. Walking back
                // through B and A, the index reaches -1, and the count becomes 2, which exceeds
                // kPassCount, so the gremlin heads to spawn.
                if (((curPathPointInd == pathPoints.Count) && (pathDeltaInd == 1)) || ((curPathPointInd == -1) && (pathDeltaInd == -1)))
                {
                    pathDeltaInd *= -1;
                    curPathPointInd += pathDeltaInd * 2;
                    m_CurrentPassCount++;
                    if (m_CurrentPassCount > kPassCount)
                    {
                        if (coroutine_RunToNextPoint != null)
                        {
                            StopCoroutine(coroutine_RunToNextPoint);
                        }
                        RunToSpawnPoint();
                        yield break;
                    }
                }
            }
            else
            {
                if (curPathPointInd == pathPoints.Count)
                {
                    // A priest at the end of its path idles, picks the ProductionBuilding closest
                    // by straight-line distance and stops its production, then ends without
                    // scheduling another run.
                    PlayAnimation(ActionType.Act_None, kIdleAnimationName);
                    ProductionBuilding[] buildings = FindObjectsOfType<ProductionBuilding>();
                    float minDistance = float.MaxValue;
                    foreach (ProductionBuilding building in buildings)
                    {
                        float distance = Vector3.Distance(building.transform.position, transform.position);
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                            nearestBuilding = building;
                        }
                    }
                    nearestBuilding.StopProduction();
                    yield break;
                }
            }

            PathPoint nextPoint = pathPoints[curPathPointInd].point;

            // The path is computed from the point just left to the next one. StartRunToObject
            // calls StartRunToNextPoint on arrival, which continues the chain.
            ObjectPathPoint = curPoint;
            curPath = GetPathToPoint(nextPoint);
            StartRunToObject(StartRunToNextPoint, curPath);
        }

        /// <summary>
        /// Called as a fireman sets out. It freezes the gremlin in idle and blocks further path
        /// steps through isWaitingForFireman.
        /// </summary>
        public void PrepareForFireman()
        {
            isWaitingForFireman = true;
            if (coroutine_RunToNextPoint != null) { StopCoroutine(coroutine_RunToNextPoint); }
            PlayAnimation(ActionType.Act_None, kIdleAnimationName);
            isRunPaused = true;

            // A grab still in progress is cancelled: the resource gets its collider back and is
            // released where it lies.
            if (IsHaveResource && m_IsResourcePickUp)
            {
                m_CurrentResource.GetComponent<Collider>().enabled = true;
                m_CurrentResource = null;
            }
        }

        /// <summary>
        /// Called by Fireman.AnimateWork on arrival. It hands the gremlin to the fireman's honk,
        /// disables both the trigger and the click collider, and faces the fireman.
        /// </summary>
        public void FiremanReached(Fireman fireman)
        {
            isWaitingForFireman = true;
            if (coroutine_RunToNextPoint != null) { StopCoroutine(coroutine_RunToNextPoint); }
            isRunPaused = true;
            PlayAnimation(ActionType.Act_None, kIdleAnimationName);

            fireman.OnGremlinReached(this);
            aCollider.enabled = false;

            uiItem.GetComponent<Collider>().enabled = false;

            LookAt(fireman.transform.position);
        }

        public void RunToSpawnPoint()
        {
            // A reward is paid only when a fireman was involved. Otherwise a carried resource
            // stays with the gremlin until OnSpawnPointReached destroys it without reward.
            if(isWaitingForFireman)
            {
                DropResource();
            }

            isRunPaused = false;

            // The gremlin returns to the first point of the unmodified path, whatever one-shot
            // points were removed.
            curPath = GetPathToPoint(info.path.points[0].point);
            StartRunToObject(() => { OnSpawnPointReached(); }, curPath);

            animator.Play(kReturnToSpawnAnimationName);
        }

        private void OnSpawnPointReached()
        {
            DestroyResource();
        }

        /// <summary>
        /// Called from Fireman.HonkOnEnemyDone. The gremlin restarts any building a priest stopped,
        /// becomes unclickable and untouchable, and runs to spawn, where DeInit removes it.
        /// </summary>
        public void RunToDie()
        {
            if(isWaitingForFireman)
            {
                DropResource();
            }

            if (nearestBuilding != null)
            {
                nearestBuilding.StartProduction();
            }
            isGoingToDie = true;
            isRunPaused = false;

            aCollider.gameObject.SetActive(false);
            uiItem.gameObject.SetActive(false);

            curPath = GetPathToPoint(info.path.points[0].point);
            StartRunToObject(() => { DeInit(true, 0.1f); }, curPath);

            animator.Play(kReturnToSpawnAnimationName);

            // Kill tasks are credited as soon as the retreat starts, not on arrival.
            TaskManager.I.Handleevent_afterEnemyKilled(this, info.id);
        }

        /// <summary>
        /// A hash of -1 means no animation state is stored for restoring.
        /// </summary>
        protected int prevAnimNameHash = -1;
        protected float prevAnimTime;

        private void HandleGameTimeScaleChanged(float val)
        {
            if (animator == null)
            {
                return;
            }

            // When game time stops, the current state and its normalized time are saved and Idle
            // plays. The first nonzero scale afterwards resumes the saved state at that time and
            // clears it.
            if (Mathf.Approximately(val, 0f))
            {
                prevAnimNameHash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                prevAnimTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;

                animator.Play(kIdleAnimationName);
            }
            else if (prevAnimNameHash != -1)
            {
                animator.Play(prevAnimNameHash, 0, prevAnimTime);
                prevAnimNameHash = -1;
                prevAnimTime = 0f;
            }
        }

        public override bool DeInit(bool destroy, float destroyDelay)
        {
            // The destroy and delay arguments are not passed on: base teardown runs with destroy
            // true and zero delay. EnemyManager is then told whether a fireman had caught this
            // gremlin.
            isGoingToDie = true;
            DestroyResource();
            bool ok = base.DeInit(true, 0);

            EnemyManager.I.HandleEnemyDestroyed(this, isWaitingForFireman);

            gameObject.SetActive(false);

            return ok;
        }

        private bool isWaitingForFireman;

        #region GremlinResources
        /// <summary>
        /// True from TakeResource until the animation event reaches PickUpResource.
        /// </summary>
        private bool m_IsResourcePickUp;
        private Obstacle m_CurrentResource;

        public bool IsHaveResource
        {
            get { return m_CurrentResource != null; }
        }

        /// <summary>
        /// Cleared by DropResource and set again only in CopyStart, so a gremlin that has paid out
        /// takes nothing more.
        /// </summary>
        private bool m_IsCanTakeResource = true;

        public bool IsCanTakeResource
        {
            get { return !IsHaveResource && m_IsCanTakeResource; }
        }

        /// <summary>
        /// Запуск анимации подбора
        /// </summary>
        public void TakeResource(Obstacle _resource)
        {
            // Если уже несем ресурс или не можем брать его
            if (!IsCanTakeResource)
            {
                return;
            }

            // The run is paused while the pick-up animation plays; PickUpResource clears the
            // pause.
            isRunPaused = true;
            PlayAnimation(ActionType.Act_None, kPickUpAnimationName);
            HandleOnSoundsVolumeChanged();

            m_CurrentResource = _resource;
            // Disabling the resource's collider stops other triggers from claiming it during the
            // grab.
            m_CurrentResource.GetComponent<Collider>().enabled = false;

            m_IsResourcePickUp = true;
        }

        /// <summary>
        /// Подбор ресурса
        /// </summary>
        public void PickUpResource()
        {
            // Returns early if PrepareForFireman already released the resource before the
            // animation event fired.
            if (m_CurrentResource == null)
            {
                return;
            }

            // The resource is hidden and parented at the gremlin's origin, and the icon shows the
            // resource's current sprite instead.
            m_CurrentResource.gameObject.SetActive(false);

            m_CurrentResource.gameObject.transform.parent = gameObject.transform;
            m_CurrentResource.gameObject.transform.localPosition = Vector3.zero;

            m_ResourceIcon.gameObject.SetActive(true);
            m_ResourceIcon.SetSprite(m_CurrentResource.spriteObject.CurrentSprite.name);

            isRunPaused = false;
            m_IsResourcePickUp = false;
        }

        private void DropResource()
        {
            // Nothing is paid while a grab is unfinished or nothing is carried.
            if (m_IsResourcePickUp)
            {
                return;
            }
            if (!IsHaveResource)
            {
                return;
            }
            ResourcesAmount reward = new ResourcesAmount();
            // Resources made by an altar use the altar reward for their own type. Others use the
            // production reward of the object type that created them.
            if (m_CurrentResource.creator == ObjectType.Obj_Altar)
            {
                reward.AddResources(ObjectsDataManager.I.GetAltarReward(m_CurrentResource.ObjectType));
            }
            else
            {
                reward.AddResources(ObjectsDataManager.I.GetReward(m_CurrentResource.creator, ActionType.Act_Res_Product));
            }

            m_IsCanTakeResource = false;

            m_ResourceIcon.gameObject.SetActive(false);
            Player.I.AddResources(reward, transform.position);
            DestroyResource();
        }

        private void DestroyResource()
        {
            if (!IsHaveResource)
            {
                return;
            }

            // DeInit on the resource is followed by clearing the reference, so IsHaveResource
            // turns false.
            m_CurrentResource.DeInit(true, 0);
            m_CurrentResource = null;
            m_ResourceIcon.gameObject.SetActive(false);
        }
        #endregion
    }
}
