/*
 * Runs an enemy along its own copy of an EnemyManager path, point by point, with optional delays
 * and one-shot points. It can take an Obstacle as a resource: TakeResource starts a pick-up, and
 * PickUpResource finishes it and shows the resource icon. A Fireman stops it through
 * PrepareForFireman or FiremanReached. It then leaves through RunToSpawnPoint or RunToDie, both of
 * which call DeInit on arrival. Game time scale changes freeze the animator on Idle and later
 * restore the saved animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class Priest : BaseMoveableObject
	{
		//!				Animations
		private const string			kRunAnimationName = "Run";
		private const string			kIdleAnimationName = "Idle";
		private const string			kPickUpAnimationName = "PickUp";
		private const string			kReturnToSpawnAnimationName = "ReturnToSpawn";

		private const int				kPassCount = 1;

		public EnemyManager.EnemyInfo	info;
		public GremlinCollider			aCollider;

		public int						curPathPointInd = 0;
		private int						pathDeltaInd = 1;

		/// <summary>
		/// A copy of info.path.points, so removing one-shot points never changes the list in info.
		/// </summary>
		private List<EnemyManager.EnemyPathPoint>	pathPoints;
		/// <summary>
		/// A value of -1 means no animation state is saved from a time-scale pause.
		/// </summary>
		protected int						prevAnimNameHash = -1;
		protected float						prevAnimTime;

		public tk2dBaseSprite			m_ResourceIcon;
		private int							m_CurrentPassCount = 0;
		

		private AudioSource					m_PriestAudio;

		private System.Collections.IEnumerator coroutine_RunToNextPoint;


		private bool				isWaitingForFireman = false;

		/// <summary>
		/// Disables the collider, sets the audio volume, places the priest at the first path point
		/// on the workers layer and starts the run. Removing the handler before adding it prevents
		/// a double subscription.
		/// </summary>
		protected override void Start()
		{
			//! Disable collider
			aCollider.gameObject.SetActive(false);

			m_PriestAudio = GetComponent<AudioSource>();
			HandleOnSoundsVolumeChanged();
			m_ResourceIcon.gameObject.SetActive(false);

			base.Start();

			pathPoints = new List<EnemyManager.EnemyPathPoint>(info.path.points);
			curPathPointInd = 0;

			Vector3 pos = pathPoints[0].point.PointPosition;
			pos.z = WorkersLayer.z;
			SetPosition(pos);

			StartRunToNextPoint();
			AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
			AppTimer.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;

			fakeWorkPoint.visualPoint.parent = modelTransfrom;
			fakeWorkPoint.visualPoint.localPosition = new Vector3(0,0,80);
		}

		/// <summary>
		/// Resets an instance for reuse. It re-enables the UI item and its click collider, clears
		/// the pause, fireman and resource flags, and then repeats Start's path setup from the
		/// first point.
		/// </summary>
		public void CopyStart()
		{
				m_PriestAudio = GetComponent<AudioSource>();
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

				Vector3 pos = pathPoints[0].point.PointPosition;
				pos.z = WorkersLayer.z;
				SetPosition(pos);

				StartRunToNextPoint();
				AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
				AppTimer.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;

				fakeWorkPoint.visualPoint.parent = modelTransfrom;
				fakeWorkPoint.visualPoint.localPosition = new Vector3(0, 0, 80);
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

		/// <summary>
		/// Each manager call is skipped when that manager reports it is not initialised.
		/// </summary>
		private void OnDestroy()
		{
			if(ActionsQueueManager.Inited)
				ActionsQueueManager.I.RemoveAction(ActionType.Act_Obj_Demolish, this);
			if (AppTimer.Inited)
				AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
		}
		
		public void HandleOnSoundsVolumeChanged()
		{
			// Treats SoundVolume as a percentage, so a setting of 50 gives a volume of 0.5.
			m_PriestAudio.volume = Player.I.SoundVolume / 100f;
		}
		
		private void HandleOnClick()
		{
			GameLogicManager.I.SelectObject(this);
		}

		protected override void OnPathPointChanged()
		{
			base.OnPathPointChanged();
		}

		/// <summary>
		/// Also serves as the arrival callback in RunToNextPoint, which keeps the chain going. It
		/// stops any running coroutine first so only one is active.
		/// </summary>
		private void StartRunToNextPoint()
		{
			if (isWaitingForFireman)
				return;
			
			if(coroutine_RunToNextPoint != null)
				StopCoroutine(coroutine_RunToNextPoint);

			coroutine_RunToNextPoint = RunToNextPoint();
			StartCoroutine(coroutine_RunToNextPoint);
		}

		/// <summary>
		/// Takes one path step. A single-point path plays Run and stops. Otherwise it waits for any
		/// delay and for the pause flag to clear. A one-shot point is removed, so the next entry
		/// moves into the same index: with A(one-shot), B, C at index 0, A goes and the priest runs
		/// to B.
		/// </summary>
		private IEnumerator RunToNextPoint()
		{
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

			while (isRunPaused)
				yield return new WaitForFixedUpdate();

			if (isWaitingForFireman)
				yield break;

			var prevPathPoint = pathPoints[curPathPointInd].point;
			if (pathPoints[curPathPointInd].isOneShot)
				pathPoints.RemoveAt(curPathPointInd);
			else
				curPathPointInd += pathDeltaInd;

			// Past the last point it idles and stops without a further run.
			if (curPathPointInd == pathPoints.Count)
			{
				PlayAnimation(ActionType.Act_None, kIdleAnimationName);
				yield break;
			}

			var nextPathPoint = pathPoints[curPathPointInd].point;

			// Sets the previous point as the current position so the path is found from there.
			ObjectPathPoint = prevPathPoint;

			curPath = GetPathToPoint(nextPathPoint);
			StartRunToObject(StartRunToNextPoint, curPath);
		}

		/// <summary>
		/// Halts movement. If a pick-up is still pending, it re-enables the resource's collider and
		/// releases it so it can be taken again.
		/// </summary>
		public void PrepareForFireman()
		{
			isWaitingForFireman = true;

			if(coroutine_RunToNextPoint != null)
				StopCoroutine(coroutine_RunToNextPoint);
			
			PlayAnimation(ActionType.Act_None, kIdleAnimationName);
			isRunPaused = true;
			if (IsHaveResource && m_IsResourcePickUp)
			{
				m_CurrentResource.GetComponent<Collider>().enabled = true;
				m_CurrentResource = null;
			}
		}

		/// <summary>
		/// Stops the priest, tells the fireman, disables its trigger and click colliders, and turns
		/// toward the fireman.
		/// </summary>
		public void FiremanReached(Fireman fireman)
		{
            
			isWaitingForFireman = true;

			if(coroutine_RunToNextPoint != null)
				StopCoroutine(coroutine_RunToNextPoint);

			isRunPaused = true;
			PlayAnimation(ActionType.Act_None, kIdleAnimationName);

			fireman.OnPriestReached(this);

            aCollider.enabled = false;
            uiItem.GetComponent<Collider>().enabled = false;
            LookAt(fireman.transform.position);
		}

		/// <summary>
		/// Goes back to the first point of the original path and calls DeInit 0.1 s after arriving.
		/// </summary>
		public void RunToSpawnPoint()
		{
			if (isWaitingForFireman)
				DropResource();

			isRunPaused = false;
			curPath = GetPathToPoint(info.path.points[0].point);
			StartRunToObject(() => DeInit(true, 0.1f), curPath);
			animator.Play(kReturnToSpawnAnimationName);
		}

		/// <summary>
		/// Like RunToSpawnPoint, but it also hides the collider and UI item and reports the kill
		/// with info.id.
		/// </summary>
		public void RunToDie()
		{
			if (isWaitingForFireman)
				DropResource();
			
			isRunPaused = false;
			aCollider.gameObject.SetActive(false);
			uiItem.gameObject.SetActive (false);
			curPath = GetPathToPoint(info.path.points[0].point);
			StartRunToObject(() => DeInit(true, 0.1f), curPath);
			animator.Play(kReturnToSpawnAnimationName);
			TaskManager.I.Handleevent_afterEnemyKilled(this, info.id);
		}

		/// <summary>
		/// At a scale of zero it saves the current state hash and normalized time and plays Idle.
		/// On resume it restores that state once and clears the saved values.
		/// </summary>
		private void HandleGameTimeScaleChanged(float val)
		{
			if (animator == null) 
				return;
			
			if (Mathf.Approximately(val, 0))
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
					prevAnimTime = 0;
				}
			}
		}

		/// <summary>
		/// Destroys any carried resource first, then tells EnemyManager whether the priest was held
		/// by a fireman.
		/// </summary>
		public override bool DeInit(bool destroy, float destroyDelay)
		{
			DestroyResource();

			var deInit = base.DeInit(destroy, destroyDelay);
			EnemyManager.I.HandleEnemyDestroyed(this, isWaitingForFireman);
			return deInit;
		}

		private bool m_IsCanTakeResource = true;
		private bool m_IsResourcePickUp;
		private Obstacle m_CurrentResource;
		public bool IsHaveResource { get { return m_CurrentResource != null; } }
		/// <summary>
		/// False while the priest carries a resource, and after a drop until CopyStart resets
		/// m_IsCanTakeResource.
		/// </summary>
		public bool IsCanTakeResource { get { return !IsHaveResource && m_IsCanTakeResource; } }

		/// <summary>
		/// Pauses the run and disables the resource's collider. m_IsResourcePickUp stays true until
		/// PickUpResource finishes the pick-up.
		/// </summary>
		public void TakeResource(Obstacle _resource)
		{
			if (!IsCanTakeResource)
				return;
			
			isRunPaused = true;
			PlayAnimation(ActionType.Act_None, kPickUpAnimationName);
			HandleOnSoundsVolumeChanged();
			m_CurrentResource = _resource;
			m_CurrentResource.GetComponent<Collider>().enabled = false;

			m_IsResourcePickUp = true;
		}

		/// <summary>
		/// Does nothing while a pick-up is pending or when nothing is carried. An altar-made
		/// resource is rewarded by its ObjectType; any other uses its creator's production reward.
		/// The reward is credited to the player at the priest's position.
		/// </summary>
		private void DropResource()
		{
			if (m_IsResourcePickUp)
				return;
			if (!IsHaveResource)
				return;

			ResourcesAmount reward = new ResourcesAmount();
			if (m_CurrentResource.creator == TimeManagerEngine.ObjectType.Obj_Altar)
				reward.AddResources(ObjectsDataManager.I.GetAltarReward(m_CurrentResource.ObjectType));
			else
				reward.AddResources(ObjectsDataManager.I.GetReward(m_CurrentResource.creator, ActionType.Act_Res_Product));

			m_IsCanTakeResource = false;
			m_ResourceIcon.gameObject.SetActive(false);
			Player.I.AddResources(reward, transform.position);
			DestroyResource();
		}

		/// <summary>
		/// Hides the obstacle, parents it at the priest's origin, shows the icon with its sprite
		/// and resumes running.
		/// </summary>
		public void PickUpResource()
		{
			if (m_CurrentResource == null)
				return;
			
			m_CurrentResource.gameObject.SetActive(false);

			m_CurrentResource.gameObject.transform.parent = gameObject.transform;
			m_CurrentResource.gameObject.transform.localPosition = Vector3.zero;
			m_ResourceIcon.gameObject.SetActive(true);

			m_ResourceIcon.SetSprite(m_CurrentResource.spriteObject.CurrentSprite.name);

			isRunPaused = false;
			m_IsResourcePickUp = false;
		}

		private void DestroyResource()
		{
			if (!IsHaveResource)
				return;

			m_CurrentResource.DeInit(true, 0);
			m_CurrentResource = null;
		}
	}
}
