/*
 * A clickable chest walks its enemy path out to the far end and back, then returns to the first
 * path point and deactivates itself. Start copies the path, places the chest on point 0 and
 * launches the RunToNextPoint coroutine, which starts again through the arrival callback for each
 * leg. Clicks make the chest blink, and the last allowed click fires the Dead animation trigger,
 * whose animation event calls OnDead to grant resources. Its looping audio and its animator follow
 * the sound-volume and game time-scale events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TimeManagerEngine;

namespace TimeManagerEngine
{
	public class Chest : BaseMoveableObject
	{
		#region Fields
		/// <summary>
		/// Start copies info.path.points so one-shot points can be removed from the copy, while
		/// RunToSpawnPoint still reads point 0 from the source.
		/// </summary>
		public EnemyManager.EnemyInfo info;
		public int curPathPointInd = 0;

		[Header("Chest Fields")]
		/// <summary>
		/// Count of click to kill chest
		/// </summary>
		[SerializeField]
		private uint m_DeadClickCount = 3;

		private const string kDeadTriggerName = "Dead";
		private const string kBlinkBoolName = "Blink";
		/// <summary>
		/// Number of end turnarounds allowed; the second turnaround (count 2 &gt; 1) sends the
		/// chest home, so it travels out and back once.
		/// </summary>
		private const int kPassCount = 1;

		/// <summary>
		/// +1 while walking forward through pathPoints, -1 while walking back.
		/// </summary>
		private int pathDeltaInd = 1;
		List< EnemyManager.EnemyPathPoint > pathPoints;
		int m_CurrentPassCount;

		private int m_ClickCount;
		
		private AudioSource m_ChestSource;
		private Coroutine m_CurrentBlinkRoutine;

		/// <summary>
		/// -1 means no animator state is saved; HandleGameTimeScaleChanged fills it when the game
		/// scale drops to zero.
		/// </summary>
		protected int prevAnimNameHash = -1;
		protected float prevAnimTime;
		#endregion

		/// <summary>
		/// Init before update
		/// </summary>
		protected override void Start()
		{
			m_ChestSource = GetComponent<AudioSource>();
			base.Start();

			pathPoints = new List< EnemyManager.EnemyPathPoint >( info.path.points );	
			curPathPointInd = 0;
			
			// With an empty path the chest stays where it is, and RunToNextPoint exits at once.
			if ( pathPoints.Count > 0 )
			{
				Vector3 startPosition = pathPoints[ 0 ].point.PointPosition;
				startPosition.z = WorkersLayer.z;
				SetPosition( startPosition );
			}
			StartRunToNextPoint();
			
			// OnEnable runs before Start and has already subscribed, so removing first keeps a
			// single subscription.
			AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
			AppTimer.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;
		}
		
		/// <summary>
		/// Restarts the audio source whenever it has stopped, reapplying the player volume first,
		/// so the chest sound loops while the object is active.
		/// </summary>
		void Update()
		{
			if (m_ChestSource.isPlaying)
			{
				return;
			}

			HandleOnSoundsVolumeChanged();
			m_ChestSource.Play();
		}

		void OnEnable()
		{
			uiItem.OnClick += HandleOnClick;
			Player.I.event_sound_volume_changed += HandleOnSoundsVolumeChanged;
			AppTimer.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;
		}
		
		void OnDisable()
		{
			uiItem.OnClick -= HandleOnClick;
			Player.I.event_sound_volume_changed -= HandleOnSoundsVolumeChanged;
			AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
			
			// Reports the chest to EnemyManager only while that manager is initialised.
			if ( EnemyManager.Inited )
				EnemyManager.I.HandleEnemyDestroyed( this, false );
		}
		
		public void HandleOnSoundsVolumeChanged()
		{
			// Dividing by 100 maps SoundVolume onto the AudioSource 0..1 range, so 50 becomes 0.5.
			m_ChestSource.volume = Player.I.SoundVolume / 100f;
		}
		
		public void HandleOnTimeScale( float scale )
		{
			// Pauses only at a scale of exactly zero and resumes on any other value.
			if ( scale == 0 )
			{ 
				m_ChestSource.Pause();
			}
			else
			{
				m_ChestSource.UnPause();
			}
		}

		private void StartRunToNextPoint()
		{
			// Stopping the previous coroutine keeps only one leg of the walk running at a time.
			if ( coroutine_RunToNextPoint != null )
				StopCoroutine( coroutine_RunToNextPoint );

			coroutine_RunToNextPoint = RunToNextPoint();
			StartCoroutine( coroutine_RunToNextPoint );
		}

		protected override void OnPathPointChanged()
		{
			base.OnPathPointChanged();
		}

		private IEnumerator coroutine_RunToNextPoint;
		
		private IEnumerator RunToNextPoint()
		{
			if ( pathPoints.Count <= 0 )
				yield break;
		
			// A single-point path has nowhere to go, so the chest plays its default animation and
			// stays.
			if ( pathPoints.Count == 1 )
			{
				PlayAnimation( ActionType.Act_None, null );
				yield break;
			}

			// A nonzero delay makes the chest wait at the current point before leaving it.
			if ( pathPoints[ curPathPointInd ].delay != 0 )
			{
				PlayAnimation( ActionType.Act_None, null );
				yield return new WaitForSeconds( pathPoints[ curPathPointInd ].delay );
			}

			// Polls each physics step until the pause flag is cleared; RunToSpawnPoint clears it.
			while ( isRunPaused )
				yield return new WaitForFixedUpdate();

			PathPoint curPoint = pathPoints[ curPathPointInd ].point;
			
			// A one-shot point is removed, so the same index now names the point that followed it,
			// and the chest never revisits the removed point.
			if ( pathPoints[ curPathPointInd ].isOneShot )
				pathPoints.RemoveAt( curPathPointInd );
			else
				curPathPointInd += pathDeltaInd;

			// Optimization
			if ( curPathPointInd == pathPoints.Count && pathPoints[ pathPoints.Count - 1 ].point == pathPoints[ 0 ].point )
				curPathPointInd = 1;

			// When the index runs off either end, the direction flips and the index steps back
			// two, skipping the end point just left. Trace with A,B,C: legs A→B and B→C; leaving C
			// the index hits 3 and becomes 1, so the chest heads to B, then A; leaving A it hits
			// -1 and becomes 1, the pass count reaches 2 and the chest goes home. A path whose
			// last point equals its first wraps to index 1 just above, so forward travel never
			// reaches this branch.
			if ( curPathPointInd == pathPoints.Count && pathDeltaInd == 1 || curPathPointInd == -1 && pathDeltaInd == -1 )
			{	// On target point
				pathDeltaInd *= -1;
				curPathPointInd += pathDeltaInd * 2;

				m_CurrentPassCount++;
				if ( m_CurrentPassCount > kPassCount )
				{
					if ( coroutine_RunToNextPoint != null ) StopCoroutine( coroutine_RunToNextPoint );
					RunToSpawnPoint();
					yield break;
				}
            }
            

			PathPoint nextPoint = pathPoints[curPathPointInd].point;
			// Records the point just left as the chest's current path point before the path to the
			// next point is requested.
			ObjectPathPoint = curPoint;
			
			
			
			curPath = GetPathToPoint(nextPoint);
			// StartRunToNextPoint is passed as the arrival callback, which starts the next leg.
			StartRunToObject( StartRunToNextPoint , curPath );
		}
		
		public void RunToSpawnPoint()
		{
			isRunPaused = false;
            // Hiding the UI item stops further clicks during the homeward run.
            uiItem.gameObject.SetActive(false);
            // Reads the source path, so home stays the path's first point even after one-shot
            // removals.
            curPath = GetPathToPoint(info.path.points[0].point);
            StartRunToObject( () =>
            {
                DeInit(true, 0.1f);
            },
            curPath);
		}

		private void HandleGameTimeScaleChanged( float val )
		{
			if ( animator == null )
				return;

			if ( Mathf.Approximately( val, 0f ) )
			{
				// Saves layer 0's state and progress before forcing idle, so a later nonzero scale
				// can resume it; a second zero before any resume would save the idle state
				// instead.
				prevAnimNameHash	= animator.GetCurrentAnimatorStateInfo( 0 ).fullPathHash;
				prevAnimTime		= animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime;
				animator.Play( "idle" );
				return;
			}

			if ( prevAnimNameHash != -1 )
			{
				// Resumes the saved state at its saved normalized time, then clears the saved
				// values.
				animator.Play( prevAnimNameHash, 0, prevAnimTime );
				prevAnimNameHash	= -1;
				prevAnimTime		= 0;
			}
		}
		
		/// <summary>
		/// Handles the on click.
		/// </summary>
		private void HandleOnClick()
		{
			m_ClickCount ++;

			// Restarting the blink coroutine lets every click raise the Blink flag again.
			if ( m_CurrentBlinkRoutine != null ) StopCoroutine( m_CurrentBlinkRoutine );
			m_CurrentBlinkRoutine = StartCoroutine( BlinkRoutine() );

			if ( m_ClickCount > m_DeadClickCount - 1)
			{
				animator.SetTrigger( kDeadTriggerName );
			}
			else
			{
				AudioManager.I.PlaySound( AudioClipId.sound_chest_click );
			}
		}

		/// <summary>
		/// Blinks the routine.
		/// </summary>
		IEnumerator BlinkRoutine()
		{
			// Holds Blink true for one frame, giving the animator one pulse per click.
			animator.SetBool( kBlinkBoolName, true );
			yield return null;
			animator.SetBool( kBlinkBoolName, false );
		}

		/// <summary>
		/// Called by animation
		/// </summary>
		public void OnDead()
		{
			AudioManager.I.PlaySound( AudioClipId.sound_chest_die );

            ResourcesAmount resAmount = new ResourcesAmount();
            // Random.Range with int arguments excludes the upper bound, so each resource gets 3 to
            // 6.
            resAmount.food = UnityEngine.Random.Range(3, 7);
            resAmount.gem = UnityEngine.Random.Range(3, 7);
            resAmount.stone = UnityEngine.Random.Range(3, 7);
            resAmount.wood = UnityEngine.Random.Range(3, 7);
            Player.I.AddResources(resAmount, gameObject.transform.position);
			
			DeInit( true, 0 );
		}
	}
}
