/*
 * Plays named clips from a serialized tk2d animation library on this object. A tk2dSpriteAnimator
 * is added the first time PlayAnimation runs and is reused after that; the two atlas fields are
 * only stored and exposed.
 */
using UnityEngine;
namespace DDay
{
	public class AtlasPicker : MonoBehaviour 
	{

		[SerializeField]
		private tk2dSpriteCollectionData _objectsAtlasSnow;

		[SerializeField]
		private tk2dSpriteCollectionData _objectsAtlasObstacles;

		[SerializeField]
		private tk2dSpriteAnimation _animationsAtlass;


		private tk2dSpriteAnimator myAnimator;

		private int _clipId = -1;

		private bool isAnimatorAdded = false;

		public tk2dSpriteCollectionData ObjectsAtlasSnow
		{
			get { return this._objectsAtlasSnow; }
			set { this._objectsAtlasSnow = value; }
		}

		public tk2dSpriteCollectionData ObjectsAtlasObstacles
		{
			get { return this._objectsAtlasObstacles; }
			set { this._objectsAtlasObstacles = value; }
		}

		public void PlayAnimation(string nameOfClip, bool isPlayAutomatically = true)
		{
			// isAnimatorAdded keeps a later call from adding a second animator component.
			if (!isAnimatorAdded)
			{
				myAnimator = gameObject.AddComponent<tk2dSpriteAnimator>();
				myAnimator.Library = _animationsAtlass;
				isAnimatorAdded = true;
			}

			this._clipId = _animationsAtlass.GetClipIdByName(nameOfClip);
			// A name the library lacks gives -1, and the call then changes nothing, leaving any
			// current clip playing.
			if (this._clipId != -1)
			{
				StopCurrentAnimation();
				myAnimator.playAutomatically = isPlayAutomatically;
				myAnimator.DefaultClipId = this._clipId;
				myAnimator.Play(nameOfClip);
			}

		}

		/// <summary>
		/// Needs PlayAnimation to have run first, since myAnimator is only created there.
		/// </summary>
		public void StopCurrentAnimation()
		{
			myAnimator.Stop();
		}

	}
}
