/*
 * Gives each cloud a random look on start and lets callers fade it out and then remove it.
 */
using UnityEngine;
using System;

namespace DDay
{
	public class DDCloud : MonoBehaviour
	{

		[SerializeField]
		private Animator myAnimator;

		[SerializeField]
		private BoxCollider myCollider;

		[SerializeField]
		private SpriteRenderer cloudSpriteRenderer;

		private void Start()
		{
			// The integer Range excludes its max, so the angle is 0 to 358 degrees.
			transform.Rotate(0, 0, UnityEngine.Random.Range(0, 359));
			// The scale ends between 70% and 130% of its original size.
			transform.localScale = transform.localScale - UnityEngine.Random.Range(-0.3f, 0.3f) * transform.localScale;
			cloudSpriteRenderer.flipX = (UnityEngine.Random.value < 0.5f) ? true : false;
		}

		public void HideCloud()
		{
			
			// The collider is disabled first, so the cloud can no longer be hit while "cloudsOff"
			// plays.
			myCollider.enabled = false;
			myAnimator.Play("cloudsOff");
		}

		public void SelfDestroy()
		{
			myAnimator.StopPlayback();
			Destroy(gameObject,0.1f);
		}
	}
}
