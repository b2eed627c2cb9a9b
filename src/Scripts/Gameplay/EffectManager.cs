/*
 * Keeps one prefab per effect kind, instantiates it on request and tracks every created effect
 * until it stops playing. Start fills prefabsList in a fixed order, and each CreateEffect overload
 * indexes that list by the integer value of the EffectType, so the order of the adds has to line
 * up with those values. Update destroys the objects of effects that are no longer playing.
 * CanFinishLevel reports whether every tracked effect allows the level to end.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class EffectManager : wqLocalSingletonBehaviour<EffectManager>
	{
		public GameObject effectFinishLevel;
		public GameObject effectBuildingEnd;
		public GameObject effectBuildingLevelUp;
		public GameObject effectBuildingLoop;
		public GameObject effectStoneDestruction;
		public GameObject effectWoodDestruction;
		public GameObject effectWorkSpark;
		public GameObject effectFallDownResource;
		public GameObject effectFlyUpResurces;
		public GameObject effectResourceGroup;
		public GameObject effectFarmGrow;
		public GameObject effectItemFly;
		public GameObject effectSeed;
		public GameObject effectCommonMagic;
		public GameObject effectBoostAvailable;
		public GameObject effectButterflies;

		/// <summary>
		/// These are scratch fields that every CreateEffect call overwrites, so they hold only the
		/// most recently created effect.
		/// </summary>
		GameObject 	   effectObj;
		EffectBase	   effect;

		List<GameObject> prefabsList = new List<GameObject>();
		List<EffectBase> effectsList = new List<EffectBase>();

		void Start()
		{
			prefabsList.Add( effectFinishLevel );
			prefabsList.Add( effectBuildingEnd );
			prefabsList.Add( effectBuildingLevelUp );
			prefabsList.Add( effectBuildingLoop );
			prefabsList.Add( effectStoneDestruction );
			prefabsList.Add( effectWoodDestruction );
			prefabsList.Add( effectWorkSpark );
			prefabsList.Add( effectFallDownResource );
			prefabsList.Add( effectFlyUpResurces );
			prefabsList.Add( effectResourceGroup );
			prefabsList.Add( effectFarmGrow );
			prefabsList.Add( effectItemFly );
			prefabsList.Add( effectSeed );
			prefabsList.Add( effectCommonMagic );
			prefabsList.Add( effectBoostAvailable );
			prefabsList.Add( effectButterflies );
		}

		void	Update()
		{
			// The index advances only when nothing was removed, because RemoveAt shifts the next
			// effect into slot i. Effects created without autoplay are removed here as well if
			// IsPlaying is still false when Update runs.
			for(int i = 0; i < effectsList.Count; )
				if( !effectsList[i].IsPlaying )
				{
					Destroy( effectsList[i].gameObject );
					effectsList.RemoveAt(i);
				}
				else
					i++;
		}

		public EffectBase		CreateEffect(EffectType type, bool isAutoPlay = true)
		{
			// The prefab keeps its own position. It has to carry an EffectBase component, because
			// the result is used without a null check.
			effectObj = GameObject.Instantiate( prefabsList[(int)type] );
			effect    = effectObj.GetComponent<EffectBase>();

			effectsList.Add( effect );

			if(isAutoPlay)
				effect.Play();

			return effect;
		}

		public EffectBase		CreateEffect(EffectType type, Transform parent, bool isAutoPlay = true)
		{
			effectObj = GameObject.Instantiate( prefabsList[(int)type] );
			effect    = effectObj.GetComponent<EffectBase>();

			// Assigning transform.parent keeps the effect's current world position.
			if(parent!=null)
				effect.transform.parent = parent;

			effectsList.Add( effect );

			if(isAutoPlay)
				effect.Play();

			return effect;
		}

		public EffectBase		CreateEffect(EffectType type, Vector3 worldPos, Transform parent = null, bool isAutoPlay = true)
		{
			// The effect is spawned at worldPos first, so the later reparenting keeps it at that
			// world position.
			effectObj = GameObject.Instantiate( prefabsList[(int)type], worldPos, Quaternion.identity );
			effect    = effectObj.GetComponent<EffectBase>();

			if(parent!=null)
				effect.transform.parent = parent;

			effectsList.Add( effect );

			if(isAutoPlay)
				effect.Play();

			return effect;
		}

		public bool				CanFinishLevel()
		{
			// An empty list yields true, and a single effect with IsCanFinishLevel false blocks
			// the level from ending.
			for(int i = 0; i < effectsList.Count; i++)
				if( !effectsList[i].IsCanFinishLevel )
					return false;

			return true;
		}
	}
}
