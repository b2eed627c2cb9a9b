/*
 * Receives animation events on the wizard model and relays them to the Wizard, adding the cast
 * sound.
 */
using UnityEngine;

#pragma warning disable 0649

namespace TimeManagerEngine
{
	public class WizardAnimationEvents : MonoBehaviour 
	{
		public Wizard target;
		
		public void SpawnCastEffect()
		{
			target.SpawnCastEffect();

			AudioManager.I.PlaySound(AudioClipId.sound_druid_cast);
		}

		public void CastEffectEnded()
		{
			target.CastEffectEnded();
		}
	}
}
