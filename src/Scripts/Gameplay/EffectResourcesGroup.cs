/*
 * Spawns one resource popup for each resource kind with a positive amount, half a second apart,
 * and then stops itself. Each popup is created through the effect manager with the given type,
 * receives the resource icon and amount text, and is moved to the object position while keeping
 * its own depth.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class EffectResourcesGroup : EffectBase
	{
		public void Play( ResourcesAmount res, Vector3 objPos, EffectType type )
		{
			Play();

			StartCoroutine( EI_LoadingEffect( res, objPos, type ) );
		}

		IEnumerator EI_LoadingEffect( ResourcesAmount res, Vector3 objPos, EffectType type )
		{
			EffectBase effect;
			EffectResource effectRes;
			Vector3		iconPos;

			for(int i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
				if( res[i]>0 )
				{
					effect    = EffectManager.I.CreateEffect( type );
					effectRes = effect.gameObject.GetComponent<EffectResource>();

					effectRes.icon.SetIcon( (ResourceType)i );
					effectRes.value.text = "" + res[i];
					// Fall-down effects show the amount with a minus sign, so 5 becomes "-5";
					// every other type shows it unsigned.
					if(type == EffectType.kEffect_FallDownResource)
						effectRes.value.text = "-" + res[i];
					effectRes.value.Commit();

					iconPos = objPos;
					iconPos.z = effect.transform.position.z;
					effect.transform.position = iconPos;

					// The wait follows only a resource that was shown, so kinds with a zero amount
					// add no delay.
					yield return new WaitForSeconds(0.5f);
				}

			Stop();
		}
	}
}
