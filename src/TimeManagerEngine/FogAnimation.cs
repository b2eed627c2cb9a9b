/*
 * Drives a fog sprite's alpha and scale from two shared curves, each played forward and backward
 * in turn; each Vector3 packs time, direction and speed.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class FogAnimation : MonoBehaviour {
		public tk2dBaseSprite sprite;
		
		[Tooltip("x -- curTime\ny -- sign\nz -- time scale")]
		[SerializeField] private Vector3 alphaTimeInfo;
		[Tooltip("x -- curTime\ny -- sign\nz -- time scale")]
		[SerializeField] private Vector3 scaleTimeInfo;
		
		private wqCustomClip clip_alpha;
		private wqCustomClip clip_scale;
		
		void OnEnable() {
			clip_alpha = ObjectsManager.I.clip_fog_alpha;
			clip_scale = ObjectsManager.I.clip_fog_scale;

			ResetTimeInfo(ref alphaTimeInfo);
			ResetTimeInfo(ref scaleTimeInfo);

			if(sprite == null) {
				sprite = GetComponent<tk2dBaseSprite>();
				if(sprite == null) {
					this.enabled = false;
					return;
				}
			}
		}

		void OnDisable() {
		
		}

		void Update () {
			if(clip_alpha != null) {
				sprite.alpha = clip_alpha.GetAlphaValue(alphaTimeInfo.x);
				IncCurTime(ref alphaTimeInfo, clip_alpha);
			}
			if(clip_scale != null) {
				sprite.scale = clip_scale.GetScale(scaleTimeInfo.x);
				IncCurTime(ref scaleTimeInfo, clip_scale);
			}
		}
		
		/// <summary>
		/// Ping-pong step: time below zero restarts forward, and time past the clip end clamps to
		/// MaxAnimTime and reverses. With z at 2 and deltaTime at 0.1, x moves 0.2 per frame.
		/// </summary>
		void IncCurTime(ref Vector3 timeInfo, wqCustomClip clip)
		{
			if(timeInfo.x < 0) {
				timeInfo.x = 0;
				timeInfo.y = 1;
			}
			if(clip.IsAnimFinished(timeInfo.x)) {
				timeInfo.x = clip.MaxAnimTime;
				timeInfo.y = -1;
			}
			timeInfo.x += Time.deltaTime * timeInfo.z * timeInfo.y;
		}
		
		void ResetTimeInfo(ref Vector3 timeInfo)
		{
			timeInfo.x = 0;
			timeInfo.y = 1;
			// A zero speed from the inspector becomes 1 so the time does not stay fixed.
			if(Mathf.Approximately(timeInfo.z, 0)) {
				timeInfo.z = 1;
			}
		}

	}
}
