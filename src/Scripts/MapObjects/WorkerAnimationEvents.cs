/*
 * Receives animation events on the worker model and relays them to the Worker, adding the matching
 * tool or farming sound. WaterHitFinished ends the open-ended work loop through needToStopWork.
 */
using UnityEngine;

#pragma warning disable 0649

namespace TimeManagerEngine
{
	public class WorkerAnimationEvents : MonoBehaviour 
	{
		public Worker target;

		public void WaterHitFinished()
		{
			target.WaterHitFinished();
		}
		
		public void Spawn_PickEffect()
		{
			target.Spawn_PickEffect();

			AudioManager.I.PlaySound(AudioClipId.sound_worker_mine);
		}

		public void Spawn_HummerEffect()
		{
			target.Spawn_HummerEffect();

			AudioManager.I.PlaySound(AudioClipId.sound_worker_build);
		}
		
		public void Spawn_AxeEffect()
		{
			target.Spawn_AxeEffect();

			AudioManager.I.PlaySound(AudioClipId.sound_worker_cut);
		}
		
		public void Spawn_TakeEffect()
		{
			AudioManager.I.PlaySound(AudioClipId.sound_farming_resources);
		}
	}
}
