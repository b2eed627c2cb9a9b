/*
 * Claw enemy that walks the path in its EnemyManager.EnemyInfo out along the points and back, then
 * returns to its first point and removes itself through DeInit, which reports to EnemyManager.
 * Movement is a chain: StartRunToNextPoint launches the RunToNextPoint coroutine, which picks the
 * next point and gives StartRunToNextPoint to StartRunToObject as the arrival callback.
 * isRunPaused, isWaitingForFireman and targetWorker are shared by walking, attacking workers
 * through DDClawCollider, and being stopped by a fireman. Animation is frozen while the game time
 * scale is zero and restored after.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TimeManagerEngine;

namespace DDay
{
    public class DDClaw : BaseMoveableObject
    {
        #region Animations

        private const string kRunAnimationName = "run";
        private const string kIdleAnimationName = "idle";
        private const string kAttackName = "attack";
        private const string kTakeDamageAnimationName = "damage";
        private const string kReturnToSpawnAnimationName = "run";

        #endregion

        /// <summary>
        /// Number of end-of-path turnarounds allowed; the turnaround that pushes m_CurrentPassCount
        /// past it sends the claw home.
        /// </summary>
        private const int kPassCount = 1;

        public EnemyManager.EnemyInfo info;
        public DDClawCollider aCollider;

        public int curPathPointInd = 0;
        private List<EnemyManager.EnemyPathPoint> pathPoints;
        /// <summary>
        /// Step direction through pathPoints, 1 forward and -1 backward, flipped at each end of a
        /// non-looping path.
        /// </summary>
        private int pathDeltaInd = 1; 

        private int m_CurrentPassCount = 0;

        private AudioSource m_ClawAudio;

        private IEnumerator coroutine_RunToNextPoint;
        /// <summary>
        /// Once set, it stops the walking chain in StartRunToNextPoint and RunToNextPoint, and it
        /// is passed to EnemyManager on DeInit.
        /// </summary>
        private bool isWaitingForFireman = false;
        
        /// <summary>
        /// Animator state hash and normalized time saved while the game is paused; -1 means nothing
        /// is saved.
        /// </summary>
        protected int prevAnimNameHash = -1;
        protected float prevAnimTime = 0f;

        private Worker targetWorker = null;


        protected override void Start()
        {
            m_ClawAudio = GetComponent<AudioSource>();
            HandleOnSoundsVolumeChanged();
            base.Start();
            // Copies the point list so one-shot points removed later leave info.path.points
            // intact; RunToSpawnPoint still reads the full original list.
            pathPoints = new List<EnemyManager.EnemyPathPoint>(info.path.points);
            curPathPointInd = 0;
            Vector3 newPos = pathPoints[0].point.PointPosition;
            newPos.z = BaseMoveableObject.WorkersLayer.z;
            SetPosition(newPos);
            StartRunToNextPoint();
			// Removing before adding keeps the handler subscribed only once even if setup runs
			// again.
			wqGlobalSingletonBehaviour <AppTimer>.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
			wqGlobalSingletonBehaviour <AppTimer>.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;
			
			// Parents the fake work point's visual to the model at a fixed local offset so it
			// moves with the model.
			fakeWorkPoint.visualPoint.parent = modelTransfrom;
			fakeWorkPoint.visualPoint.localPosition = new Vector3(0, 0, 80);
        }

		/// <summary>
		/// Repeats Start's setup and also restores what PrepareForFireman, FiremanReached, RunToDie
		/// and Attack switch off: the attack collider, the UI item and its click collider, and the
		/// waiting and paused flags. Unity runs Start only once per component, so a reused claw
		/// needs this path.
		/// </summary>
		public void CopyStart()
		{
			m_ClawAudio = GetComponent<AudioSource>();
			aCollider.gameObject.SetActive(true);
			uiItem.gameObject.SetActive(true);
			uiItem.gameObject.GetComponent<Collider>().enabled = true;
			isWaitingForFireman = false;
			isRunPaused = false;
			HandleOnSoundsVolumeChanged();
			base.Start();
			pathPoints = new List<EnemyManager.EnemyPathPoint>(info.path.points);
			curPathPointInd = 0;
			Vector3 newPos = pathPoints[0].point.PointPosition;
			newPos.z = BaseMoveableObject.WorkersLayer.z;
			SetPosition(newPos);
			StartRunToNextPoint();
			wqGlobalSingletonBehaviour <AppTimer>.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
			wqGlobalSingletonBehaviour <AppTimer>.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;
			
			fakeWorkPoint.visualPoint.parent = modelTransfrom;
			fakeWorkPoint.visualPoint.localPosition = new Vector3(0, 0, 80);
		}
		
		void OnEnable()
        {
            uiItem.OnClick += HandleOnClick;
            Player.I.event_sound_volume_changed += HandleOnSoundsVolumeChanged;
        }

        void OnDisable()
        {
            uiItem.OnClick -= HandleOnClick;
            Player.I.event_sound_volume_changed -= HandleOnSoundsVolumeChanged;
        }

        /// <summary>
        /// Drops any queued demolish action for this claw and unsubscribes from the timer, touching
        /// each singleton only if Inited reports it set up.
        /// </summary>
        private void OnDestroy()
        {
            if(wqLocalSingletonBehaviour<ActionsQueueManager>.Inited)
            {
                wqLocalSingletonBehaviour<ActionsQueueManager>.I.RemoveAction(ActionType.Act_Obj_Demolish, this);
            }
            if(wqGlobalSingletonBehaviour<AppTimer>.Inited)
            {
                wqGlobalSingletonBehaviour<AppTimer>.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
            }
        }

        public void HandleOnSoundsVolumeChanged()
        {
            // Treats SoundVolume as a percentage: 50 gives a volume of 0.5.
            m_ClawAudio.volume = Player.I.SoundVolume / 100f;
        }

        void HandleOnClick()
        {
            wqLocalSingletonBehaviour<GameLogicManager>.I.SelectObject(this);
        }

        protected override void OnPathPointChanged()
        {
            base.OnPathPointChanged();
        }

        void StartRunToNextPoint()
        {
            // Returns early while waiting for a fireman, which ends the walking chain.
            if (isWaitingForFireman)
                return;

            // Stopping the previous coroutine keeps only one RunToNextPoint running.
            if (coroutine_RunToNextPoint != null)
                StopCoroutine(coroutine_RunToNextPoint);
            coroutine_RunToNextPoint = RunToNextPoint();
            StartCoroutine(coroutine_RunToNextPoint);
        }

        IEnumerator RunToNextPoint()
        {
            // A one-point path has nowhere to go, so the run animation plays and the chain ends
            // here.
            if (pathPoints.Count == 1)
            {
                PlayAnimation(ActionType.Act_None, kRunAnimationName);
                yield break;
            }
            // A non-zero delay at the current point holds the claw there for that many seconds
            // before it moves on.
            if (pathPoints[curPathPointInd].delay != 0)
            {
                PlayAnimation(ActionType.Act_None, kRunAnimationName);
                yield return new WaitForSeconds(pathPoints[curPathPointInd].delay);
            }
            // Waits out attacks and other pauses, checking at every physics step.
            while (isRunPaused)
                yield return new WaitForFixedUpdate();

            // A fireman may have arrived during the waits above.
            if (isWaitingForFireman)
                yield break;

            PathPoint lastPoint = pathPoints[curPathPointInd].point;
            // One-shot points are removed instead of stepped over, so the same index now names the
            // following point.
            if (pathPoints[curPathPointInd].isOneShot)
                pathPoints.RemoveAt(curPathPointInd);
            else
                curPathPointInd += pathDeltaInd;

            // Closed loop: when the index runs past the end and the last point equals the first,
            // it wraps to index 1 and skips the duplicate. With A,B,C,A, index 4 becomes 1 (B), so
            // such a path never reverses or counts passes.
            if (curPathPointInd == pathPoints.Count && pathPoints[pathPoints.Count - 1].point == pathPoints[0].point)
            {
                curPathPointInd = 1;
            }
            // Open path end: reverse direction and step two back from the out-of-range index. With
            // A,B,C going forward, index 3 becomes 1 (B). The second turnaround makes
            // m_CurrentPassCount 2, above kPassCount, so the claw walks out, back, and then home.
            if (((curPathPointInd == pathPoints.Count) && (pathDeltaInd == 1)) ||
               ((curPathPointInd == -1) && (pathDeltaInd == -1)))
            {   
                pathDeltaInd *= -1;
                curPathPointInd += pathDeltaInd * 2;     
                m_CurrentPassCount++;
                if (m_CurrentPassCount > kPassCount)
                {
                    if (coroutine_RunToNextPoint != null)
                        StopCoroutine(coroutine_RunToNextPoint);

                    RunToSpawnPoint();
                    yield break;
                }
                
                
                
            }
            
            // ObjectPathPoint is set to the point just left before the path to nextPoint is
            // requested; arrival calls StartRunToNextPoint and continues the chain.
            PathPoint nextPoint = pathPoints[curPathPointInd].point;

            ObjectPathPoint = lastPoint;
            curPath = GetPathToPoint(nextPoint);
            StartRunToObject(StartRunToNextPoint, curPath);
        }
        
        /// <summary>
        /// Freezes the claw in idle to await a fireman: walking stops, the attack collider goes off
        /// and any worker being attacked is sent home.
        /// </summary>
        public void PrepareForFireman()
        {
            this.isWaitingForFireman = true;
            if (coroutine_RunToNextPoint != null) StopCoroutine(coroutine_RunToNextPoint);
            aCollider.gameObject.SetActive(false);
            PlayAnimation(ActionType.Act_None, kIdleAnimationName);
            this.isRunPaused = true;
            if (targetWorker != null)
            {
                targetWorker.GoHome();
            }
        }
        /// <summary>
        /// On fireman contact, stops the claw, plays the damage animation, tells the fireman,
        /// disables both the attack and click colliders and turns to face the fireman.
        /// </summary>
        public  void FiremanReached(Fireman fireman)
        {
            this.isWaitingForFireman = true;
            if (coroutine_RunToNextPoint != null) StopCoroutine(coroutine_RunToNextPoint);
            isRunPaused = true;
            PlayAnimation(ActionType.Act_None, kTakeDamageAnimationName);
            fireman.OnClawReached(this);
            aCollider.gameObject.SetActive(false);
            uiItem.gameObject.GetComponent<Collider>().enabled = false;
            LookAt(fireman.transform.position);
        }

        /// <summary>
        /// Walks to the first point of the unmodified path and on arrival calls DeInit with destroy
        /// after 0.1 seconds.
        /// </summary>
        public void RunToSpawnPoint()
        {
            isRunPaused = false;
            curPath = GetPathToPoint(this.info.path.points[0].point);
            StartRunToObject(() => { DeInit(true, 0.1f); }, curPath);
            animator.Play(kRunAnimationName);
        }

        /// <summary>
        /// Same trip as RunToSpawnPoint, but the attack collider and UI item are hidden first so
        /// the claw can neither attack nor be clicked on the way.
        /// </summary>
        public void RunToDie()
        {
            isRunPaused = false;
            aCollider.gameObject.SetActive(false);
            uiItem.gameObject.SetActive(false);
            curPath = GetPathToPoint(this.info.path.points[0].point);
            StartRunToObject(() => { DeInit(true, 0.1f); }, curPath);
            animator.Play(kRunAnimationName);
        }

        void HandleGameTimeScaleChanged(float val)
        {
            if(animator == null)
                return;
            // At time scale zero, remembers the layer-0 state and its progress, then idles. At a
            // non-zero scale, resumes the remembered state at that progress once and clears the
            // memory.
            if (Mathf.Approximately(val, 0f))
            {
                prevAnimNameHash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
                prevAnimTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                animator.Play(kIdleAnimationName);
            }
            else
            {
                if (prevAnimNameHash != -1)
                {
                    animator.Play(prevAnimNameHash, 0, prevAnimTime);
                    prevAnimNameHash = -1;
                    prevAnimTime = 0f;
                }
            }
        }

        public override bool DeInit(bool destroy, float destroyDelay)
        {
            // Base cleanup runs first; EnemyManager then learns whether the claw ended while
            // waiting for a fireman.
            bool res = base.DeInit(destroy, destroyDelay);
            wqLocalSingletonBehaviour<EnemyManager>.I.HandleEnemyDestroyed(this, isWaitingForFireman);
            return res;
        }

        public void Attack(Worker worker)
        {
            // Turning off the attack collider stops further workers from triggering Attack until
            // StopAttack turns it back on.
            aCollider.gameObject.SetActive(false);

            isRunPaused = true;
            PlayAnimation(ActionType.Act_None, kAttackName);
            targetWorker = worker;
            worker.Attack();
        }
        
        /// <summary>
        /// Called through DDClawAnimationEvents, it resumes walking and the run animation, turns
        /// the collider back on and sends the worker home; Attack must have set targetWorker first.
        /// </summary>
        public void StopAttack()
        {
            isRunPaused = false;
            aCollider.gameObject.SetActive(true);
            PlayAnimation(ActionType.Act_None, kRunAnimationName);
            
            targetWorker.GoHome();
            targetWorker = null;
        }

    }
}
