/*
 * BaseObject is the shared MonoBehaviour base for placed map objects such as buildings, obstacles,
 * enemy units and resources. Init stores the object type, picks the sprite through UpdateSprite
 * and GetSpriteName, creates a child fake work point, and can register the object as a task. Each
 * DeInit call applies one type-specific stage of removal: it swaps sprites, disables the collider
 * and can schedule DestroySelf. The integer fields additionalInfo_1 and additionalInfo_2 are
 * shared by all of these as stage counters or variant selectors. HasStagesLeft reads them to
 * decide whether the object stays on its PathPoint, so Init must run before DeInit.
 */
using DDay;
using UnityEngine;
using TimeManagerEngine;
using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
	public class BaseObject : MonoBehaviour
	{
		// количество "драконьих слёз" за картошку
		public int RewardMultiplier
		{
			get { return m_RewardMultiplier; }
			set
			{
				if (value <= 0)
				{
					value = 1;
				}

				m_RewardMultiplier = value;
			}
		}

		public System.Action tutorial7Action;

		[Header("BaseObject Fields")]
		public tk2dSpriteCollectionData objectsAtlas;//атлас объекта
		public tk2dBaseSprite spriteObject; //спрайт объекта

		public tk2dUIItem uiItem;

		private int objectID; //id из списка всех объектов в ObjectsManager
		[SerializeField]
		private ObjectType objectType; //тип объекта

        /// <summary>
        /// Serves as a stage counter for multi-stage obstacles, or as a left/right or disabled
        /// selector in GetSpriteName, depending on the type. For some types DeInit counts it down
        /// one step per call.
        /// </summary>
        public int additionalInfo_1;
		/// <summary>
		/// Serves as the variant index for portals and water columns, and as the stage counter for
		/// Bridge02 and Bridge03.
		/// </summary>
		[HideInInspector]public int additionalInfo_2;
		/// <summary>
		/// When this equals 1, Init registers the object as a task (see Init).
		/// </summary>
		[HideInInspector]public int additionalInfo_3;

		/// <summary>
		/// This is an offset from transform.position, not a world position, as OnDrawGizmos shows.
		/// </summary>
		public Vector3 spawnPoint; //точка спавна объекта
		protected PathPoint objectPathPoint; //PathPoint к которому привязан объект
		
		[NonSerialized] public ActionType currentAction_passive; //текущее действие ( удар, строительство, сломан, закончен, уничтожен )

		public WorkPoint fakeWorkPoint;

		public bool showSpawnPoint;

		#region Properties
		//ID
		public int ObjectID
		{
			get { return objectID; }
			set { objectID = value; }
		}

		//тип
		public ObjectType ObjectType
		{
			get { return objectType; }
			set { objectType = value; }
		}

		//PathPoint объекта
		public PathPoint ObjectPathPoint
		{
			get
			{
				return objectPathPoint;
			}
			// OnPathPointChanged runs only when the reference actually changes. The membership
			// check runs on every set and adds the object to the new point's list only if it is
			// missing, so assigning the same point twice creates no duplicate. Assigning null, or
			// a new point, leaves the object in the old point's list.
			set
			{
				if (objectPathPoint != value)
				{
					objectPathPoint = value;

					OnPathPointChanged();
				}

				if (objectPathPoint != null && !ObjectPathPoint.PointObjects.Contains(this))
				{
					objectPathPoint.PointObjects.Add(this);
				}
			}
		}
		#endregion

        private DDTutorialEventManager dDTutorialEventManager;

		/// <summary>
		/// When showSpawnPoint is set (Init sets it for obstacle units), this draws a red sphere of
		/// radius 10 at the spawn offset. It then restores the previous gizmo color so later gizmo
		/// drawing is unaffected.
		/// </summary>
		protected virtual void OnDrawGizmos()
		{
			if(showSpawnPoint)
			{
				Color backColor = Gizmos.color;
			
				Gizmos.color = Color.red;

				Gizmos.DrawSphere(transform.position + spawnPoint, 10.0f);

				Gizmos.color = backColor;
			}
		}

		/// <summary>
		/// This is an empty hook; subclasses override it to react when the ObjectPathPoint setter
		/// assigns a different point.
		/// </summary>
		protected virtual void OnPathPointChanged()
		{
		}

		//переопределяемый метод инициализации объекта
        public virtual void Init(ObjectType objType)
		{
			dDTutorialEventManager = GameObject.FindObjectOfType<DDTutorialEventManager>();

				this.objectType = objType;

			if (GameConsts.IsObstacleUnit(objType))
			{
				showSpawnPoint = true;
			}



			if (IsHouse)
			{
                if(gameObject.GetComponent<DDay.DDBonfireFire>() != null)
                {
					DDay.DDBonfireFire fire = gameObject.GetComponent<DDay.DDBonfireFire>();
					fire.Init();
                }
			}
            
			//меняем спрайт на правильный
			UpdateSprite();

			// This creates a child transform at the object's own origin, which
			// GetClosestFreeWorkPoint returns unless a subclass overrides it. Each call to Init
			// creates another such child.
			fakeWorkPoint = new WorkPoint();
			fakeWorkPoint.visualPoint = new GameObject("fakeWorkPoint").transform;
			fakeWorkPoint.visualPoint.parent = transform;
			fakeWorkPoint.visualPoint.localPosition = Vector3.zero;


            //обработка игровой логики для повышения сложности
			if (additionalInfo_3 == 1)
			{
				// additionalInfo_1 is passed to the task list together with the type, and the
				// world position is recorded separately in taskObjectPoints.
				DDTaskManager.AddToList(objectType, additionalInfo_1);

				ObjectsManager.I.taskObjectPoints.Add(transform.position);
			}
            
		}

        /// <summary>
        /// Applies one removal stage per call, selected by type; the first matching branch wins. It
        /// returns true from the human-warrior and generic destroy branches. Every other path
        /// returns false, including the liana and enemy-unit paths even though they also schedule
        /// DestroySelf. The destroy flag only matters in the final generic branch.
        /// </summary>
        public virtual bool DeInit(bool destroy = false, float destroyDelay = 0)
        {
			if (tutorial7Action != null)
			{
				//выполняем загатовленное действие
				tutorial7Action();
				// The action is cleared after running so that a later DeInit on the same object
				// does not run it again.
				tutorial7Action = null;
            }

			// This check reads the counters before this call decrements them. For example, a
			// castle with additionalInfo_1 == 1 stays on its path point now and drops to 0 below;
			// the next call then removes it from the point's list and finishes it.
			if (!HasStagesLeft() && objectPathPoint != null)
            {
				objectPathPoint.PointObjects.Remove(this);
			}

			if (GameConsts.IsFactory(objectType) || GameConsts.IsAccelerator(objectType))
			{
				// The destroyed look is derived from the current sprite name with "_destr"
				// appended, so the atlas must contain that paired sprite.
				spriteObject.SetSprite(objectsAtlas, spriteObject.CurrentSprite.name + "_destr");
			}

			else if (IsBonfire)
			{
                GetComponent<Collider>().enabled = false;
			}
			else if (GameConsts.IsBbq(objectType))
			{
				GetComponent<Collider>().enabled = false;
				spriteObject.SetSprite("obst_bbq2");
               
				if(((Obstacle)this).workAnimator)
				{
					((Obstacle)this).workAnimator.Play();
				}
			}

			else if (GameConsts.IsRepeater(objectType))
			{
				// These are separate ifs rather than else-ifs, yet exactly one step happens per
				// call. A value of 2 fails the first two checks and becomes 1 in the third; a
				// value of 1 becomes 0 and then fails the ==2 check; a value of 0 finishes the
				// repeater.
				if (additionalInfo_1 == 0)
				{
					GetComponent<Collider>().enabled = false;
					spriteObject.SetSprite("obst_repeater_4");
					if (((Obstacle)this).workAnimator)
					{
						((Obstacle)this).workAnimator.Play();
					}
				}
				if (additionalInfo_1 == 1)
				{
					spriteObject.SetSprite("obst_repeater_3");
					additionalInfo_1 -= 1;
				}

				if (additionalInfo_1 == 2)
				{
					spriteObject.SetSprite("obst_repeater_2");
					additionalInfo_1 -= 1;
				}

			}

			else if (GameConsts.IsObst_Signalfire(objectType))
			{
				GetComponent<Collider>().enabled = false;
				// The as-check lets a signal fire that is not an Obstacle skip the animator call.
				if (this as Obstacle && ((Obstacle)this).workAnimator)
				{
					((Obstacle)this).workAnimator.Play();
				}
			}
			else if (GameConsts.IsTable(objectType))
			{
				spriteObject.SetSprite("obst_table_final");
				GetComponent<Collider>().enabled = false;
			}
			else if (GameConsts.IsPaint(objectType))
			{
				// A paint object with a counter of 1 needs two calls: the first shows the removal
				// sprite and sets the counter to 0, and the second shows the final sprite and
				// disables the collider.
				if (additionalInfo_1 == 1)
				{
					spriteObject.SetSprite("obst_paint_remove");
					additionalInfo_1 -= 1;
				}
				else
				{
					spriteObject.SetSprite("obst_paint_all");
					GetComponent<Collider>().enabled = false;
				}
			}
			else if (GameConsts.IsTotem(objectType))
			{
				spriteObject.SetSprite("obst_totem_remove");
				GetComponent<Collider>().enabled = false;
			}
			else if (!IsCatapultedObjects && !IsGate && !IsEnemybase)
			{
				if (GameConsts.IsObst_Castle(objectType))
				{
					if (additionalInfo_1 == 1)
					{
						additionalInfo_1 = 0;
						spriteObject.SetSprite("obst_castle_2");
					}
					else
					{
						spriteObject.SetSprite("obst_castle_3");
						GetComponent<Collider>().enabled = false;
					}
				}
				else if (GameConsts.IsObst_Ship(objectType))
				{
					// For a ship, the stages are driven by the child Animator's integer parameter
					// "Level" rather than by a sprite name: 1 after the first hit and 2 at the
					// end.
					Animator animator = spriteObject.GetComponentInChildren<Animator>();
					if (additionalInfo_1 == 1)
					{
						additionalInfo_1 = 0;
						animator.SetInteger("Level", 1);
					}
					else
					{
						animator.SetInteger("Level", 2);
						GetComponent<Collider>().enabled = false;
					}
				}
				else if (GameConsts.IsObst_Colossus(objectType))
				{
					if (additionalInfo_1 == 1)
					{
						additionalInfo_1 = 0;
						spriteObject.SetSprite("obst_colossus_2");
					}
					else
					{
						spriteObject.SetSprite("obst_colossus_3");
						GetComponent<Collider>().enabled = false;
					}
				}
				else if (GameConsts.IsObst_Wood(objectType))
				{
					// Wood00 uses the "_destr" suffix while the other wood types use "_break";
					// both are appended to the current sprite name.
					if (objectType == ObjectType.Obst_Wood00)
					{
						spriteObject.SetSprite(objectsAtlas, spriteObject.CurrentSprite.name + "_destr");
					}
					else
					{
						spriteObject.SetSprite(objectsAtlas, spriteObject.CurrentSprite.name + "_break");
					} 
					GetComponent<Collider>().enabled = false;
				}
				else if (GameConsts.IsObst_Pit(objectType))
				{
					spriteObject.SetSprite(objectsAtlas, spriteObject.CurrentSprite.name + "_engulf");
					// This moves the object 10 units along the z axis.
					gameObject.transform.position += Vector3.forward * 10.0f;

					GetComponent<Collider>().enabled = false;
				}
				else if (GameConsts.IsObst_Swamp(objectType))
				{
					// Any "_snow" is stripped first so the suffix order is always "_bridge" then
					// "_snow". For example, a sprite named X_snow becomes X_bridge_snow when snow
					// is on, and X_bridge when it is off.
					string spriteName = spriteObject.CurrentSprite.name;
					spriteName = spriteName.Replace("_snow", "")+"_bridge";
					if (Player.I.snow == 1)
					{
						spriteName += "_snow";
						spriteObject.SetSprite(objectsAtlas, spriteName);
					}
					else
					{
						spriteObject.SetSprite(objectsAtlas, spriteName);
					}

					GetComponent<Collider>().enabled = false;
				}
				else if (GameConsts.IsLiana(objectType))
				{
					GetComponent<Collider>().enabled = false;
					Schedule.Action(DestroySelf, destroyDelay);
				}
				else if (GameConsts.IsObst_Bridge(objectType))
				{
					// With no stages left, the repaired sprite is the current name with "_broken"
					// removed. Otherwise the next broken stage is built from the counters before
					// the decrement. For example, Bridge03 with additionalInfo_1 = 0 and
					// additionalInfo_2 = 2 shows obst_bridge03_01_left_broken and the counter
					// drops to 1. The next call shows obst_bridge03_02_left_broken and the counter
					// drops to 0. The third call removes "_broken".
					if (additionalInfo_2 == 0)
					{
						spriteObject.SetSprite(objectsAtlas, spriteObject.CurrentSprite.name.Replace("_broken", ""));

						GetComponent<Collider>().enabled = false;
					}
					else
					{
						if (!GameConsts.IsObst_Bridge01(objectType))
						{

							if (Player.I.snow == 1)
							{
							spriteObject.SetSprite(GetSpriteName(ObjectType, additionalInfo_1, additionalInfo_2) + "_snow");

							}
							else
							{
								spriteObject.SetSprite(GetSpriteName(ObjectType, additionalInfo_1, additionalInfo_2));

							}
							additionalInfo_2 -= 1;
						}
					}
				}
				else if (GameConsts.IsCatapult(objectType))
				{
                    destroy = false;
                }
				else if (GameConsts.IsObstacleUnit(ObjectType))
				{
                    // Once the counter reaches zero or below, the EnemyUnit child is moved up to
                    // this object's parent before RunToDie, so it is not destroyed along with this
                    // object two seconds later.
                    if (additionalInfo_1 <= 0)
					{
						EnemyUnit unit = GetComponentInChildren<EnemyUnit>();

						unit.transform.parent = transform.parent;
						unit.RunToDie();

						GetComponent<Collider>().enabled = false;

                        // The "Fatso" child's disappearance animation is shown only when the unit
                        // has no death effect, or its death effect has no children.
                        if (unit.deathEffect == null || unit.deathEffect.transform.childCount == 0)
                        {
                            Transform fatso = transform.Find("Fatso");
                            if (fatso)
                            {
                                fatso.GetComponent<MeshRenderer>().enabled = true;
                                fatso.GetComponent<AtlasPicker>().PlayAnimation("disappearence", true);
                            }
                        }

						// The sound clip is chosen by the current level number.
						if (Player.I.CurrentLevel == 38 || Player.I.CurrentLevel == 10)
						{
							AudioManager.I.PlaySound(AudioClipId.Cyclopus);
						}
						else
						{
							AudioManager.I.PlaySound(AudioClipId.sound_dino_win);
						}

						Schedule.Action(DestroySelf, 2f);
					}
					else // два дракона рядом. настраиваем количество активных с 2 сразу на 1.
					{
						if (GameConsts.IsEnemySnake(objectType) || GameConsts.IsEnemyWolf(objectType) || GameConsts.IsEnemyBird(objectType) || GameConsts.IsEnemyLion(objectType))
						{
							if (additionalInfo_1 > 0)
							{
								additionalInfo_1--;
							}
							else
							{
								return true;
							}
						}
					}

				}

				else if (GameConsts.IsHumanWarrior(objectType))
				{
					if (GetComponent<Collider>() != null)
					{
						GetComponent<Collider>().enabled = false;
					}
					Schedule.Action(DestroySelf, destroyDelay);
					return true;
				}

				else if (GameConsts.IsPool(objectType))
				{
					Debug.Log("BaseObject:DeInit Pool " + additionalInfo_1);

					// From a counter of 1, the first call shows the restore sprite and sets the
					// counter to 0. The next call plays the pool animation, disables the collider
					// and decrements to -1, which satisfies the <= 0 test and calls
					// WashingEnemies.
					if (additionalInfo_1 == 1)
					{
						gameObject.GetComponent<tk2dSprite>().SetSprite("pool_restore");
						additionalInfo_1 -= 1;
					}
					else
					{
						gameObject.GetComponent<tk2dSprite>().SetSprite("pool");
						BuildingAnimationAnimator buildingAnimationAnimator = GetComponentInChildren<BuildingAnimationAnimator>();
						if (buildingAnimationAnimator)
						{
							buildingAnimationAnimator.Play();
						}
						GetComponent<Collider>().enabled = false;
						additionalInfo_1 -= 1;
						if (additionalInfo_1 <= 0)
						{
							ObjectsManager.I.WashingEnemies();

						}
					}
				}

				else if (destroy && gameObject != null)
				{
					if (gameObject.GetComponent<Collider>() != null)
					{
						gameObject.GetComponent<Collider>().enabled = false;
					}
					Schedule.Action(DestroySelf, destroyDelay);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Nothing is changed when GetSpriteName returns an empty string. The sprite itself is set
		/// only when Player.I.snow is 0, but the other side effects, such as the obstacle atlas
		/// swap, the collider rebuild, bonfire init, renderer hiding and the AtlasPicker animation,
		/// run in either case.
		/// </summary>
		public void UpdateSprite()
		{
			if (objectType == TimeManagerEngine.ObjectType.Obj_None)
			{
				GetComponent<Renderer>().enabled = false;
				return;
			}

			if (spriteObject != null)
			{
				string spriteName = GetSpriteName(objectType, additionalInfo_1, additionalInfo_2);

				if (!string.IsNullOrEmpty(spriteName))
				{
					if (GameConsts.IsObstacle(objectType))
					{
						if (gameObject.GetComponent<AtlasPicker>())
						{
							// For obstacles, the atlas comes from AtlasPicker when one is present,
							// which overwrites objectsAtlas for later DeInit sprite swaps as well.
							objectsAtlas = gameObject.GetComponent<AtlasPicker>().ObjectsAtlasObstacles;
						}

						if (Player.I.snow == 0)
						{
							spriteObject.SetSprite(objectsAtlas, spriteName);
						}
						spriteObject.ForceCreateCollider();
					}
					else if (GameConsts.IsResource(objectType))
					{
						if (Player.I.snow == 0)
						{
							// A resource's sprite is looked up by name in the sprite's current
							// collection, without passing objectsAtlas.
							spriteObject.SetSprite(spriteName);
						}
					}
					else
					{
						if (Player.I.snow == 0)
						{
							spriteObject.SetSprite(objectsAtlas, spriteName);
						}
					}
                    if (GameConsts.IsBonfire(objectType))
                    {
                        if(gameObject.GetComponent<DDay.DDBonfireFire>() != null)
                        {
							DDay.DDBonfireFire fire = gameObject.GetComponent<DDay.DDBonfireFire>();
							fire.Init();
                        }
                    }
					if (GameConsts.IsObstacleUnit(objectType) || GameConsts.IsHumanWarrior(objectType))
					{
						// Obstacle units and human warriors keep their sprite name for the
						// AtlasPicker animation below, but their renderer is hidden.
						GetComponent<Renderer>().enabled = false;
					}


					AtlasPicker atlasPicker = gameObject.GetComponent<AtlasPicker>();
					if (atlasPicker != null && !string.IsNullOrEmpty(spriteName))
					{
						atlasPicker.PlayAnimation(spriteName, true);
					}



				}
			}
		}

		/// <summary>
		/// The listed types have stages left while additionalInfo_1 is positive; Bridge02 and
		/// Bridge03 have stages left while additionalInfo_2 is positive. DeInit uses this to keep
		/// such objects in their PathPoint's list until the last stage.
		/// </summary>
		private bool HasStagesLeft()
		{
			if (GameConsts.IsObst_Waterlily(objectType)
				|| GameConsts.IsEnemySnake(objectType)
				|| GameConsts.IsEnemyWolf(objectType)
				|| GameConsts.IsEnemyLion(objectType)
				|| GameConsts.IsObst_Castle(objectType)
				|| GameConsts.IsObst_Colossus(objectType)
				|| GameConsts.IsObst_Ship(objectType)
                || GameConsts.IsCatapult(objectType)
				|| GameConsts.IsRepeater(objectType)
				|| GameConsts.IsEnemybase(objectType)
				|| GameConsts.IsEnemyBird(objectType)
			)
			{

				if (additionalInfo_1 > 0)
				{
					return true;
				}
			}

			if (GameConsts.IsObst_Bridge02(objectType)
				|| GameConsts.IsObst_Bridge03(objectType)
			)
			{
				if (additionalInfo_2 > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Only the first humorist house returned by FindObjectsOfType has its first worker
		/// activated, and that house needs at least one entry in workers. The humorist resource
		/// flag is set to 1 even when no such house exists.
		/// </summary>
		public void GoHumorist()
		{
			House[] houseBuildings = GameObject.FindObjectsOfType<House>();

			for (int i = 0; i < houseBuildings.Length; i++)
			{
				if (houseBuildings[i].IsHumoristHouse)
				{
					houseBuildings[i].workers[0].gameObject.SetActive(true);
					break;
				}
			}

			Player.I.ResourcesHave.humorist = 1;
		}


		/// <summary>
		/// This hides the mesh renderer and then removes itself from Schedule.
		/// </summary>
		void DinosaurDissapirance()
		{
			GetComponent<MeshRenderer>().enabled = false;
            Schedule.RemoveAction(DinosaurDissapirance);
		}

		/// <summary>
		/// Removing itself from Schedule comes first. Claws and gremlins then have any queued
		/// demolish action for this object removed, when the queue manager is initialized, before
		/// they go back to DDObjectsPool; every other type is destroyed with Destroy.
		/// </summary>
		void DestroySelf()
		{
			Schedule.RemoveAction(DestroySelf);

			if (GameConsts.IsClaw(objectType))
			{
                if(ActionsQueueManager.Inited)
                    ActionsQueueManager.I.RemoveAction(ActionType.Act_Obj_Demolish, this);

				DDObjectsPool.DestroyClaw(gameObject);
			}
			else if (GameConsts.IsGremlin(objectType))
			{
				if (ActionsQueueManager.Inited)
					ActionsQueueManager.I.RemoveAction(ActionType.Act_Obj_Demolish, this);

				DDObjectsPool.DestroyGremlin(gameObject);
			}
			else
				Destroy(gameObject);
		}

        /// <summary>
        /// The checks run in order and the first match wins; an empty string means no sprite. For
        /// enemy bases, a positive value is prefixed with "0", so 3 gives obst_enemybase03, 0 gives
        /// obst_enemybase_destr, and a negative value gives the plain name. For gates, a positive
        /// value is appended after an underscore, so 2 gives obst_gate_2.
        /// </summary>
        protected static string GetSpriteName(ObjectType objType, int additionalInfo1, int additionalInfo2)
        {
            if (GameConsts.IsResource(objType))
            {
                return objType.ToString().ToLower();
            }

            if (GameConsts.IsEnemybase(objType))
            {
                string name = "obst_enemybase";
                if (additionalInfo1 > 0)
                    name += "0"+additionalInfo1;
                else if (additionalInfo1 == 0)
                    name += "_destr";

                return name.ToLower();
            }

            if (GameConsts.IsGate(objType))
            {
                string name = "obst_gate";
                if (additionalInfo1 > 0)
                    name += "_"+additionalInfo1;

                return name.ToLower();
            }

            if (GameConsts.IsDDayGetSpriteName(objType))
            {
                return objType.ToString().ToLower();
            }

            // Bridge01 and any other bridge type keep the obst_bridge01 default. For Bridge03, a
            // stage value of 2 maps to _01 and 1 maps to _02, so the suffix counts up as the
            // counter falls. Every bridge name ends in _broken, which DeInit strips to show the
            // repaired bridge.
            if (GameConsts.IsObst_Bridge(objType))
            {
                string name = "obst_bridge01";
                if (objType == ObjectType.Obst_Bridge02)
                {
                    name = "obst_bridge02";
                    if (additionalInfo2 == 1)
                        name += "_01";
                }
                else if (objType == ObjectType.Obst_Bridge03)
                {
                    name = "obst_bridge03";
                    if (additionalInfo2 == 1)
                        name += "_02";
                    if (additionalInfo2 == 2)
                        name += "_01";
                }
                else if (objType == ObjectType.Obst_Bridge04)
                {
                    name = "obst_bridge04";
                }

                if (additionalInfo1 == 0)
                    name += "_left";
                else
                    name += "_right";

                name += "_broken";

                return name;
            }

			// This runs before the general wood rule further down, so Wood00 gets a side suffix
			// instead of its lowercase type name. Here 1 means left, the reverse of the bridge and
			// liana rules, where 0 means left.
			if (GameConsts.IsObst_Wood00(objType))
			{
				string name = "obst_wood00";
				if (additionalInfo1 == 1)
					name += "_left";
				else
					name += "_right";

				return name;
			}

            if (GameConsts.IsDevastator(objType))
            {
                return "devastator";
            }

			if (GameConsts.IsMachinePort(objType))
			{
				return "machine_port";
			}


			if (GameConsts.IsLiana(objType))
			{
				string sn = "obst_liana";
				if (additionalInfo1 == 0)
					sn += "_left";
				else
					sn += "_right";
				return sn;
			}
            if (GameConsts.IsObst_Pit(objType) || GameConsts.IsObst_Stone(objType) || GameConsts.IsObst_Swamp(objType) || GameConsts.IsObst_Wood(objType))
            {
                return objType.ToString().ToLower();
            }
            
            if (GameConsts.IsPortal(objType))
            {
                bool disabled = additionalInfo1 == 1;
                string color = null;
                // additionalInfo2 selects the color from 0 to 5. Any other value leaves color
                // null, which concatenates as an empty string and gives portal_ or
                // portal__disabled.
                switch (additionalInfo2)
                {
                    case 0: color = "blue"; break;
                    case 1: color = "green"; break;
                    case 2: color = "violet"; break;
                    case 3: color = "normal"; break;
                    case 4: color = "gray"; break;
                    case 5: color = "red"; break;
                }

                return "portal_" + color + (disabled ? "_disabled" : "");
            }
            if (GameConsts.IsFarm(objType))
            {
                // The farm index is the type's offset from Obj_Farm01, read as a FarmType whose
                // enum name forms the suffix; Obj_Farm01 itself maps to FarmType value 0.
                FarmType type = (FarmType)((int)objType - (int)ObjectType.Obj_Farm01);

                return "farm_" + type;
            }
            if (GameConsts.IsWaterColumn( objType ))
            {
                // additionalInfo2 is the column variant number and additionalInfo1 == 1 marks it
                // destroyed; for example, 2 and 1 give water_column_2_destroyed.
                string name = "water_column_" + additionalInfo2;
                if (additionalInfo1 == 1)
                {
                    name += "_destroyed";
                }
                return name;
            }

            if (objType == ObjectType.Obj_BuildingPlace)
            {
                return "building_place01";
            }

            return "";
        }


        #region GetNextPoint
		//получаем ближайшую свобдную точку для работника
        public virtual WorkPoint GetClosestFreeWorkPoint(Vector3 workerPosition, ResourceType unitType = ResourceType.Res_Worker)
        {
			// This ignores both arguments and returns the child point made in Init, so it is null
			// if Init has not run; subclasses override it to pick real points.
			return fakeWorkPoint;
        }
        #endregion

		#region GameConsts properties

		/// <summary>
		/// Each property below passes the current ObjectType to a GameConsts predicate, so it
		/// changes whenever ObjectType is reassigned.
		/// </summary>
		public bool IsBuildingPlace
		{
			get { return GameConsts.IsBuildingPlace(ObjectType); }
		}

		public bool IsHouse
		{
			get { return GameConsts.IsHouse(ObjectType); }
		}

		public bool IsFiremanHouse
		{
			get { return GameConsts.IsFiremanHouse(ObjectType); }
		}

		public bool IsWizardHouse
		{
			get { return GameConsts.IsWizardHouse(ObjectType); }
		}

		public bool IsHumoristHouse
		{
			get { return GameConsts.IsHumoristHouse(ObjectType); }
		}

		public bool IsMill
		{
			get { return GameConsts.IsMill(ObjectType); }
		}

		public bool IsSawmill
		{
			get { return GameConsts.IsSawmill(ObjectType); }
		}

		public bool IsQuarry
		{
			get { return GameConsts.IsQuarry(ObjectType); }
		}

		public bool IsHumanWarrior
		{
			get { return GameConsts.IsHumanWarrior(ObjectType); }
		}

		public bool  IsObst_Castle
		{
			get { return GameConsts.IsObst_Castle(ObjectType); }
		}

		public bool IsEnemySnake
		{
			get { return GameConsts.IsEnemySnake(ObjectType); }
		}

		public bool IsEnemyWolf
		{
			get { return GameConsts.IsEnemyWolf(ObjectType); }
		}

		public bool IsEnemyLion
		{
			get { return GameConsts.IsEnemyLion(ObjectType); }
		}

		public bool IsEnemyBird
		{
			get { return GameConsts.IsEnemyBird(ObjectType); }
		}

		public bool IsMine
		{
			get { return GameConsts.IsMine(ObjectType); }
		}

		public bool IsFarm
		{
			get { return GameConsts.IsFarm(ObjectType); }
		}


		public bool IsObstacle
		{
			get { return GameConsts.IsObstacle(ObjectType); }
		}


        public bool IsFire
        {
            get { return GameConsts.IsFire(ObjectType); }
        }


        public bool IsProductionBuilding
		{
			// A production building is any of mill, mine, quarry or sawmill.
			get { return (IsMill || IsMine || IsQuarry || IsSawmill); }
		}

		public bool IsResource
		{
			get { return GameConsts.IsResource(ObjectType); }
		}

		public bool IsDeadTree
		{
			get { return GameConsts.IsDeadTree(ObjectType); }
		}

		public bool IsGardenTree
		{
			get { return GameConsts.IsGardenTree(ObjectType); }
		}

		public bool IsStoneheadge
		{
			get { return GameConsts.IsStoneheadge(ObjectType); }
		}

		public bool IsMagicTree
		{
			get { return GameConsts.IsMagicTree(ObjectType); }
		}

		public bool IsObst_Bees
		{
			get { return GameConsts.IsObst_Bees(ObjectType); }
		}

		public bool IsBeeHives
		{
			get { return GameConsts.IsBeeHives(ObjectType); }
		}

		public bool IsFishNet
		{
			get { return GameConsts.IsFishNet(ObjectType); }
		}

		public bool IsTower
		{
			get { return GameConsts.IsTower(ObjectType); }
		}

		public bool IsCastle
		{
			get { return GameConsts.IsCastle(ObjectType); }
		}

		public bool IsPaint
		{
			get { return GameConsts.IsPaint(ObjectType); }
		}

		public bool IsGate
		{
			get { return GameConsts.IsGate(ObjectType); }
		}

		public bool IsStatue
		{
			get { return GameConsts.IsStatue(ObjectType); }
		}

		public bool IsWharf
		{
			get { return GameConsts.IsWharf(ObjectType); }
		}

		public bool IsWaterlily
		{
			get { return GameConsts.IsWaterlily(ObjectType); }
		}

		public bool IsFern
		{
			get { return GameConsts.IsObst_Fern(ObjectType); }
		}

		public bool IsPortal
		{
			get { return GameConsts.IsPortal(ObjectType); }
		}

		public bool IsPool
		{
			get { return GameConsts.IsPool(ObjectType); }
		}

		public bool IsCableway
		{
			get { return GameConsts.IsCableway(ObjectType); }
		}

		public bool IsColossus
		{
			get { return GameConsts.IsObst_Colossus(ObjectType); }
		}

		public bool IsShip
		{
			get { return GameConsts.IsObst_Ship(ObjectType); }
		}
		public bool IsAltar
		{
			get { return GameConsts.IsAltar(ObjectType); }
		}
        public bool IsWaterColumn
        {
            get { return GameConsts.IsWaterColumn( ObjectType ); }
        }
        public bool IsHall
        {
            get { return GameConsts.IsHall(ObjectType); }
        }
		public bool IsGremlin
		{
			get { return GameConsts.IsGremlin(ObjectType); }
		}
		public bool IsEnemyUnit
		{
			// This is backed by the obstacle-unit predicate, the same one DeInit and Init use for
			// enemy units.
			get { return GameConsts.IsObstacleUnit(ObjectType); }
		}

		public bool IsCatapultedObjects
		{
			get { return GameConsts.IsCatapultedObjects(ObjectType); }
		}

		public bool IsClaw
		{
			get { return GameConsts.IsClaw(ObjectType); }
		}

		public bool IsObst_Bridge02
		{
			get { return GameConsts.IsObst_Bridge02(ObjectType); }
		}

		public bool IsObst_Bridge03
		{
			get { return GameConsts.IsObst_Bridge03(ObjectType); }
		}

		public bool IsSleepyhead
		{
			get { return GameConsts.IsObst_Sleepyhead(ObjectType); }
		}

		public bool IsRemuve
		{
			get { return GameConsts.IsObstacleRemuve(ObjectType); }
		}

		public bool IsTroll
		{
			get { return GameConsts.IsObst_Troll(ObjectType); }
		}

		public bool IsBonfire
		{
			get { return GameConsts.IsBonfire(ObjectType); }
		}

        public bool IsSignalfire
        {
            get { return GameConsts.IsObst_Signalfire(ObjectType); }
        }

		public bool IsEnemybase
		{
			get { return GameConsts.IsEnemybase(ObjectType); }
		}

		public bool IsCatapult
        {
           get { return GameConsts.IsCatapult( ObjectType ); }
        }

        public bool IsRepeater
        {
            get { return GameConsts.IsRepeater( ObjectType ); }
        }

        public bool IsDevastator
        {
            get { return GameConsts.IsDevastator( ObjectType ); }
        }

		public bool IsMachinePort
		{
			get { return GameConsts.IsMachinePort(ObjectType); }
		}

		public bool IsRescuePet
		{
			get { return GameConsts.IsRescuePet(ObjectType); }
		}

		public bool IsDigMark
		{
			get { return GameConsts.IsDigMark(ObjectType); }
		}

		public bool IsScanMark
		{
			get { return GameConsts.IsScanMark(ObjectType); }
		}

		public bool IsTrojan
		{
			get { return GameConsts.IsTrojan(ObjectType); }
		}

		#endregion

		/// <summary>
		/// на сколько увеличивается добыча драконьих слёз с объекта 
		/// </summary>
		private int m_RewardMultiplier = 1;
    }
}
