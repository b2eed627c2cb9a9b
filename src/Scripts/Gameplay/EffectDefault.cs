using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
	/// <summary>
	/// Plays the particle systems and animations of its object and children, and stops when they are all done;
	/// looping ones go on until Stop is called.
	/// </summary>
	public class EffectDefault : EffectBase
	{
		private ParticleSystem[] particleSystems = new ParticleSystem[0];
		private Animation[] animations = new Animation[0];

		public override void Play()
		{
			base.Play();

			particleSystems = GetComponentsInChildren<ParticleSystem>();
			animations = GetComponentsInChildren<Animation>();

			foreach (ParticleSystem _ps in particleSystems)
				_ps.Play();

			foreach (Animation _anim in animations)
				_anim.Play();

			StartCoroutine(EI_Playing());
		}

		public override void Stop()
		{
			if (!IsPlaying)
				return;

			StopAllCoroutines();

			foreach (ParticleSystem _ps in particleSystems)
				_ps.Stop();

			foreach (Animation _anim in animations)
				_anim.Stop();

			base.Stop();
		}

		IEnumerator EI_Playing()
		{
			bool isFinish = false;
			while (!isFinish)
			{
				yield return 0;

				isFinish = true;

				foreach (ParticleSystem _ps in particleSystems)
					if (_ps.isPlaying)
						isFinish = false;

				foreach (Animation _anim in animations)
					if (_anim.isPlaying)
						isFinish = false;
			}

			Stop();
		}
	}
}
