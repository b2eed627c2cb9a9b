/*
 * Runs a map unit through one work cycle. The unit walks to the closest free work point of an
 * object, plays a timed or open-ended work animation, works out a reward, then walks back to its
 * house and pays the reward to the player. StartRunToWorkObject sets target and curPath, and
 * RunToWorkObject starts the run. OnWorkObjectReached picks the action time and starts
 * AnimateWork, whose callback OnWorkComplete either sends the unit home or leaves it idle with
 * RunToHouse scheduled. Shared fields such as target, currentAction, isFree, currReward and the
 * needTo* flags carry the cycle between these steps, and stun or a zero time scale pause the
 * animation and later replay the saved animator state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using TimeManagerEngine;

namespace TimeManagerEngine
{
	public class Unit : BaseMoveableObject
	{
		/// <summary>
		/// Raised as the last step of OnReturnedToHouse, after the house has been notified and any
		/// reward paid out.
		/// </summary>
		public event Action					unitReturnedHome_event;
		
		[Header("Unit Fields")]
		public GameObject					effect_stun;
		public GameObject                   effect_speedBoost;
		public GameObject                   effect_slowDown;
		public ResourceType					unitType;

		[HideInInspector]
		public WorkPoint					workPoint;

		public House						objectHouse;

		/// <summary>
		/// Ends the open-ended loop in AnimateWork that runs while objectToWorkHaveAnimation is
		/// true; OnWorkComplete resets it to false.
		/// </summary>
		public bool							needToStopWork;

		/// <summary>
		/// When true, the model is hidden on arrival and AnimateWork waits for needToStopWork
		/// instead of counting down the duration.
		/// </summary>
		public bool							objectToWorkHaveAnimation = false;

		protected List<GameObject>          animationRelatedObjects = new List<GameObject>();

		/// <summary>
		/// Read in OnWorkComplete: true sends the unit home straight away, false leaves it idle
		/// with a zero-delay RunToHouse scheduled; it is reset after either branch.
		/// </summary>
		public bool							needToReturnHomeAfterWork;

		public ActionType  currentAction = ActionType.Act_None;

		public bool							isAtHome;

		public bool                         isStunned = false;

		public bool							IsFree
		{
			get{return isFree;}
		}
		/// <summary>
		/// Set false by RunToWorkObject and set true when work completes without a return trip, or
		/// when the unit reaches its house.
		/// </summary>
		protected bool						isFree = true;

		/// <summary>
		/// Collects the reward of the current job and is paid to the player in OnReturnedToHouse.
		/// </summary>
		public ResourcesAmount currReward = new ResourcesAmount();

		public WorkPanel currWorkPanel = null;

		protected WorkPoint targetWorkPoint;

		/// <summary>
		/// Hides the stun and slow-down effects and shows the speed-boost trail only while either
		/// movement-speed boost is working.
		/// </summary>
		protected override void Start()
		{
			base.Start();

			if (effect_stun) effect_stun.SetActive(false);

            if (effect_speedBoost)
            {
                TrailRenderer trail = effect_speedBoost.GetComponent<TrailRenderer>();
                trail.time = 0.5f;

                effect_speedBoost.SetActive(BoostsManager.I.boosts[BoostsManager.BoostType.MovementSpeed].isWorking ||
                                            BoostsManager.I.boosts[BoostsManager.BoostType.MovementSpeedBonused].isWorking);
            }

            if (effect_slowDown) effect_slowDown.SetActive(false);

			// Removing the handler before adding it keeps a single subscription even if Start runs
			// more than once.
			AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
			AppTimer.I.event_GameTimeScaleChanged += HandleGameTimeScaleChanged;
		}

		void OnDestroy()
		{
			// Unsubscribes only while the timer is initialised.
			if (AppTimer.Inited) AppTimer.I.event_GameTimeScaleChanged -= HandleGameTimeScaleChanged;
		}

		/// <summary>
		/// Takes the base path, releases any work point this unit held, and chooses the object's
		/// free work point closest to the second-to-last path point. It then swaps the last path
		/// point for that work point. For example, path A,B,C becomes A,B,W, where W is chosen
		/// relative to B; this needs a path of at least two points.
		/// </summary>
		public override PathInfo GetPathToObject(BaseObject obj)
		{
			PathInfo res = base.GetPathToObject(obj);
			
			if (workPoint != null && workPoint.CurrentWorker == this)
			{
				workPoint.CurrentWorker = null;
			}
			
			workPoint = obj.GetClosestFreeWorkPoint(res[res.Count - 2].PointPosition, unitType);

			res.RemoveAt(res.Count - 1);

			AddWorkPointToPath(res, workPoint);

			targetWorkPoint = workPoint;

			workPoint.CurrentWorker = this;

			return res;
		}

		protected void AddWorkPointToPath(PathInfo aPath, WorkPoint aWorkPoint)
		{
			PathPoint workerPathPoint = new PathPoint();

			workerPathPoint.PointID = PathPointToFind.PNT_WORK;

			Vector3 pos = aWorkPoint.visualPoint.position;
			// The work point takes the z of the path's first point, so it shares the path's depth.
			pos.z = aPath[0].PointPosition.z;
			workerPathPoint.PointPosition = pos;

			aPath.Add(workerPathPoint);
		}

		#region Work

		public virtual void StartRunToWorkObject(BaseObject objTowork)
		{
			// если был вызван рутогоум, то удалим
			Schedule.RemoveAction(RunToHouse);

			animationRelatedObjects.Do(a => a.SetActive(false));

			target = objTowork;
			curPath = GetPathToObject(target);
			RunToWorkObject(OnWorkObjectReached);
		}

		/// <summary>
		/// Tells the target and the queue manager that work is finished, rebuilds currReward for
		/// this job only, applies the target's multiplier, then resets the work state and chooses
		/// between going home and idling.
		/// </summary>
		protected virtual void OnWorkComplete()
		{
			if (target != null) {
				if (target is BaseMapObject) {
					(target as BaseMapObject).WorkFinished(this, currentAction);
				}

				currReward.Clear();

				ActionsQueueManager.I.WorkerFinishedWork(this, currentAction, target);
				
				// Obstacles with a creator: an altar-made one gives one unit of its matching basic
				// resource, and any other creator gives that creator's Act_Res_Product reward.
				// Build actions get no reward from the non-obstacle branch.
				if (target != null && target is Obstacle && (target as Obstacle).creator != ObjectType.Obj_None)
				{
					if ((target as Obstacle).creator == ObjectType.Obj_Altar)
					{
						if (target.ObjectType == ObjectType.Res_Food)
						{
							currReward[ResourceType.Res_Food] += 1;
						}
						else if (target.ObjectType == ObjectType.Res_Wood)
						{
							currReward[ResourceType.Res_Wood] += 1;
						}
						else if (target.ObjectType == ObjectType.Res_Gem)
						{
							currReward[ResourceType.Res_Gem] += 1;
						}
						else if (target.ObjectType == ObjectType.Res_Stone)
						{
							currReward[ResourceType.Res_Stone] += 1;
						}
					}
					else
					{
						currReward.AddResources(ObjectsDataManager.I.GetReward((target as Obstacle).creator, ActionType.Act_Res_Product));
					}
				}
				else if (target != null && currentAction != ActionType.Act_Obj_Build)
				{
					currReward.AddResources(GameLogicManager.I.GetReward(currentAction, target));
				}

				// Scales only stone, food, wood and gem; for example, multiplier 3 with 2 wood
				// gives 6 wood.
				if (target.RewardMultiplier > 1)
				{
					currReward.stone *= target.RewardMultiplier;
					currReward.food *= target.RewardMultiplier;
					currReward.wood *= target.RewardMultiplier;
					currReward.gem *= target.RewardMultiplier;
				}

				if (target.IsHumanWarrior) AudioManager.I.PlaySound(AudioClipId.sound_humanWarrior);
			}

			SetVisibleCharacterModel(true);

			currentAction = ActionType.Act_None;

			objectToWorkHaveAnimation = false;

			needToStopWork = false;

			if(needToReturnHomeAfterWork) 
			{
				RunToHouse();
				
				// Worker instances skip this line and keep their current isFree value.
				if (!(this is Worker)) isFree = false;
			}
			else 
			{
				isFree = true;
				
				PlayAnimation(ActionType.Act_None, "idle");

				// A null curRunCoroutine marks the unit as not running, which the stun-end
				// callback in DoStun checks before sending it home.
				curRunCoroutine = null;

				// The return is scheduled instead of started, so StartRunToWorkObject and
				// StopBeforeStun can still remove it through Schedule.RemoveAction.
				Schedule.Action(RunToHouse, 0f, true);
			}

			needToReturnHomeAfterWork = false;
		}

		protected virtual void RunToWorkObject(Action callback)
		{
			isFree = false;
			
			if (unitType == ResourceType.Res_Humorist) AudioManager.I.PlaySound(AudioClipId.sound_humorist);

			StartRunToObject(callback, curPath, target);
		}

		protected virtual void RunToHouse()
		{
			// A stunned unit stays put; the callback in DoStun calls RunToHouse again if the unit
			// is free and not running.
			if (isStunned) { return; }
			curPath = GetPathToObject(objectHouse);
            StartRunToObject(OnReturnedToHouse, curPath, objectHouse);
		}

        /// <summary>
        /// Wizards stay visible and idle, turned to 180 degrees, while other units are deactivated.
        /// The unit then takes the house's path point, notifies the house, pays the reward and
        /// raises the returned-home event.
        /// </summary>
        protected virtual void OnReturnedToHouse()
		{
			isFree = true;
            
            if (this is Wizard)
            {
                ((this as Wizard).ico_res).gameObject.SetActive(false);
                PlayAnimation(ActionType.Act_None, "idle");
                
                modelTransfrom.localEulerAngles = new Vector3(0, 180, 0);
            }
			else
			{
				gameObject.SetActive(false);
			}

			objectPathPoint = objectHouse.ObjectPathPoint;

            objectHouse.HandleWorkerReturnedHome(this);

            if (currReward != null)
            {
                bool HAVE_FIREMAN_PRIZE = true;

                // A wizard carrying a fireman reward has its whole reward cleared, and nothing is
                // paid.
                if (unitType == ResourceType.Res_Wizard)
                {
                    if (currReward.fireman > 0)
                    {
                        HAVE_FIREMAN_PRIZE = false;
                        currReward.Clear();
                    }
                }

                if (HAVE_FIREMAN_PRIZE)
                {
                    // Trouvaille is paid through the house-based reward and zeroed before
                    // AddResources, so it is not added a second time.
                    if (currReward.trouvaille > 0)
                    {
                        GameLogicManager.I.AddRewardForTrouvaille(objectHouse);
                        currReward.trouvaille = 0;
                    }

                    Player.I.AddResources(currReward, transform.position);

                    // A fireman reward deinitialises every House found on objects with the station
                    // tag.
                    if (currReward.fireman > 0)
                    {
                        GameObject[] raptorStations = GameObject.FindGameObjectsWithTag("RaptorStantion");

                        if (raptorStations.Length > 0)
                        {
                            for (int i = 0; i < raptorStations.Length; i++)
                            {
                                raptorStations[i].GetComponent<House>().DeInit(false, 0);
                                Debug.Log("DeInit Raptors");
                            }
                        }
                    }
                }
            }

            if (unitReturnedHome_event != null) unitReturnedHome_event();
        }


		protected virtual void OnWorkObjectReached()
		{
			// A catapult whose additionalInfo_1 is zero passes the work on to its own target.
			if (target.IsCatapult &&  target.additionalInfo_1 == 0)
			{
				target = (target as Catapult).target;
			}

			(target as BaseMapObject)?.WorkerArrived(this);

			ActionsQueueManager.I.WorkerArrived(this, currentAction, target);

			if(objectToWorkHaveAnimation) 
			{
				SetVisibleCharacterModel(false);
			}

			ObjectType type = target.ObjectType;
			// A building place being built looks up the time of the building it will become.
			if (type == ObjectType.Obj_BuildingPlace && currentAction == ActionType.Act_Obj_Build)
			{
				type = (target as BuildingArea).objToBuild;
			}

			float time = ObjectsDataManager.I.GetActionTime(type, currentAction);
			
			// Zero means the data table has no time for this action, so the constant for the
			// action is used instead, or the take time when removing a resource.
			if (Mathf.Approximately(time, 0)) 
			{
				time = GameConsts.GetActionTime(currentAction);
				if (currentAction == ActionType.Act_Obst_Remove && (target.IsResource))
				{
					time = GameConsts.GetActionTime(ActionType.Act_Res_Take);
				}
			}
			
			if (target.IsFire) AudioManager.I.PlaySound(AudioClipId.sound_fight_fire);

			// A wizard working on a human warrior from below it on screen is moved to z 200.
			if(target.IsHumanWarrior && unitType == ResourceType.Res_Wizard && transform.position.y < target.transform.position.y)
			{
				transform.position = new Vector3(transform.position.x, transform.position.y, 200);
			}

			if(currentAction == ActionType.Act_Obj_Build ||
			   currentAction == ActionType.Act_Obj_Upgrade ||
			   (currentAction == ActionType.Act_Obst_Remove && target.IsRemuve)) 
			{
				AudioManager.I.PlaySound(AudioClipId.sound_building);
			}

			StartCoroutine(AnimateWork(time, OnWorkComplete));
		}

		protected override void ResetAnimationRelatedObjects()
		{
			animationRelatedObjects.Do(a => a.SetActive(false));
		}

		public virtual float GetAnimationSpeed(int animNameHash) {return 1f;}

		/// <summary>
		/// Waits until all workers have arrived, unless this is an enemy unit or the target is a
		/// catapulted object, and then waits out any stun. Progress adds game delta times
		/// WorkSpeedCoeff, so a duration of 10 with a coefficient of 2 ends after 5 game seconds.
		/// The work panel shows the remaining time.
		/// </summary>
		protected virtual IEnumerator AnimateWork(float duration, Action callback)
		{
			PlayAnimation(ActionType.Act_None, "idle");

            if (target is BaseMapObject && !target.IsCatapultedObjects)
            {
                while (!IsEnemyUnit && !(target as BaseMapObject).IsAllWorkersArrived)
                {
                    yield return new WaitForFixedUpdate();
                }
            }
            
			while (isStunned)
			{
				yield return new WaitForEndOfFrame();
			}

			PlayAnimation(currentAction);
			CallSoundAccordingToAction(currentAction);

			// Catapulted objects always use the timed branch.
			if(target.IsCatapultedObjects) objectToWorkHaveAnimation = false;

			if (objectToWorkHaveAnimation) 
			{
				float curDuration = 0;

				while(needToStopWork == false) 
				{
					while (isStunned)
					{
						yield return new WaitForEndOfFrame();
					}

					curDuration += AppTimer.I.gameDTime * BoostsManager.I.WorkSpeedCoeff;

					if (currWorkPanel != null)
					{
						currWorkPanel.UpdateTimer(TimeSpan.FromSeconds(duration - curDuration));
					}

					yield return new WaitForFixedUpdate();
				}
				
			}
			else 
			{
				float curDuration = 0;

				while(curDuration < duration) 
				{
					while (isStunned)
					{
						yield return new WaitForEndOfFrame();
					}

					curDuration += AppTimer.I.gameDTime * BoostsManager.I.WorkSpeedCoeff;

					if (currWorkPanel != null)
					{
						currWorkPanel.UpdateTimer(TimeSpan.FromSeconds(duration - curDuration));
					}

					yield return new WaitForEndOfFrame();
				}
			}

			if(callback != null) callback();

		}

		protected virtual void CallSoundAccordingToAction(ActionType actType)
		{
		}

        protected int prevAnimNameHash = -1;

		/// <summary>
		/// At time scale zero, saves the current state hash and normalized time and plays idle. On
		/// resume, replays the saved state once; -1 means no state is saved.
		/// </summary>
		protected virtual void HandleGameTimeScaleChanged(float val)
		{
			if(animator == null) return;

			if(Mathf.Approximately(val, 0f))
			{
				prevAnimNameHash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
				prevAnimTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
				animator.Play("idle");
			}
			else
			{
				if(prevAnimNameHash != -1)
				{
					animator.Play(prevAnimNameHash, 0, prevAnimTime);
					prevAnimNameHash = -1;
					prevAnimTime = 0;
				}
			}
		}
		
		protected float prevAnimTime = 0;

		#endregion

		/// <summary>
		/// Pauses the run, marks the unit stunned, cancels a scheduled return and saves the current
		/// animation. DoStun restores that animation later, so this call must come first.
		/// </summary>
		public virtual void StopBeforeStun()
		{
			isRunPaused = true;
			isStunned = true;
			Schedule.RemoveAction(RunToHouse);
			animationBeforeStun = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
			animator.Play("idle");
		}

		/// <summary>
		/// Plays the stun pose, then after 5 seconds clears the stun, resumes the run and restores
		/// the saved animation.
		/// </summary>
		public virtual void DoStun()
		{
			if (unitType == ResourceType.Res_Worker)
			{
				animator.Play("Stun");
			}
			else if (unitType == ResourceType.Res_Wizard)
			{
				animator.Play("idle");
			}

			effect_stun.SetActive(true);
			Schedule.Action(() => 
			{
				isStunned = false;
				effect_stun.SetActive(false);
				isRunPaused = false;
				animator.Play(animationBeforeStun);
				// An idle free unit whose return home was skipped or cancelled during the stun is
				// sent home now.
				if (isFree && curRunCoroutine == null)
				{
					RunToHouse();
				}
			}, 5f, true);
		}

		private int animationBeforeStun;
	}				
}
