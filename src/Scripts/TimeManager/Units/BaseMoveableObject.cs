/*
 * Moves characters along path-graph routes, one waypoint at a time, scaled by game time.
 * RunToObject follows a path built by GetPathToPoint, which starts at the object's real position,
 * and handles portals, cableways and fern obstacles along the way. speedMultiplier drives
 * SmoothStop: slowing it to zero spawns a rescue object and sends the pet home, while MoveAgain
 * restores it with brief immunity. Animation names and speeds come from overridable hooks used by
 * PlayAnimation.
 */
using System;
using System.Collections;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{
	public class BaseMoveableObject : BaseObject
	{
		public static Action<BaseMapObject> OnPetCatched;

		/// <summary>
		/// Example: a Gremlin at full multiplier moves 500×0.5 = 250 units per game second. Types
		/// not listed ignore speedMultiplier.
		/// </summary>
		protected float curRunSpeed
		{
			get
			{
				if ( this is Unit ) return RunSpeed * wqLocalSingletonBehaviour<BoostsManager>.I.MovementSpeedCoeff * speedMultiplier;
				else if ( this is DDay.DDClaw ) return RunSpeed * 0.5f * speedMultiplier;
				else if ( this is Gremlin ) return RunSpeed * 0.5f * speedMultiplier;
				else if ( this is Wizard ) return RunSpeed * 0.25f * speedMultiplier;
				return RunSpeed;
			}
		}
		protected float speedMultiplier = 1;

		public void SmoothStop()
		{
			if ( isDevastatorImmunity ) return;

			// SlowDown subtracts 0.1 every 0.05 seconds, so from 1 it takes about ten steps, then
			// spawns the rescue object.
			if ( speedMultiplier > 0 ) StartCoroutine( SlowDown() );
		}

		private IEnumerator SlowDown()
		{
			while ( speedMultiplier > 0 )
			{
				speedMultiplier -= 0.1f;
				yield return new WaitForSeconds( 0.05f );
			}
			SpawnRescueObject();
		}

		private void SpawnRescueObject()
		{
			// The rescue object spawns 50 units behind the object along the forward axis, and this
			// object is treated as a Worker whose work is cancelled.
			var rescueObj = Instantiate( RescueObject, transform.position - Vector3.forward * 50, Quaternion.identity ).GetComponent<PetRescueObject>();
			rescueObj.Init( TimeManagerEngine.ObjectType.Obj_RescuePet );
			rescueObj.ObjectPathPoint = ObjectPathPoint;
			rescueObj.pet = this as Worker;

			wqLocalSingletonBehaviour<ActionsQueueManager>.I.WorkerCanseledWork( rescueObj.pet, rescueObj.pet.currentAction, target );
			rescueObj.pet.DDRunToHouse();
			OnPetCatched?.Invoke( rescueObj );
		}

		/// <summary>
		/// Restores full speed and blocks SmoothStop for 0.5 real-time seconds.
		/// </summary>
		public void MoveAgain()
		{
			speedMultiplier = 1;
			StartCoroutine( DevastatorImmunity() );
		}

		private IEnumerator DevastatorImmunity()
		{
			isDevastatorImmunity = true;
			yield return new WaitForSecondsRealtime( 0.5f );
			isDevastatorImmunity = false;
			yield return null;
		}

		protected PathInfo curPath = new PathInfo();
		/// <summary>
		/// Added to path positions so that units run on their own z layer.
		/// </summary>
		public static readonly Vector3 WorkersLayer = new Vector3( 0.0f, 0.0f, 500.0f );
		protected static readonly float RunSpeed = 500.0f;
		protected static readonly float DefaultAnimatorSpeed = 1.75f;

		[Header( "BaseMoveableObject Fields" )]
		public Transform modelTransfrom;
		public GameObject modelShadow;
		public Animator animator;

		protected IEnumerator curRunCoroutine = null;
		[HideInInspector] public BaseObject target = null;
		protected bool isRunPaused;
		protected bool isRunContinued;
		protected bool isDevastatorImmunity;

		[SerializeField] protected GameObject RescueObject;

		protected virtual void Start()
		{
			isRunPaused = false;
		}

		/// <summary>
		/// Stops every coroutine on this object, but only once some run has started, because
		/// curRunCoroutine is not cleared when a run ends.
		/// </summary>
		public void Disable()
		{
			if ( curRunCoroutine != null )
				StopAllCoroutines();
		}

		public virtual PathInfo GetPathToObject( BaseObject obj )
		{
			return GetPathToPoint( obj.ObjectPathPoint );
		}

		/// <summary>
		/// The computed path must have at least two nodes. Its first node is replaced with an ID -1
		/// point at the current position, with z taken from the next node, so the run starts from
		/// where the object stands.
		/// </summary>
		public virtual PathInfo GetPathToPoint( PathPoint point )
		{
			PathInfo path = wqLocalSingletonBehaviour<PathGraph>.I.CalculatePath( ObjectPathPoint, point, false );
			path.RemoveAt( 0 );

			PathPoint pathPoint = new PathPoint();
			pathPoint.PointID = -1;

			Vector3 pos = transform.position;
			pos.z = path[0].PointPosition.z;
			pathPoint.PointPosition = pos;

			path.Insert( 0, pathPoint );

			return path;
		}

		public void StartRunToObject( Action callback, PathInfo path, BaseObject obj = null )
		{
			// Any previous run is stopped so that only one RunToObject drives movement.
			if ( curRunCoroutine != null )
				StopCoroutine( curRunCoroutine );

			curRunCoroutine = RunToObject( callback, path, obj );
			StartCoroutine( curRunCoroutine );
		}

		protected IEnumerator RunToObject( Action callback, PathInfo path, BaseObject obj )
		{
			Vector3 direction = Vector3.zero;
			Vector3 endPos = Vector3.zero;
			Vector3 nextPos = Vector3.zero;

			bool isNextPnt = true;

			PlayAnimation( ActionType.Act_None );

			// The path is copied so that removing nodes does not change the caller's list.
			path = new PathInfo( path );
			endPos = path[path.Count - 1].PointPosition + WorkersLayer;

			float distance = Vector3.Distance( transform.position, path[1].PointPosition + WorkersLayer );
			float pathDistance = Vector3.Distance( path[0].PointPosition + WorkersLayer, path[1].PointPosition + WorkersLayer );
			// Synthetic points with ID -1 never become the object's path point.
			if ( path[0].PointID != -1 ) ObjectPathPoint = path[0];
			path.RemoveAt( 0 );
			isNextPnt = true;

			while ( transform.position != endPos )
			{
				yield return new WaitForEndOfFrame();

				// Movement freezes while SetPause or a closed fern holds isRunPaused.
				while ( isRunPaused )
				{
					yield return new WaitForEndOfFrame();
				}

				if ( isRunContinued )
				{
					PlayAnimation( ActionType.Act_None );
				}

				if ( isNextPnt == true )
				{
					isNextPnt = false;

					if ( path.Count > 0 )
					{
						// When the next node is an active portal and the one after is not, the
						// portal handles the transfer and the portal node is skipped.
						if ( path.Count > 1 && path[0].IsActivatedPortalPoint && !path[1].IsActivatedPortalPoint )
						{
							var portalObject = path[0].PointObjects.FirstOrDefault( x => x.IsPortal ) as Portal;
							if ( portalObject != null )
							{
								portalObject.HandleMoveableObjectEnteredOtherPortal( this );
								path.RemoveAt( 0 );
							}
						}

						if ( path.Count > 1 && path[0].IsRepairedCablewayPoint && !path[1].IsRepairedCablewayPoint )
						{
							var cablewayObject = path[0].PointObjects.FirstOrDefault( x => x.IsCableway ) as Cableway;
							if ( cablewayObject != null )
							{
								cablewayObject.HandleMoveableObjectEnteredOtherPortal( this );
								path.RemoveAt( 0 );
							}
						}

						// Only a fern obstacle is checked: a fireman opens it; anyone else idles
						// until it is opened.
						if ( path[0].IsObstaclePoint )
						{
							Obstacle targetObstacle = path[0].PointObjects.Find( obstacle => obstacle.ObjectType == TimeManagerEngine.ObjectType.Obst_Fern01 ) as Obstacle;
							if ( targetObstacle && !targetObstacle.IsOpened )
							{
								if ( this is Fireman ) targetObstacle.FernOpened();
								else
								{
									PlayAnimation( ActionType.Act_None, "idle" );
									isRunPaused = true;

									yield return StartCoroutine( CheckObstacleRemoved( targetObstacle ) );
								}
							}
						}

						nextPos = path[0].PointPosition + WorkersLayer;
						direction = nextPos - transform.position;
						if ( path[0].PointID != -1 ) ObjectPathPoint = path[0];
						direction.Normalize();
						path.RemoveAt( 0 );

						// Signed heading from world up: (0,1) gives 0, (1,0) gives 90, and (−1,0)
						// gives −90 degrees.
						float angle = Mathf.Acos( Vector3.Dot( direction, Vector3.up ) ) * Mathf.Rad2Deg;
						if ( ( direction.x < 0 ) )
						{
							angle *= -1;
						}
						modelTransfrom.localEulerAngles = new Vector3( 0, angle, 0 );
					}
					else
					{
						// No nodes remain, so the object snaps to the end position, faces obj and
						// leaves the loop.
						SetPosition( endPos );
						if ( obj != null )
						{
							LookAt( obj.transform.position );
						}
						break;
					}
				}
				SetPosition( transform.position + direction * curRunSpeed * wqGlobalSingletonBehaviour<AppTimer>.I.gameDTime );

				// A waypoint counts as reached once the object passes it on x or y, or when the
				// direction is zero; z is not compared.
				if ( ( direction.x > 0 && transform.position.x > nextPos.x ) ||
					 ( direction.x < 0 && transform.position.x < nextPos.x ) ||
					 ( direction.y > 0 && transform.position.y > nextPos.y ) ||
					 ( direction.y < 0 && transform.position.y < nextPos.y ) ||
					 ( Mathf.Approximately( direction.x, 0.0f ) && Mathf.Approximately( direction.y, 0.0f ) ) )
				{
					isNextPnt = true;
				}
			}

			// The callback runs only when the loop ends, either by reaching endPos or through the
			// final break.
			if ( callback != null ) callback();
			if ( obj != null && obj.ObjectPathPoint.PointID != -1 ) ObjectPathPoint = obj.ObjectPathPoint;
			isRunContinued = false;
		}

		protected void LookAt( Vector3 pos )
		{
			Vector3 lookDirection = pos;
			lookDirection.z = WorkersLayer.z;
			lookDirection -= transform.position;
			lookDirection.Normalize();

			float angle = Mathf.Acos( Vector3.Dot( lookDirection, Vector3.up ) ) * Mathf.Rad2Deg;
			if ( lookDirection.x < 0 )
			{
				angle *= -1;
			}
			modelTransfrom.localEulerAngles = new Vector3( 0, angle, 0 );
		}

		protected virtual void SetPosition( Vector3 pos )
		{
			transform.position = pos;
		}

		private IEnumerator CheckObstacleRemoved( Obstacle targetObstacle )
		{
			while ( !targetObstacle.IsOpened )
				yield return null;

			isRunPaused = false;
			PlayAnimation( ActionType.Act_None );
		}

		public void SetVisibleCharacterModel( bool val )
		{
			modelTransfrom.gameObject.SetActive( val );
			modelShadow.SetActive( val );
		}

		public void SetPause( bool move )
		{
			isRunPaused = move;
		}

		/// <summary>
		/// The default name is "Run". A speed that evaluates to infinity falls back to 1.75.
		/// </summary>
		protected virtual void PlayAnimation( ActionType action, string animName = null )
		{
			ResetAnimationRelatedObjects();
			animName = GetAnimationNameAndEnableObjects( action, animName );

			animator.speed = GetAnimationSpeed( animName );
			if ( float.IsInfinity( animator.speed ) )
				animator.speed = DefaultAnimatorSpeed;

			animator.Play( animName );

			CallSoundAccordingToAnimation( animName );
		}

		public float GetAnimationSpeed( string animName )
		{
			return GetAnimationSpeed( Animator.StringToHash( "Base Layer." + animName ) );
		}

		public float GetAnimationSpeed( AnimatorStateInfo anim )
		{
			return GetAnimationSpeed( anim.fullPathHash );
		}

		/// <summary>
		/// Units scale "Run" by the movement boost, leave "idle" at 1.75 and scale every other clip
		/// by the work boost; non-units always use 1.75.
		/// </summary>
		public virtual float GetAnimationSpeed( int animNameHash )
		{
			if ( this is Unit )
			{
				if ( animNameHash == Animator.StringToHash( "Base Layer.Run" ) )
				{
					return DefaultAnimatorSpeed * wqLocalSingletonBehaviour<BoostsManager>.I.MovementSpeedCoeff;
				}
				else if ( animNameHash == Animator.StringToHash( "Base Layer.idle" ) )
				{
					return DefaultAnimatorSpeed;
				}
				else
				{
					return DefaultAnimatorSpeed * wqLocalSingletonBehaviour<BoostsManager>.I.WorkSpeedCoeff;
				}
			}
			else
			{
				return DefaultAnimatorSpeed;
			}
		}

		public void ContinueRunAnimation()
		{
			isRunContinued = true;
		}

		protected virtual string GetAnimationNameAndEnableObjects( ActionType action, string animName = null )
		{
			if ( !string.IsNullOrEmpty( animName ) )
				return animName;

			return "Run";
		}

		protected virtual void CallSoundAccordingToAnimation( string animName )
		{
		}

		protected virtual void ResetAnimationRelatedObjects()
		{
		}
	}
}
