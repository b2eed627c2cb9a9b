// The studio's zooming map camera (its shared kit).
using DG.Tweening;
using UnityEngine;

namespace priritor_Kit
{
	// No pinch input here; FullZoomOut tweens the tk2dCamera's ZoomFactor (this object's, if none is set).
	public class PinchToZoomCamera2DTK : MonoBehaviour
	{
		public tk2dCamera targetCamera;
		public float fullZoomOutFactor = 1f;

		public void FullZoomOut(float duration, TweenCallback onCompleteCallback)
		{
			if (targetCamera == null) targetCamera = GetComponent<tk2dCamera>();
			float zoom = targetCamera != null ? targetCamera.ZoomFactor : fullZoomOutFactor;
			DOTween.To(() => zoom, z => { zoom = z; if (targetCamera != null) targetCamera.ZoomFactor = z; }, fullZoomOutFactor, duration)
				.SetEase(Ease.InOutCubic).OnComplete(onCompleteCallback);
		}
	}
}
