/*
 * Places a sleeping map figure on its path point, turns its model toward spawnPoint, and plays a
 * death animation on request; its DeInit always uses a fixed 10-second delay.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace TimeManagerEngine
{
	public class Sleepyhead : BaseMapObject
	{
		public Animator animator;
		public Transform modelPivot;
		public Renderer renderer_pathBlocker;

		public override void Init( ObjectType objType )
		{
			base.Init( objType );

			transform.position = objectPathPoint.PointPosition + BaseMoveableObject.WorkersLayer;
			transform.localEulerAngles = new Vector3( -30.0f, 0.0f, 0.0f );

			// The pivot is moved into spawnPoint's z plane so that only the x/y direction sets the
			// angle; a negative x mirrors it, giving a signed rotation about the model's y axis.
			Vector3 center = modelPivot.localPosition;
			Vector3 directionVector = spawnPoint;
			center.z = spawnPoint.z;

			directionVector -= center;
			directionVector.Normalize();
			float angle = Mathf.Acos( Vector3.Dot( directionVector, Vector3.up ) ) * Mathf.Rad2Deg;
			if ( ( directionVector.x < 0 ) )
			{
				angle *= -1;
			}

			modelPivot.localEulerAngles = new Vector3( 0, angle, 0 );
		}

		public void PlayDeathAnim()
		{
			GetComponent<Collider>().enabled = false;
			uiItem.enabled = false;
			animator.Play( "sleepDead" );
		}

		public override bool DeInit( bool destroy, float destroyDelay )
		{
			// The caller's delay is ignored and replaced with 10.
			destroyDelay = 10;
			return base.DeInit( destroy, destroyDelay );
		}
	}
}
