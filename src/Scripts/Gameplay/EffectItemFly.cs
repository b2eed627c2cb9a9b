/*
 * Flies an item icon along a quadratic Bézier arc from a start point to a target while star
 * particles run. Play sets up the obstacle view for the object type and starts Flying. Flying
 * advances progress at a fixed speed scaled by the GUI frame time and snaps to the target. After a
 * short pause it stops the stars and then the effect.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class EffectItemFly : EffectBase
	{
		public Obstacle	obstacle;
		public ParticleSystem	starParticles;

		public void Play( Vector3 from, Vector3 to, ObjectType type )
		{
			base.Play ();

			obstacle.Init( type);

			StartCoroutine ( Flying( from, to ) );
		}

		IEnumerator Flying( Vector3 from, Vector3 to )
		{
			// The start takes the target's depth, so the whole flight stays in one z plane.
			from.z = to.z;

			Vector3 fly_direction = to - from;
			float	distance	  = fly_direction.magnitude;
			fly_direction.Normalize();

			Vector3 middle_pnt	  = from + fly_direction * (distance/2);
			// The control point sits halfway along the line but 100 units above the higher
			// endpoint, so the arc bulges upward; e.g. endpoints at y 0 and y 50 give a control y
			// of 150.
			middle_pnt.y = Mathf.Max( from.y, to.y ) + 100;

			float		curr_distance = 0;
		    Vector3		delta_pos;
			Vector3		flying_pos;
			float		speed		  = 350;

			starParticles.Play();

			// When the two points coincide the distance is 0 and the loop never runs, so there is
			// no division by zero. On the last frame the ratio can pass 1, and the snap to `to`
			// below corrects the overshoot.
			while(curr_distance < distance)
			{
				delta_pos	  = fly_direction * speed	* AppTimer.Instance.guiDTime;
				curr_distance+= delta_pos.magnitude;
				flying_pos    = GetCurveValue( from, middle_pnt, to, curr_distance/distance );
			    transform.position = flying_pos;
				yield return 0;
			}

		    transform.position = to;

			yield return new WaitForSeconds(0.15f);

			starParticles.Stop();

			Stop();
		}

		/// <summary>
		/// This is a quadratic Bézier: (1−t)²·p0 + 2t(1−t)·p1 + t²·p2. t = 0 gives p0, t = 1 gives
		/// p2, and t = 0.5 gives 0.25·p0 + 0.5·p1 + 0.25·p2.
		/// </summary>
		static Vector3 GetCurveValue( Vector3 _p0, Vector3 _p1, Vector3 _p2, float _t )
		{
			return _p0 * (1.0f - _t) * (1.0f - _t) + _p1 * 2.0f * _t * (1.0f - _t) + _p2 * _t * _t;
		}

	}
}
