/*
 * Plays a building's looping animation as an ordered list of cycle parts. Play swaps its enable
 * and disable lists, hides the static renderer, subscribes to each part's events and starts part
 * 0. Each part's finished event starts the next part, wrapping to part 0 after the last one and
 * counting completed passes until repeatCount passes have run. StopImmediately undoes the toggles,
 * stops and unsubscribes every part, and raises event_finished. ToggleObject is the shared switch
 * both classes use for GameObjects, particle systems, renderers, colliders and other Behaviours.
 */
using System.Linq;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class BuildingAnimation : MonoBehaviour
	{
		/// <summary>
		/// Static building mesh, hidden while the animation plays and shown again on stop; both
		/// steps are skipped when it is null.
		/// </summary>
		public MeshRenderer render;
		public List<UnityEngine.Object> objectsToEnable;
		public List<UnityEngine.Object> objectsToDisable;
		public List<UnityEngine.Object> objectsToEnableAfterRepeat;		// for fsps
		public List<BuildingAnimationCyclePart> cycleParts;
		/// <summary>
		/// Number of full passes before stopping; -1 keeps looping until Stop is called elsewhere.
		/// </summary>
		public int repeatCount;
		public float delayBeforeStop = 0f;
		public event Action<BuildingAnimation> event_finished;

		[ContextMenu("Play")]
		public void Play()
		{
			ToggleObjects(objectsToEnable, true);
			ToggleObjects(objectsToDisable, false);
			DisableRender();
			// Resetting here makes a replay start again with the first after-repeat object.
			playedCount = 0;

			cycleParts.ForEach((a) =>
			{
				a.event_finished += CyclePartFinished;
				a.event_animEvent += EnableProduction;
			});
			// With an empty list nothing plays and no pass is ever counted.
			if(cycleParts.Count != 0)
				cycleParts[0].Play();
		}

		public void DisableRender()
		{
			if (render != null)
				render.enabled = false;
		}

		public void ActivateRender()
		{
			if (render != null)
				render.enabled = true;
		}

		/// <summary>
		/// Requires objectsToEnable to be non-empty with a GameObject as its first entry.
		/// </summary>
		public void Enable()
		{
			(objectsToEnable[0] as GameObject).gameObject.SetActive(true);
		}

		public void Stop()
		{
			// Deferred by delayBeforeStop seconds through Schedule.Action; StopImmediately does
			// the actual teardown.
			Schedule.Action(StopImmediately, delayBeforeStop, true);
		}

	    public void StopImmediately()
	    {
			ToggleObjects(objectsToEnable, false);
			ToggleObjects(objectsToDisable, true);
			ToggleObjects(objectsToEnableAfterRepeat, false);
			ActivateRender();
			
			// Unsubscribing here pairs with the subscriptions in Play, so a later Play does not
			// register the handlers twice.
			cycleParts.ForEach((a) => { 
				a.Stop(); 
				a.event_finished -= CyclePartFinished;
				a.event_animEvent -= EnableProduction;
			});

			if (event_finished != null)
				event_finished(this);
	    }

		/// <summary>
		/// Completed passes over all cycle parts, also used as the index into
		/// objectsToEnableAfterRepeat.
		/// </summary>
		int playedCount = 0;

		// check endless cycle
		// increment playedCount
		// stop
		// play next cycle part
		private void CyclePartFinished(BuildingAnimationCyclePart part)
		{
			int ind = cycleParts.IndexOf(part);
			// Only the last part closes a pass. With three parts and repeatCount 2, finishing part
			// 2 the first time enables after-repeat item 0, sets playedCount to 1 and restarts
			// part 0; the second time it enables item 1, reaches 2 and stops. Only a positive
			// repeatCount can match after the increment.
			if(ind == cycleParts.Count - 1) {

				if(playedCount < objectsToEnableAfterRepeat.Count) {
					ToggleObject(objectsToEnableAfterRepeat[playedCount], true);
				}
				playedCount++;

				if (repeatCount != -1)
				{
					if(playedCount == repeatCount)
					{
						Stop();
						return;
					}
				}

				// Set to -1 so the shared Play call below wraps around to part 0.
				ind = -1;
			}

			cycleParts[ind + 1].Play();
		}

		public void EnableProduction(BuildingAnimationCyclePart part)
		{
			// Uses the same index as the end-of-pass step, so this pass's object appears as soon
			// as a part fires an unnamed frame event.
			if(playedCount < objectsToEnableAfterRepeat.Count) {
				ToggleObject(objectsToEnableAfterRepeat[playedCount], true);
			}
		}

		private void ToggleObjects(List<UnityEngine.Object> objects, bool isEnabled)
		{
			objects.ForEach((a) =>
			{ 
				ToggleObject(a, isEnabled);
			});
		}

		public static void ToggleObject(UnityEngine.Object obj, bool isEnabled)
		{
			// Renderer and Collider are not Behaviours, so they need their own branches; anything
			// else must be a Behaviour, or the final cast gives null and throws.
			if (obj == null) return;

			if (obj is GameObject)
			{
				(obj as GameObject).SetActive(isEnabled);
				return;
			}

			if (obj is ParticleSystem)
			{
				if (isEnabled)
					(obj as ParticleSystem).Play();
				else
					(obj as ParticleSystem).Stop();
				return;
			}

			if (obj is Renderer)
			{
				(obj as Renderer).enabled = isEnabled;
				return;
			}

			if (obj is Collider)
			{
				(obj as Collider).enabled = isEnabled;
				return;
			}

			(obj as Behaviour).enabled = isEnabled;
		}

		private void Update()
		{
			cycleParts.Where((a)=> {
				return a.isPlaying;
			}).Do((a) => {
				a.Update();
			});
		}
	}

	[Serializable]
	public class BuildingAnimationCyclePart
	{
		[Serializable]
		public class ObjectEnabledByTrigger
		{
			public string name;
			public int info_int;
			public UnityEngine.Object obj;
		}

		public float delay;
		public List<tk2dSpriteAnimator> anims;
		public List<Animation> legacyAnims;
		public List<AnimationClip> legacyAnims_clips;
		public List<UnityEngine.Object> objectsToEnable;
		public List<ObjectEnabledByTrigger> objectsToEnableByTriggers;
		/// <summary>
		/// True from Play onward, including the delay before the part starts; isStarted becomes
		/// true only when the scheduled PlayImmediately runs.
		/// </summary>
		public bool isPlaying { get; private set; }
		private bool isStarted;
		public event Action<BuildingAnimationCyclePart> event_finished;
		public event Action<BuildingAnimationCyclePart> event_animEvent;

		private bool isClipFinished = false;
		private bool isAnimsFinished = false;

		public void Play()
		{
			isPlaying = true;
			Schedule.Action(PlayImmediately, delay, true);
		}

		public void Stop()
	    {
			objectsToEnable.ForEach((a) => {
				BuildingAnimation.ToggleObject(a, false);
			});
			Reset();
		}

		private void PlayImmediately()
		{
			isStarted = true;

			objectsToEnable.ForEach((a) => {
				BuildingAnimation.ToggleObject(a, true);
			});
		}

		private void HandleAnimationFinished(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
		{
		}

		private void HandleAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int curFrame)
		{
			// A frame with no event name raises event_animEvent, which BuildingAnimation uses to
			// enable the current pass's object. A named frame restarts the particle system of the
			// first trigger whose name matches.
			string eventName = clip.frames[curFrame].eventInfo;
			if (string.IsNullOrEmpty(eventName))
			{
				if (event_animEvent != null)
					event_animEvent(this);
				return;
			}

			var trigger = objectsToEnableByTriggers.FirstOrDefault((a) => {
				return a.name == eventName;
			});
			if (trigger != null && trigger.obj is ParticleSystem)
			{
				var par = (trigger.obj as ParticleSystem);
				// Stopping first makes Play start the effect over even if it is already playing.
				par.Stop();
				par.Play();
			}
		}

		private void Finish()
		{
			// Objects are disabled and flags cleared before listeners run, so a listener that
			// starts the next part sees this one idle.
			Stop();
			if (event_finished != null)
				event_finished(this);
		}

		public void Update()
		{
			if (!isPlaying)
	            return;

			if (!isStarted)
				return;
		}

		public void Reset()
		{
	        isPlaying = false;
			isStarted = false;

			anims.ForEach((a) =>
	        {
	        });
		}
	}
}
