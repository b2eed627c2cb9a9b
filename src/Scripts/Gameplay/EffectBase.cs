using System;
using UnityEngine;

namespace TimeManagerEngine
{
	public class EffectBase : MonoBehaviour
	{
		public event Action OnFinishEffect;

		[SerializeField]
		private bool isCanFinishLevel; // the level may finish while it plays (effects that go on until stopped)

		public bool IsPlaying { get; private set; }

		public bool IsCanFinishLevel
		{
			get { return isCanFinishLevel || !IsPlaying; }
		}

		public virtual void Play()
		{
			IsPlaying = true;
		}

		public virtual void Stop()
		{
			if (!IsPlaying)
				return;

			IsPlaying = false;

			if (OnFinishEffect != null)
				OnFinishEffect();
		}
	}
}
