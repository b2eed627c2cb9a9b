/*
 * Runs a window's show and hide as a cycle of flags: Show and Hide clear IsShowed and IsHidden and
 * set IsAnimatePlaying, then call the OnStart and OnFinish hooks. The hooks run at once when
 * IsAnimated is off, and at the end of the frame otherwise. OnFinishShow and OnFinishHide end the
 * cycle, so overrides of them must call the base. Awake stores the local position, scale and
 * rotation for subclasses.
 */
using UnityEngine;
using System.Collections;


namespace TimeManagerEngine
{
	public class wqWindow : MonoBehaviour
	{
		[SerializeField]
		private string windowName;
		[SerializeField]
		private bool isAlternateAnims;

		private bool isShowed;
		private bool isHidden;
		private bool isAnimatePlaying;
		private bool isAnimated = true;
		private bool isReverse;

		protected Vector3 defaultPos;
		protected Vector3 defaultScale;
		protected Vector3 defaultRotation;

		public string WindowName
		{
			get { return windowName; }
			set { windowName = value; }
		}

		public bool IsShowed
		{
			get { return isShowed; }
		}

		public bool IsHidden
		{
			get { return isHidden; }
		}

		public bool IsAnimatePlaying
		{
			get { return isAnimatePlaying; }
		}

		public bool IsAnimated
		{
			get { return isAnimated; }
			set { isAnimated = value; }
		}

		public bool IsReverse
		{
			get { return isReverse; }
			set { isReverse = value; }
		}

		public bool IsAlternateAnims
		{
			get { return isAlternateAnims; }
		}

		protected virtual void Awake()
		{
			defaultPos = transform.localPosition;
			defaultScale = transform.localScale;
			defaultRotation = transform.localEulerAngles;
		}

		public virtual void SetLayer(float layer)
		{
			// Only the world z changes; x and y stay.
			Vector3 position = transform.position;
			position.z = layer;
			transform.position = position;
		}

		public virtual void Show()
		{
			// Both end flags are cleared, so during the cycle the window is neither showed nor
			// hidden.
			isShowed = false;
			isHidden = false;
			isAnimatePlaying = true;

			if (!IsAnimated)
			{
				OnStartShow();
				OnFinishShow();
				return;
			}

			//an animated subclass stops this (StopAllCoroutines) and plays its own clip
			StartCoroutine(ShowWithoutClip());
		}

		public virtual void Hide()
		{
			isShowed = false;
			isHidden = false;
			isAnimatePlaying = true;

			if (!IsAnimated)
			{
				OnStartHide();
				OnFinishHide();
				return;
			}

			//an animated subclass stops this (StopAllCoroutines) and plays its own clip
			StartCoroutine(HideWithoutClip());
		}

		private IEnumerator ShowWithoutClip()
		{
			// IsAnimatePlaying stays true until the end of the current frame.
			yield return new WaitForEndOfFrame();
			OnStartShow();
			OnFinishShow();
		}

		private IEnumerator HideWithoutClip()
		{
			yield return new WaitForEndOfFrame();
			OnStartHide();
			OnFinishHide();
		}

		protected virtual void OnStartShow()
		{
		}

		protected virtual void OnFinishShow()
		{
			// A finished show leaves IsHidden false, and a finished hide leaves IsShowed false.
			isAnimatePlaying = false;
			isShowed = true;
		}

		protected virtual void OnStartHide()
		{
		}

		protected virtual void OnFinishHide()
		{
			isAnimatePlaying = false;
			isHidden = true;
		}
	}
}
