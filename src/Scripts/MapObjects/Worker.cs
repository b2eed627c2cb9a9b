/*
 * Adapts the unit to a worker that may fetch water before putting out a fire. If the worker can
 * put out flames, the target is on fire and it has no water, it joins the queue of the nearest
 * reachable water column that has the shortest queue. It waits to be first, walks to the water
 * point and fills up, then restarts the same order with haveWater set. Otherwise it paths to the
 * target as the base does. Completion shows a reward icon and chooses a return trip; animation
 * events spawn tool effects, and Attack and GoHome break off work.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using TimeManagerEngine;

namespace TimeManagerEngine
{
	public class Worker : Unit 
	{
        public GameObject _collider;

		[SerializeField]
		private GameObject bucketL;

		[SerializeField]
		private GameObject bucketR;
		
		public Transform pickEffectTransform;
		public Transform hummerEffectTransform;
		public Transform axeEffectTransform;
		
		public tk2dBaseSprite ico_res;
		
		public bool canExtinguishFlame = false;
		public bool haveWater;
		
		public WaterColumn targetWaterColumn;
		public WorkPoint waterColumnWorkPoint;

        private BaseObject targetObject;

        #region Standart

        protected override void Start()
		{
			base.Start();

			ico_res.gameObject.SetActive(false);
		}
		
		protected override void RunToWorkObject(Action callback)
		{
			// Each run starts with a new reward object.
			currReward = new ResourcesAmount();

			isFree = false;

			bool workWithFire = target.IsFire;

			waterColumnWorkPoint = null;

			if(canExtinguishFlame && workWithFire && !haveWater) 
			{
				// Keeps intact columns sorted by queue length, then only those tied with the
				// shortest queue. With queues 0, 0 and 2, the two empty columns compete on path
				// length.
				List<WaterColumn> columns = ObjectsManager.I.waterColumnsList.Where(a => !a.isDestroyed).SortBy((a, b) => a.queueWorker.Count < b.queueWorker.Count).ToList();

				columns = columns.Where(a => a.queueWorker.Count == columns[0].queueWorker.Count).ToList();

				PathInfo nearestPath = null;

				targetWaterColumn = null;

				foreach(WaterColumn col in columns) 
				{
					PathInfo colPath = PathGraph.I.CalculatePath(ObjectPathPoint, col.ObjectPathPoint);

					if(colPath.length != PathPointToFind.PNT_NO_WAY) 
					{
						if(nearestPath == null || colPath.length < nearestPath.length) 
						{
							targetWaterColumn = col;
							nearestPath = colPath;
						}
					}
				}
				
				if(targetWaterColumn != null) 
				{						
					waterColumnWorkPoint = targetWaterColumn.GetFreeQueuePoint();
					waterColumnWorkPoint.CurrentWorker = this;

					targetWaterColumn.queueWorker.Add(this);
					
					// Path to the column, ending at the reserved queue slot.
					curPath = GetPathToPoint(targetWaterColumn.ObjectPathPoint);
					AddWorkPointToPath(curPath, waterColumnWorkPoint);

					StartRunToObject(WaterColumnReached, curPath, targetWaterColumn);
				}
				else
				{
					// No column can be reached, so a GoHome scheduled with zero delay cancels the
					// work.
					Schedule.Action(GoHome, 0f, true);
				}
			}
			else 
			{
				curPath = GetPathToObject(target);
				
				base.RunToWorkObject(callback);
			}
		}

		public override void StartRunToWorkObject(BaseObject objTowork)
		{
			targetObject = objTowork;

			AudioManager.I.PlaySound(AudioClipId.sound_worker_start_walk);
		
			ico_res.gameObject.SetActive(false);
			
			_collider.SetActive(true);

			base.StartRunToWorkObject(objTowork);
		}
		
		#endregion
		
		#region Work

		protected void WaterColumnReached()
		{
			StartCoroutine(WaterColumn_waitqueueWorker(WaterColumn_StartGetWater));
		}

		protected void WaterColumn_StartGetWater()
		{
			StartCoroutine(WaterColumn_GetWater());	
		}
		/// <summary>
		/// Gives up the queue slot and claims the water point, then walks a two-point path from the
		/// current position at path depth. It waits 2 seconds divided by the work-speed
		/// coefficient, and longer while the game time scale is zero, before leaving the queue.
		/// </summary>
		protected IEnumerator WaterColumn_GetWater() {
			waterColumnWorkPoint.CurrentWorker = null;

			waterColumnWorkPoint = targetWaterColumn.waterPoint;
			waterColumnWorkPoint.CurrentWorker = this;

			PathInfo pInfo = new PathInfo();
			
			PathPoint pntStart = new PathPoint();
			pntStart.PointID = PathPointToFind.PNT_WORK;
			Vector3 pStPos = transform.position;
			pStPos.z = ObjectPathPoint.PointPosition.z;
			pntStart.PointPosition = pStPos;
			pInfo.Add(pntStart);

			PathPoint pnt = new PathPoint();
			pnt.PointID = -2;
			Vector3 pos = waterColumnWorkPoint.visualPoint.position;
			pos.z = ObjectPathPoint.PointPosition.z;
			pnt.PointPosition = pos;
			pInfo.Add(pnt);

			yield return StartCoroutine(RunToObject(null, pInfo, targetWaterColumn));
			PlayAnimation(ActionType.Act_None, "idle");
			targetWaterColumn.bucket.SetActive(true);
			AudioManager.I.PlaySound(AudioClipId.sound_well);
			yield return new WaitForSeconds(2 / BoostsManager.I.WorkSpeedCoeff);
			while (AppTimer.I.gameTimeScale == 0) {
				yield return 0;
			}
			targetWaterColumn.bucket.SetActive(false);

			waterColumnWorkPoint.CurrentWorker = null;
			targetWaterColumn.queueWorker.Remove(this);
			haveWater = true;

			// With haveWater now true, the new run skips the water branch and heads for the fire.
			StartRunToWorkObject(target);
		}

		protected IEnumerator WaterColumn_waitqueueWorker(Action callback)
		{
			PlayAnimation(ActionType.Act_None, "idle");
			
			// Checks every 0.1 seconds until this worker is first in the column's queue.
			while(targetWaterColumn.queueWorker[0] != this)
			{
				yield return new WaitForSeconds(0.1f);
			}

			yield return new WaitForSeconds(0.1f);

			if(callback != null) callback();
		}
		
		public void WaterHitFinished()
		{
			needToStopWork = true;
		}

		protected override void CallSoundAccordingToAnimation(string animName)
		{
		}

		/// <summary>
		/// Clears haveWater on every completion with a target. Any reward shows the sprite of its
		/// first nonzero entry from index 0 to 5 and sends the worker home, as does finishing at
		/// its own house or at a water column.
		/// </summary>
		protected override void OnWorkComplete()
		{
			if (target != null)
			{
				ResourcesAmount r = GameLogicManager.I.GetReward(currentAction, target);

				haveWater = false;

				if (target.IsResource) AudioManager.I.PlaySound(AudioClipId.sound_resources_picked);

				if (r.haveResources)
				{
					for (int i = 0; i <= 5; i++)
					{
						if (r[i] != 0)
						{
							ico_res.SetSprite(((ResourceType)i).ToString().ToLower());
							break;
						}
					}

					ico_res.gameObject.SetActive(true);

					needToReturnHomeAfterWork = true;
				}

				if (objectHouse == target || target.IsWaterColumn)
				{
					needToReturnHomeAfterWork = true;
				}

                // Ignition uses the object the order was given for, stored in targetObject.
                if (targetObject.IsBonfire)
                {
                    (targetObject.GetComponent<DDay.DDBonfireFire>()).BonfireIgnition();
                }
            }

            base.OnWorkComplete();
        }
		
		#region Animation

		/// <summary>
		/// Build, upgrade and restore actions use Pet_Build2. Removal and dig animations depend on
		/// the target type name: "wood" or "raptor" gives Pet_Build, "stone" or "bonfire" gives
		/// Pet_Pick, and any other name gives Pet_Build2.
		/// </summary>
		protected override string GetAnimationNameAndEnableObjects(ActionType action, string animName = null) 
		{
			string res = null;

			if(action == ActionType.Act_Obj_Build || 
			   action == ActionType.Act_Obj_Upgrade ||
			   action == ActionType.Act_restore_trojan)
			{
                Debug.LogFormat("<color=red>Должна сработать анимация Build2</color>");
				res = "Pet_Build2";
			}

			else if(action == ActionType.Act_Obst_Remove ||
					action == ActionType.Act_Obj_Dig_Mark)
			{
				string targetName = target.ObjectType.ToString().ToLower();

				if(targetName.Contains("wood") || targetName.Contains("raptor"))
				{
					res = "Pet_Build";
				}
				else if(targetName.Contains("stone") || targetName.Contains("bonfire"))
				{
					res = "Pet_Pick";
				}
				else if(targetName.Contains("swamp") || targetName.Contains("pit") || targetName.Contains("bridge"))
				{
					res = "Pet_Build2";
				}
				else
				{
					res = "Pet_Build2";
				}
			}
            else if (action == ActionType.Act_Obj_Work)
            {
                res = "Pet_Pick";
            }

            if (string.IsNullOrEmpty(res)) res = base.GetAnimationNameAndEnableObjects(action, animName);

			return res;
		}

		#endregion
		
		#region Animation Events
		
		public void Spawn_PickEffect()
		{
			// Moving the effect 20 units down in z places it in front of the model.
			effectPos = pickEffectTransform.position; effectPos.z -= 20;
			
			EffectManager.I.CreateEffect(EffectType.kEffect_StoneDestruction, effectPos, null);
		}

		public void Spawn_HummerEffect()
		{
			effectPos = hummerEffectTransform.position; effectPos.z -= 20;
			
			EffectManager.I.CreateEffect(EffectType.kEffect_WorkSpark, effectPos, null);
		}
		
		public void Spawn_AxeEffect()
		{
			effectPos = axeEffectTransform.position; effectPos.z -= 20;
			
			EffectManager.I.CreateEffect(EffectType.kEffect_WoodDestruction, effectPos, null);
		}

		private Vector3 effectPos = Vector3.zero;		
		
		#endregion
		
		#endregion

		#region Logic

		/// <summary>
		/// Stops the work loop, pauses the run and marks a return home; GoHome later clears the
		/// pause.
		/// </summary>
		public void Attack()
		{
			PlayAnimation(ActionType.Act_None, "idle");
			
			_collider.SetActive(false);

			needToReturnHomeAfterWork = true;
			isRunPaused = true;
			needToStopWork = true;
		}

		/// <summary>
		/// Clears the run pause, cancels the work on the target, starts the walk home and tells the
		/// queue manager the work was cancelled.
		/// </summary>
		public void GoHome()
		{
			isRunPaused = false;

			if(target is BaseMapObject) (target as BaseMapObject).WorkCanseled();

			RunToHouse();

			ActionsQueueManager.I.WorkerCanseledWork(this, currentAction, target);
		}
        
        public void DDRunToHouse()
        {
            RunToHouse();
        }
		#endregion
	}
}
