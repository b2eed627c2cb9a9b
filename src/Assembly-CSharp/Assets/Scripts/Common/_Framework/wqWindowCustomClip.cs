/*
 * Animates a window's show and hide by sampling wqCustomClip curves each frame in a coroutine. The
 * samples are added to the window's default position, scale and rotation, and alpha goes to a
 * tk2dOpacityAdapter when one is attached. Show and Hide pick one of four clips from the
 * IsAlternateAnims and IsReverse flags, and the start and finish callbacks bracket the coroutine.
 */
using UnityEngine;
using System.Collections;


namespace TimeManagerEngine
{
	public class wqWindowCustomClip : wqWindow
	{
		[SerializeField]
		private wqCustomClip animShowClip;
		[SerializeField]
		private wqCustomClip animHideClip;

		[SerializeField]
		private wqCustomClip animShowReverseClip;
		[SerializeField]
		private wqCustomClip animHideReverseClip;

		[SerializeField]
		private wqCustomClip altAnimShowClip;
		[SerializeField]
		private wqCustomClip altAnimHideClip;

		[SerializeField]
		private wqCustomClip altAnimShowReverseClip;
		[SerializeField]
		private wqCustomClip altAnimHideReverseClip;

		/// <summary>
		/// This is optional; without it only the transform animates.
		/// </summary>
		private tk2dOpacityAdapter opacityAdapter;

		protected override void Awake()
		{
			base.Awake();
			opacityAdapter = GetComponent<tk2dOpacityAdapter>();
		}

		/// <summary>
		/// Only the world z changes; x and y keep their place.
		/// </summary>
		public override void SetLayer(float layer)
		{
			Vector3 position = transform.position;
			position.z = layer;
			transform.position = position;
		}

		public override void Show()
		{
			base.Show();

			wqCustomClip animClip = null;
			if (IsAlternateAnims)
			{
				animClip = altAnimShowClip;
			}
			else
			{
				animClip = animShowClip;
			}

			// Reverse overrides the plain choice. With both flags the alternate reverse clip wins,
			// and with IsReverse alone the normal reverse clip is used. IsAlternateAnims alone
			// keeps the alternate clip.
			if (IsReverse && IsAlternateAnims)
			{
				animClip = altAnimShowReverseClip;
			}
			else if (IsReverse)
			{
				animClip = animShowReverseClip;
			}

			// With animation off or no clip assigned, no coroutine starts, and this class does not
			// call OnStartShow or OnFinishShow.
			if (IsAnimated && animClip != null)
			{
				// Stopping coroutines first cancels a hide or show still running, so two
				// animations never write the transform in the same frame.
				StopAllCoroutines();
				StartCoroutine(ShowWindow(animClip));
			}
		}

		public override void Hide()
		{
			base.Hide();

			wqCustomClip animClip = null;
			if (IsAlternateAnims)
			{
				animClip = altAnimHideClip;
			}
			else
			{
				animClip = animHideClip;
			}

			if (IsReverse && IsAlternateAnims)
			{
				animClip = altAnimHideReverseClip;
			}
			else if (IsReverse)
			{
				animClip = animHideReverseClip;
			}

			if (IsAnimated && animClip != null)
			{
				StopAllCoroutines();
				StartCoroutine(HideWindow(animClip));
			}
		}

		private IEnumerator ShowWindow(wqCustomClip animClip)
		{
			OnStartShow();

			Vector3 position = defaultPos;
			Vector3 scale = defaultScale;
			Vector3 rotation = defaultRotation;
			// Time advances before sampling, so the first frame samples at deltaTime, not 0. The
			// loop ends on the first frame whose time reaches MaxAnimTime; a 0.5 s clip at 60 fps
			// runs about 30 frames.
			float animTime = 0;

			while (!animClip.IsAnimFinished(animTime))
			{
				animTime += Time.deltaTime;

				position = defaultPos + animClip.GetPosition(animTime);
				scale = defaultScale + animClip.GetScale(animTime);
				rotation = defaultRotation + animClip.GetEulerAngles(animTime);

				transform.localPosition = position;
				transform.localScale = scale;
				transform.localEulerAngles = rotation;

				if (opacityAdapter != null)
				{
					// Only the colour's alpha comes from the clip.
					opacityAdapter.Opacity = new Color(0, 0, 0, animClip.GetAlphaValue(animTime));
				}

				yield return 0;
			}

			OnFinishShow();
		}

		private IEnumerator HideWindow(wqCustomClip animClip)
		{
			// This uses the same sampling as ShowWindow, so a hide clip must itself carry the
			// offsets that take the window away, such as a falling alpha.
			OnStartHide();
			Vector3 position = defaultPos;
			Vector3 scale = defaultScale;
			Vector3 rotation = defaultRotation;
			float animTime = 0;

			while (!animClip.IsAnimFinished(animTime))
			{
				animTime += Time.deltaTime;

				position = defaultPos + animClip.GetPosition(animTime);
				scale = defaultScale + animClip.GetScale(animTime);
				rotation = defaultRotation + animClip.GetEulerAngles(animTime);

				transform.localPosition = position;
				transform.localScale = scale;
				transform.localEulerAngles = rotation;

				if (opacityAdapter != null)
				{
					opacityAdapter.Opacity = new Color(0, 0, 0, animClip.GetAlphaValue(animTime));
				}

				yield return 0;

			}
			OnFinishHide();
		}
	}
}
