/*
 * Starts every assigned particle system when the effect plays, polls each frame until none is
 * still playing, waits a further tenth of a second and then stops the effect through the base
 * class.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class EffectFinishLevel : EffectBase
	{
		public ParticleSystem[] particleSystems;

		public override void Play ()
		{
			base.Play ();

			foreach(ParticleSystem _ps in particleSystems)
				_ps.Play ();

			StartCoroutine (EI_Playing ());
		}

		IEnumerator EI_Playing()
		{
			bool isFinish = false;
			while(!isFinish)
			{
				// The pass assumes the effect is finished until it finds a system that is still
				// playing, so an empty array ends the loop on its first pass.
				isFinish = true;

				foreach(ParticleSystem _ps in particleSystems)
					if(_ps.isPlaying)
					{
						isFinish = false;
						break;
					}

				yield return 0;
			}

			yield return new WaitForSeconds(0.1f);

			Stop();
		}

	}
}
