/*
 * Runs a timed production loop for a building and spawns its product object when each cycle ends.
 * Each frame, Update asks ShouldProduce whether a cycle may start and, if so, starts the playAnim
 * coroutine. That coroutine counts game time up to the production time, faster when a humorist is
 * assigned. It then calls OnProductionFinished, which launches a flying-item effect, and that
 * effect's callback, OnItemFlyFinish, instantiates the product. The product field and
 * isProductionAnimationPlaying are shared across these steps, and together they stop a new cycle
 * from starting while an item is in flight or still standing at the building.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
	public class ProductionBuilding : BaseBuilding
	{
		/// <summary>
		/// Raised from OnProductionFinished after the fly effect is launched, so it does not fire
		/// when the building is destroyed.
		/// </summary>
		public event Action productCreated_event;

		/// <summary>
		/// Set by OnItemFlyFinish to the spawned item; while it is non-null, ShouldProduce returns
		/// false and no new cycle starts.
		/// </summary>
		public BaseObject product;
		public ResourceType product_type;

		public Humorist CurrentHumorist
		{
			get => m_CurrentHumorist;
			// Shows the active icon when a humorist is present; on an altar the plain icon shows
			// the opposite state.
			set
			{
				m_CurrentHumorist = value;
				if ( m_ActiveHumoristIcon ) m_ActiveHumoristIcon.SetActive( m_CurrentHumorist != null );
				if ( IsAltar ) m_HumoristIcon.SetActive( m_CurrentHumorist == null );
			}
		}

		public GameObject m_HumoristIcon;
		public GameObject m_ActiveHumoristIcon;
		/// <summary>
		/// True from the start of playAnim until OnItemFlyFinish spawns the product or an altar
		/// cycle aborts, so it also covers the time the item is flying.
		/// </summary>
		protected bool isProductionAnimationPlaying = false;

		private Humorist m_CurrentHumorist;
		private bool isActive = true;
		private bool destroyed = false;
		/// <summary>
		/// Consumed by the next playAnim iteration, which jumps straight to the end of the current
		/// cycle.
		/// </summary>
		public bool forceProduce = false;
		private Coroutine coroutine;

		/// <summary>
		/// Runs OnProductionFinished, so any pending item is still launched unless the building is
		/// destroyed, then disables clicks through the mesh collider.
		/// </summary>
		public void StopProduction()
		{
			isActive = false;
			if ( coroutine != null ) StopCoroutine( coroutine );
			OnProductionFinished();

			if ( workAnimator )
			{
				workAnimator.StopImmediately();
			}
			else if ( workAnim )
			{
				workAnim.StopImmediately();
			}

			GetComponent<MeshCollider>().enabled = false;
		}

		public void StartProduction()
		{
			isActive = true;
			GetComponent<MeshCollider>().enabled = true;
		}

		/// <summary>
		/// Multiplies elapsed game time in playAnim once all workers have arrived.
		/// </summary>
		public float HumoristBoostScale => CurrentHumorist == null ? 1f : 2f;

		public override void Init( ObjectType objType )
		{
			base.Init( objType );
			isProductionAnimationPlaying = false;

			// Mill, sawmill, quarry and mine each switch to the sprite named after the current one
			// plus "_snow" when the player's snow flag is 1.
			if ( IsMill )
			{
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				string spriteName = sprite.CurrentSprite.name;
				if ( Player.I.snow == 1 ) sprite.SetSprite( spriteName + "_snow" );
			}

			if ( IsSawmill )
			{
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				string spriteName = sprite.CurrentSprite.name;
				if ( Player.I.snow == 1 ) sprite.SetSprite( spriteName + "_snow" );
			}

			if ( IsQuarry )
			{
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				string spriteName = sprite.CurrentSprite.name;
				if ( Player.I.snow == 1 ) sprite.SetSprite( spriteName + "_snow" );
			}

			if ( IsMine )
			{
				tk2dSprite sprite = GetComponent<tk2dSprite>();
				string spriteName = sprite.CurrentSprite.name;
				if ( Player.I.snow == 1 ) sprite.SetSprite( spriteName + "_snow" );
			}
		}

		public void ForceProduce()
		{
			forceProduce = true;
		}

		public override bool DeInit( bool destroy = false, float destroyDelay = 0 )
		{
			destroyed = true;
			return base.DeInit( destroy, destroyDelay );
		}

		private void Main()
		{
			if ( m_HumoristIcon )
			{
				var action = wqLocalSingletonBehaviour<GameLogicManager>.I.GetAvailableAction( this, true );
				m_HumoristIcon.SetActive( action != ActionType.Act_Obj_Upgrade && HumoristExists() );
			}
		}

		protected override void Update()
		{
			base.Update();

			// Any previous cycle coroutine is stopped before a new one starts, so at most one
			// runs.
			if ( ShouldProduce() )
			{
				if ( coroutine != null ) StopCoroutine( coroutine );
				coroutine = StartCoroutine( playAnim() );
			}
		}

		protected virtual bool ShouldProduce()
		{
			// Game time must be moving (scale above 0), and StopProduction must not have cleared
			// isActive.
			return product == null && isProductionAnimationPlaying == false && AppTimer.Instance.gameTimeScale > 0f && isActive;
		}

		protected virtual IEnumerator playAnim()
		{
			isProductionAnimationPlaying = true;
			int time = GetProductionTime();
			// A production time of 0 is treated as 10.
			if ( time == 0 )
			{
				time = 10;
			}

			if ( workAnimator )
			{
				workAnimator.Play();
			}
			else if ( workAnim )
			{
				workAnim.Play();
			}

			float passedTime = 0;
			bool giveResource = true;
			// Example: time 10, humorist assigned and all workers present, so each frame adds
			// 2×gameDTime and the cycle ends after 5 game seconds.
			while ( passedTime < time )
			{
				if ( forceProduce )
				{
					passedTime = time;
					forceProduce = false;
				}

				// An altar that loses its humorist ends the cycle with no product and frees the
				// next cycle immediately.
				if ( IsAltar && CurrentHumorist == null )
				{
					giveResource = false;
					isProductionAnimationPlaying = false;
					break;
				}

				if ( !IsAllWorkersArrived ) passedTime += wqGlobalSingletonBehaviour<AppTimer>.I.gameDTime;
				else passedTime += wqGlobalSingletonBehaviour<AppTimer>.I.gameDTime * HumoristBoostScale;

				yield return true;

				// The work animation is restarted whenever it has finished, so it loops for the
				// whole cycle.
				if ( workAnimator && workAnimator.IsPlaying == false )
				{
					workAnimator.Play();
				}
				else if ( workAnim )
				{
					if ( workAnim.cycleParts.Any( a => a.isPlaying ) == false )
					{
						workAnim.Play();
					}
				}
			}

			if ( giveResource )
			{
				OnProductionFinished();
			}

			if ( workAnimator )
			{
				workAnimator.StopImmediately();
			}
			else if ( workAnim )
			{
				workAnim.StopImmediately();
			}

			coroutine = null;
		}

		protected virtual int GetProductionTime()
		{
			return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetProductionTime( ObjectType );
		}

		[ContextMenu( "PRODUCE" )]
		protected virtual void OnProductionFinished()
		{
			ObjectType resType = GetResType();
			AudioManager.I.PlaySound( GetAudioClipId(), 0f );

			// A zero spawnPoint offset means a random work point's visual position is used;
			// otherwise the offset is taken from the building position.
			Vector3 spawnPnt = Mathf.Approximately( spawnPoint.x, 0 ) && Mathf.Approximately( spawnPoint.y, 0 ) && Mathf.Approximately( spawnPoint.z, 0 ) ? workPoints.RandomElement().visualPoint.position : transform.position + spawnPoint;
			spawnPnt.z -= 20;

			// The sound plays even when the building is destroyed, but no effect or event follows.
			if ( destroyed )
			{
				return;
			}
			var item = EffectManager.I.CreateEffect( EffectType.kEffect_ItemFly, spawnPnt, null, false );
			EffectItemFly effect = item.gameObject.GetComponent<EffectItemFly>();
			effect.OnFinishEffect += () => OnItemFlyFinish( resType );
			effect.Play( transform.position, spawnPnt, resType );

			if ( productCreated_event != null )
			{
				productCreated_event();
			}
		}

		protected virtual ObjectType GetResType()
		{
			// Requires an ObjectType member with the same name as product_type; otherwise
			// Enum.Parse throws ArgumentException.
			return (ObjectType)Enum.Parse( typeof( ObjectType ), product_type.ToString() );
		}

		protected virtual void OnItemFlyFinish( ObjectType resType )
		{
			if ( destroyed ) return;

			GameObject prefab = wqLocalSingletonBehaviour<ObjectsManager>.I.GetPrefab( resType );

			Vector3 spawnPnt = Mathf.Approximately( spawnPoint.x, 0 ) && Mathf.Approximately( spawnPoint.y, 0 ) && Mathf.Approximately( spawnPoint.z, 0 ) ? workPoints.RandomElement().visualPoint.position : transform.position + spawnPoint;
			spawnPnt.z -= 9.5f;

			// The product is parented to the building and registered in the global objects list.
			GameObject m_NewObject = Instantiate( prefab, spawnPnt, Quaternion.identity );
			m_NewObject.transform.parent = transform;

			product = m_NewObject.GetComponent<BaseObject>();
			product.ObjectID = Mathf.Abs( m_NewObject.GetHashCode() );

			product.ObjectPathPoint = ObjectPathPoint;
			product.Init( resType );

			if ( m_CurrentHumorist != null )
			{
				product.RewardMultiplier = 2;
			}

			( product as Obstacle ).creator = ObjectType;
			wqLocalSingletonBehaviour<ObjectsManager>.I.objectsList.Add( product );

			// Clearing this flag together with product being set leaves ShouldProduce false until
			// product becomes null.
			isProductionAnimationPlaying = false;
		}

		protected virtual AudioClipId GetAudioClipId()
		{
			switch ( product_type )
			{
				case ResourceType.Res_Food: return AudioClipId.sound_produce_food;
				case ResourceType.Res_Wood: return AudioClipId.sound_produce_wood;
				case ResourceType.Res_Stone: return AudioClipId.sound_produce_stone;
				case ResourceType.Res_Gem: return AudioClipId.sound_produce_crystal;
				default: return AudioClipId.music_main_menu;
			}
		}

		/// <summary>
		/// True when any House has humorist workers or any BuildingArea is set to build the
		/// humorist house.
		/// </summary>
		private bool HumoristExists()
		{
			var houses = FindObjectsOfType<House>();
			foreach ( House house in houses )
			{
				if ( house.workerType == ResourceType.Res_Humorist )
				{
					return true;
				}
			}

			var buildingAreas = FindObjectsOfType<BuildingArea>();
			foreach ( var area in buildingAreas )
			{
				if ( area.objToBuild == TimeManagerEngine.ObjectType.Obj_HumoristHouse01 )
				{
					return true;
				}
			}
			return false;
		}
	}
}
