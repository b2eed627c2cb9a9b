/*
 * Puts an idle figure on its path point, facing left or right according to additionalInfo_2, and
 * loops stand animations with a periodic yawn. Death disables interaction and hides it behind a
 * butterfly effect before a delayed DeInit.
 */
using System.Collections;
using UnityEngine;

namespace TimeManagerEngine
{
	public class Troll : BaseMapObject
	{
		public tk2dSpriteAnimator animator;
		private int yawn_time;
		[SerializeField] private MeshRenderer render;
		/// <summary>
		/// Pushes the sprite 50 units toward negative z from the workers layer.
		/// </summary>
		private readonly Vector3 spriteOffset = new Vector3( 0, 0, -50 );

		public override void Init( ObjectType objType )
		{
			base.Init( objType );

			transform.position = objectPathPoint.PointPosition + BaseMoveableObject.WorkersLayer + spriteOffset;

			if ( additionalInfo_2 == 0 )
			{
				animator.Play( "Troll_stand_left" );
			}
			else if ( additionalInfo_2 == 1 )
			{
				animator.Play( "Troll_stand_right" );
			}

			// Each completed clip chains into the next clip through PlayNextClip; DeInit removes
			// this handler.
			animator.AnimationCompleted += PlayNextClip;
		}

		/// <summary>
		/// yawn_time counts completed clips from 0 to 5. Only when it is 5 is the yawn played,
		/// after which it resets to 0, so the sixth completion after Init yawns.
		/// </summary>
		private void PlayNextClip( tk2dSpriteAnimator _animator, tk2dSpriteAnimationClip _clip )
		{
			if ( additionalInfo_2 == 0 )
			{
				string animName = yawn_time == 5 ? "Troll_yawn_left" : "Troll_stand_left";
				animator.Play( animName );
			}
			else if ( additionalInfo_2 == 1 )
			{
				string animName = yawn_time == 5 ? "Troll_yawn_right" : "Troll_stand_right";
				animator.Play( animName );
			}

			yawn_time = yawn_time == 5 ? 0 : yawn_time + 1;
		}

		/// <summary>
		/// The butterflies appear and the renderer hides after 0.1 seconds, while destruction is
		/// delayed by 2.1 seconds.
		/// </summary>
		public void PlayDeathAnim()
		{
			GetComponent<Collider>().enabled = false;
			uiItem.enabled = false;

			float animLength = 2.1f;

			StartCoroutine( DeathEffect( 0.1f ) );

			DeInit( true, animLength );
		}

		public override bool DeInit( bool destroy, float destroyDelay )
		{
			animator.AnimationCompleted -= PlayNextClip;
			return base.DeInit( destroy, destroyDelay );
		}

		private IEnumerator DeathEffect( float delay )
		{
			yield return new WaitForSeconds( delay );
			wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect( EffectType.kEffect_Butterflies, transform.position, null, true );
			render.enabled = false;
		}
	}
}
