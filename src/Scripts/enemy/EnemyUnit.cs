/*
 * An enemy patrols its path the way a chest does, walking out and back once before it heads to its
 * first point and deactivates. CopyStart, not Start, launches RunToNextPoint, after rearming a
 * unit that was deactivated earlier. PrepareForFireman and FiremanReached halt the patrol in a
 * fight pose. RunToDie then sends the unit to the pool with the fewest path points, where Kill
 * turns it into a warrior; when no pool is found, Kill removes it with a death effect. DeInit only
 * deactivates the object and informs EnemyManager, so the same unit can be started again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
	public class EnemyUnit : Unit
	{
		#region Fields

		/// <summary>
		/// CopyStart copies info.path.points into pathPoints, and RunToSpawnPoint reads its first
		/// point directly.
		/// </summary>
		public EnemyManager.EnemyInfo info;
		public EnemyUnitCollider aCollider;

		public int curPathPointInd = 0;
		List< EnemyManager.EnemyPathPoint > pathPoints;

		public tk2dBaseSprite m_ResourceIcon;
		
		private int pathDeltaInd = 1;
		int m_CurrentPassCount;
		
		AudioSource m_Audio;

		/// <summary>
		/// The pool chosen by RunToDie; Kill uses it to choose between the water ending and the
		/// death effect.
		/// </summary>
		BaseObject poolObj;

		public GameObject deathEffect;
		public GameObject waterEffect;

		private const string kRunAnimationName = "Run";
		private const string kIdleAnimationName = "idle";
		private const string kAttackAnimationName = "Fight";

		private const string kReturnToSpawnAnimationName = "ReturnToSpawn";

		
		/// <summary>
		/// Same rule as the chest: the second end turnaround ends the patrol.
		/// </summary>
		private const int kPassCount = 1;

		/// <summary>
		/// Keeps Kill and KillImmediate from spawning the death effect twice.
		/// </summary>
		private bool isDead;

		#endregion


		protected override void Start()
		{
			
			m_Audio = GetComponent<AudioSource>();
			HandleOnSoundsVolumeChanged();
            m_ResourceIcon.gameObject.SetActive(false);

			base.Start();
			
			// Removing first keeps a single subscription, because CopyStart subscribes the same
			// handler again.
			AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
			AppTimer.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;


			LookAt( transform.position + spawnPoint );
			
		}

		/// <summary>
		/// Rearms a unit that DeInit deactivated: it re-enables the colliders and UI item, clears
		/// the fireman and pause flags, rebuilds the path copy and starts the patrol from point 0.
		/// The path must have at least one point, since point 0 is read without a check.
		/// </summary>
		public void CopyStart(){
			m_Audio = GetComponent<AudioSource>();

			aCollider.gameObject.SetActive( true );
			uiItem.gameObject.SetActive( true );
			uiItem.GetComponent<Collider>().enabled = true;
			
			isWaitingForFireman = false;

			isRunPaused = false;
			isWaitingForFireman = false;
			
			
			HandleOnSoundsVolumeChanged();
            m_ResourceIcon.gameObject.SetActive(false);
            
            
			// Base setup runs again each time a unit is reused.
			base.Start();
			
			
			pathPoints = new List< EnemyManager.EnemyPathPoint >( info.path.points );
			
			
			curPathPointInd = 0;
			Vector3 startPosition = pathPoints[ 0 ].point.PointPosition;
			startPosition.z = WorkersLayer.z;
			SetPosition( startPosition );
			
			StartRunToNextPoint();
			
			
			
			AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
			AppTimer.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;
			
			LookAt( transform.position + spawnPoint );
			
			
			{
				// Parents the fake work point's visual to the model, 80 units along its local z,
				// so it moves and turns with the model.
				fakeWorkPoint.visualPoint.parent = modelTransfrom;
				fakeWorkPoint.visualPoint.localPosition = new Vector3( 0, 0, 80 );
			}
			
			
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
		/// Raises the destroy event.
		/// </summary>
		void OnDestroy()
		{
			// The Inited checks let destruction proceed when these managers are not initialised.
			if ( ActionsQueueManager.Inited )
				ActionsQueueManager.I.RemoveAction(
				ActionType.Act_Obj_Demolish,
				this );
			if ( AppTimer.Inited )
				AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
		}
		
		/// <summary>
		/// Handles the sound changed.
		/// </summary>
		public void HandleOnSoundsVolumeChanged()
		{
			// Dividing by 100 maps SoundVolume onto the AudioSource 0..1 range.
			m_Audio.volume = Player.I.SoundVolume / 100f;
		}

		private void HandleOnClick()
		{
			GameLogicManager.I.SelectObject( this );
		}

		protected override void OnPathPointChanged()
		{
			base.OnPathPointChanged();
		}

		private void StartRunToNextPoint()
		{
			// While a fireman is expected, no new leg starts, including from a leg's arrival
			// callback.
			if(isWaitingForFireman)
				return; 
			
			
			if ( coroutine_RunToNextPoint != null )
				StopCoroutine( coroutine_RunToNextPoint );
			
			coroutine_RunToNextPoint = RunToNextPoint();
			StartCoroutine( coroutine_RunToNextPoint );
		}
		
		private IEnumerator coroutine_RunToNextPoint;

		private IEnumerator RunToNextPoint()
		{
			if ( pathPoints.Count == 1 )
			{
				// A single-point path plays Run in place and stops.
				PlayAnimation( ActionType.Act_None, kRunAnimationName );
				yield break;
			}

			if ( pathPoints[ curPathPointInd ].delay != 0 )
			{
				PlayAnimation( ActionType.Act_None, kRunAnimationName );
				yield return new WaitForSeconds( pathPoints[ curPathPointInd ].delay );
			}

			while ( isRunPaused )
			{
				yield return new WaitForFixedUpdate();
			}
			
			// A fireman request that arrives during the delay or the pause ends the walk here,
			// before the index changes.
			if(isWaitingForFireman){
				
				yield break;
				
			}
			
			PathPoint curPoint = pathPoints[ curPathPointInd ].point;
			
			// A one-shot point is removed, so the same index now names the following point.
			if ( pathPoints[ curPathPointInd ].isOneShot )
				pathPoints.RemoveAt( curPathPointInd );
			else
				curPathPointInd += pathDeltaInd;

			// Optimization
			if ( curPathPointInd == pathPoints.Count && pathPoints[ pathPoints.Count - 1 ].point == pathPoints[ 0 ].point )
				curPathPointInd = 1;

			// Same turnaround as the chest: with A,B,C the unit goes A→B→C→B→A, and when it leaves
			// A the pass count reaches 2 and it heads home. Closed paths wrap to index 1 just
			// above and keep patrolling.
			if ( curPathPointInd == pathPoints.Count && pathDeltaInd == 1 || curPathPointInd == -1 && pathDeltaInd == -1 )
			{	// On target point
				pathDeltaInd *= -1;
				curPathPointInd += pathDeltaInd * 2;

				m_CurrentPassCount ++;
				if ( m_CurrentPassCount > kPassCount )
				{
					if ( coroutine_RunToNextPoint != null ) StopCoroutine( coroutine_RunToNextPoint );
					
					RunToSpawnPoint();
					yield break;
				}
        	}
			
			PathPoint nextPoint = pathPoints[ curPathPointInd ].point;
			ObjectPathPoint = curPoint;
			
			curPath = GetPathToPoint( nextPoint );
			// The arrival callback starts the next leg.
			StartRunToObject(
				() => { StartRunToNextPoint(); } , curPath );
		}
		
		
		
		/// <summary>
		/// Set by PrepareForFireman and FiremanReached and cleared only by CopyStart; DeInit passes
		/// it to EnemyManager.
		/// </summary>
		bool isWaitingForFireman;
		
		/// <summary>
		/// Stops the walk and holds the unit in place with the Fight animation.
		/// </summary>
		public void PrepareForFireman()
		{
			isWaitingForFireman = true;
			
			if ( coroutine_RunToNextPoint != null )
				StopCoroutine( coroutine_RunToNextPoint );
			
			PlayAnimation( ActionType.Act_None, kAttackAnimationName );
			isRunPaused = true;
		}
		
		/// <summary>
		/// Also hands the unit to the fireman, disables the enemy collider component and the UI
		/// collider so the unit no longer takes clicks or triggers, and turns to face the fireman.
		/// </summary>
		public void FiremanReached(Fireman fireman)
		{
			
			
			isWaitingForFireman = true;
			
			isRunPaused = true;
			PlayAnimation( ActionType.Act_None, kAttackAnimationName );
			fireman.OnEnemyUnitReached(this);
			
					aCollider.enabled = false;
					uiItem.GetComponent<Collider>().enabled = false;
			LookAt(fireman.transform.position);
			
		}
		
		public void RunToSpawnPoint()
		{
			// Clears the pause so the homeward run is not held.
			isRunPaused = false;
			
			curPath = GetPathToPoint( info.path.points[ 0 ].point );
			StartRunToObject(
				() => { DeInit( true, 0.1f ); },
				curPath );

			animator.Play( kReturnToSpawnAnimationName );
		}
		
		public void StopAttack()
		{
			PlayAnimation( ActionType.Act_None, kIdleAnimationName );
		}

		/// <summary>
		/// Unpauses the unit, hides its collider and UI, then looks for a pool starting from its
		/// current path point. With a pool found, the run starts after a random delay and the unit
		/// is registered with ObjectsManager; without one, Kill removes it.
		/// </summary>
		public void RunToDie()
		{
			
			
			isRunPaused = false;
			aCollider.gameObject.SetActive( false );
			uiItem.gameObject.SetActive(false);
			
			if( FindTargetObject(ObjectPathPoint, ObjectType.Obst_Pool, ref poolObj, ref curPath) ){
				
				ScheduleHelper.I.ScheduleAction( () => {
					
					StartRunToWorkObject( poolObj );
					
				}, UnityEngine.Random.Range(0f, 1f) );
				ObjectsManager.I.AddEnemy(this);
				
			}else{
				StartCoroutine(Kill());
			}

		}

		/// <summary>
		/// Picks the object of the given type with the fewest path points from ObjectPathPoint,
		/// writes it to targetObj and its path to curPath, and returns whether one was chosen. The
		/// search runs only when targetObj is null or its additionalInfo_1 is above zero; otherwise
		/// nothing changes and the method returns false.
		/// </summary>
		public static bool FindTargetObject(PathPoint ObjectPathPoint, ObjectType objectType, ref BaseObject targetObj, ref PathInfo curPath, bool findBlocked=false){
			
			bool foundAnyPath = false;
			
			
			// Maps each computed path back to its object, so the winning path yields its target.
			Dictionary< PathInfo, BaseObject > pathInfos = new Dictionary<PathInfo, BaseObject>();
			
			List<BaseObject> objListToKill = new List<BaseObject>();
			List<PathInfo> paths = new List<PathInfo>();
			List<PathInfo> reachablePaths = new List<PathInfo>();
			
			PathInfo path = null;
			PathInfo unblockedPath = null;
			PathInfo shortestPath = null;
			
			if ( targetObj == null || targetObj.additionalInfo_1 > 0 ){
				
				foreach ( BaseObject item in ObjectsManager.I.objectsList )
				{
					if( item.ObjectType == objectType )
					{
						foundAnyPath = true;
						objListToKill.Add( item );
						
						path = PathGraph.I.CalculatePath( ObjectPathPoint, item.ObjectPathPoint, true );
						
						if ( path != null )
							pathInfos.Add(path, item);
						
						if ( path != null )
							paths.Add( path );
						
						unblockedPath = PathGraph.I.CalculatePath( ObjectPathPoint, item.ObjectPathPoint, false );
						
						// A candidate counts as reachable when the false-flag path exists and its
						// length is not the PNT_NO_WAY marker; the true-flag path is what gets
						// stored.
						if( unblockedPath != null && !Mathf.Approximately(unblockedPath.length, PathPointToFind.PNT_NO_WAY ) )
							reachablePaths.Add( path );
						
					}
				}
				
				if( reachablePaths.Count > 0) {
					
					int min = int.MaxValue;
					
					// Compares point counts, not lengths, and ties keep the earlier object: counts
					// 5, 3, 3 pick the second.
					for ( int i = 0; i < reachablePaths.Count; ++ i )
					{
						
						if ( reachablePaths[ i ].Count < min )
						{
							min = reachablePaths[ i ].Count;
							shortestPath = reachablePaths[ i ];
							targetObj = pathInfos[shortestPath];
						}
					}
					
				}else if(findBlocked){
					
					// Only with findBlocked does the search fall back to every computed path when
					// none is reachable.
					int min = int.MaxValue;
					
					for ( int i = 0; i < paths.Count; ++ i )
					{
						
						if ( paths[ i ].Count < min )
						{
							min = paths[ i ].Count;
							shortestPath = paths[ i ];
							targetObj = pathInfos[shortestPath];
						}
					}
				}
				
				if( shortestPath != null ){
					foundAnyPath = true;
					curPath = shortestPath;
				}
				
			}
			// Objects of the type may exist with no path chosen; in that case the method returns
			// false.
			return foundAnyPath && shortestPath != null;
		}

		protected override void OnWorkObjectReached()
		{
			Debug.Log("EnemyUnit:OnWorkObjectReached");
			// Marks the pool as having no work animation before Washing plays idle and starts
			// Kill.
			objectToWorkHaveAnimation = false;

			Washing();
		}

		private void Washing()
		{
			PlayAnimation( ActionType.Act_None, kIdleAnimationName );
			
			StartCoroutine(Kill());
		}
		
		IEnumerator Kill()
		{
			// While subscribed, completing the tasks removes the unit at once, even mid-wait;
			// removing first avoids a duplicate.
			TaskManager.Instance.event_tasksCompleted -= KillImmediate;
			TaskManager.Instance.event_tasksCompleted += KillImmediate;
			yield return new WaitForSeconds(0.25f);
			if(poolObj){
				
				// A negative additionalInfo_1 on the pool gives the water ending. After one more
				// second there is a water effect and a sound, the unit is replaced by a warrior,
				// the warriors move and the unit deactivates. With a non-negative value the
				// coroutine ends and KillImmediate stays subscribed.
				if( poolObj.additionalInfo_1<0 ){
					
					yield return new WaitForSeconds(1.0f);
					
					GameObject fx = Instantiate(waterEffect, transform.position, Quaternion.identity);
					fx.SetActive(true);
					
					Destroy(fx, 2.0f);
					AudioManager.I.PlaySound(AudioClipId.sound_swimpool);
					
					ObjectsManager.I.ReplaceEmenyToWarrior(this);
					
					
					ObjectsManager.I.MoveWarriors(1.0f);
					
					
					// Deactivating stops this coroutine, but the statements after DeInit still run
					// because no yield follows.
					DeInit( true, 0.1f );
					
					TaskManager.Instance.event_tasksCompleted -= KillImmediate;
				}
				
			}else if(!isDead){
				
				DeInit( true, 0.1f );
				
				TaskManager.Instance.event_tasksCompleted -= KillImmediate;


				GameObject fx = Instantiate(deathEffect, transform.position, Quaternion.identity);
				fx.SetActive(true);
				
				// The effect instance removes itself after 2 seconds, whatever happens to the
				// unit.
				Destroy(fx, 2.0f);
				isDead = true;
			}
		}
		
		/// <summary>
		/// Deactivates with no delay and adds the death effect only when there is no pool and Kill
		/// has not already shown the effect.
		/// </summary>
		void KillImmediate(){
			
			DeInit( true, 0.0f );
			
			if(!poolObj && !isDead){
				
				GameObject fx = Instantiate(deathEffect, transform.position, Quaternion.identity);
				fx.SetActive(true);
				
				Destroy(fx, 2.0f);
				isDead = true;
			}
		}

		/// <summary>
		/// Ignores both parameters and never destroys the object: it deactivates it, reports it to
		/// EnemyManager with the fireman flag, and returns true.
		/// </summary>
		public override bool DeInit(
			bool destroy,
			float destroyDelay )
		{
			gameObject.SetActive( false );

			EnemyManager.I.HandleEnemyDestroyed( this, isWaitingForFireman );
			
			return true;
		}
	}
}
