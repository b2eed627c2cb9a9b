/*
 * Models a building that owns a list of worker units and lends them out for jobs. Init registers
 * the house with the player: worker, wizard or humorist resources, or for a fireman house, a share
 * of the player's unreserved firemen kept in _firemansCount. DeInit returns those resources, or
 * for a fireman house, tops up its firemen and releases them on destroy. InitWorkers and
 * InitNewWorkers fill the workers list, optionally adopting another house's units. SendWorker
 * dispatches a free unit and HandleWorkerReturnedHome takes it back; both refresh the at-home
 * icons and the home animation. OnHouseInited fires at the end of Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DDay;
using UnityEngine;

namespace TimeManagerEngine
{
    public class House : BaseBuilding
    {
        /// <summary>
        /// Static event raised at the end of every Init; MachinePortal subscribes to it to pick its
        /// starting position.
        /// </summary>
        public static Action<House> OnHouseInited;

        [HeaderAttribute("House Fields")]
        public List<Unit> workers = new List<Unit>();
        public BuildingAnimation anim_workerAtHome;
        public ResourceType workerType;
        public tk2dBaseSprite[] iconUnit;

        private tk2dSpriteAnimator anim;
        private int _firemansCount;

        public bool haveFreeWorkers { get { return freeWorkersCount > 0; } }
        /// <summary>
        /// Capacity minus busy units. A fireman house's capacity is the firemen it actually
        /// reserved; any other house uses level. For example, level 3 with one busy unit gives 2.
        /// </summary>
        public int freeWorkersCount
        {
            get {
                if (IsFiremanHouse)
                    return _firemansCount - workers.Count(a => !a.IsFree); 
                return level - workers.Count(a => !a.IsFree); }
        }
        /// <summary>
        /// This reports capacity, which is level, not how many units are in the list.
        /// </summary>
        public int workersCount { get { return level; } }
        public int workersAtHomeCount { get { return workers.Count(a => a.isAtHome); } }
        /// <summary>
        /// An empty list also counts as all at home, since 0 equals 0.
        /// </summary>
        public bool isAllWorkersAtHouse { get { return workersAtHomeCount == workers.Count; } }

        private void SetAnimation()
        {            
            // Takes the first BuildingAnimation on this object or its children. It may be null,
            // which is why every later use checks it first.
            anim_workerAtHome = gameObject.GetComponentInChildren<BuildingAnimation>();
        }

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            SetAnimation();

            // Only the branch for this house kind fills a field. A fireman house leaves res empty
            // and does not pass it to the player; it tracks firemen through FiremanReseved
            // instead.
            var res = new ResourcesAmount();
            if (IsHouse)
            {
                res.worker = level;
                workerType = ResourceType.Res_Worker;
            }
            else if (IsFiremanHouse)
            {
                // Free firemen are the player's total minus those already reserved by houses. This
                // house takes the smaller of that and its level. For example, level 3 with 5 owned
                // and 4 reserved gives 1 free, so _firemansCount grows by 1 and reserved becomes
                // 5.
                var freeFiremen = Player.I.ResourcesHave.fireman - Player.I.FiremanReseved;
                if (Player.I.ResourcesHave.fireman > Player.I.FiremanReseved && HasRoomForFiremen(level))
                {
                    if (freeFiremen >= level)
                    {

                        _firemansCount = level;
                        Player.I.FiremanReseved += level;
                    }
                    else
                    {
                        _firemansCount += freeFiremen;
                        Player.I.FiremanReseved += freeFiremen;
                    }
                }
                else
                {
                    // With nothing reserved, the home animation stops. Without one, workAnimator
                    // plays only while the player still has unreserved firemen.
                    if (anim_workerAtHome)
                    {
                        anim_workerAtHome.Stop();
                    }
                    else
                    {
                        if (workAnimator)
                            if (Player.I.ResourcesHave.fireman > Player.I.FiremanReseved)
                            {
                                workAnimator.Play();
                            }
                            else
                            {
                                workAnimator.Stop();
                            }
                    }
                }
                // ShowFiremanIcons returns at once for a count of 0, so a house that reserved
                // nothing shows no icons.
                ShowFiremanIcons(_firemansCount);
                
                workerType = ResourceType.Res_Fireman;                
            }
            else if (IsWizardHouse)
            {
                // A wizard house turns off its renderer and mesh collider, so it is neither drawn
                // nor clickable, and still grants one wizard.
                gameObject.GetComponent<Renderer>().enabled = false;
                gameObject.GetComponent<MeshCollider>().enabled = false;
                res.wizard = 1;
                workerType = ResourceType.Res_Wizard;
            }
            else if (IsHumoristHouse)
            {
                res.humorist = 1;
                workerType = ResourceType.Res_Humorist;
            }
            if (!IsFiremanHouse)
                Player.I.AddResources(res);

            OnHouseInited?.Invoke(this);
        }

        /// <summary>
        /// Ordinary houses give back what Init granted. A fireman house tries to fill its remaining
        /// places, up to level minus _firemansCount. For example, level 3 with 1 held and 5 free
        /// reserves 2 more, reaching 3. With destroy set, it then releases everything it holds and
        /// spawns units for the firemen it gained.
        /// </summary>
        public override bool DeInit(bool destroy = false, float destroyDelay = 0)
        {            
            var res = new ResourcesAmount();
            if (IsHouse)
            {
                res.worker = level;
            }
            else if (IsFiremanHouse)
            {
                var freeFiremen = Player.I.ResourcesHave.fireman - Player.I.FiremanReseved;
                if (Player.I.ResourcesHave.fireman > Player.I.FiremanReseved && HasRoomForFiremen(level))
                {
                    if (freeFiremen >= level - _firemansCount)
                    {
                        Player.I.FiremanReseved += level - _firemansCount;
                        _firemansCount = level;
                    }
                    else
                    {
                        _firemansCount += freeFiremen;
                        Player.I.FiremanReseved += freeFiremen;
                    }
                    if (anim_workerAtHome)
                    {
                        anim_workerAtHome.Play();
                    }
                    else
                    {
                        if (workAnimator)
                            if (Player.I.ResourcesHave.fireman > Player.I.FiremanReseved)
                            {
                                workAnimator.Play();
                            }
                            else
                            {
                                workAnimator.Stop();
                            }
                    }
                }
                
                // Releasing the reservation on destroy frees these firemen for the next fireman
                // house that runs Init or DeInit.
                if (destroy)
                    Player.I.FiremanReseved -= _firemansCount;
                InitNewWorkers();
                ShowFiremanIcons(_firemansCount);

                workerType = ResourceType.Res_Fireman;
            }
            else if (IsWizardHouse)
            {
                res.wizard = 1;
            }
            else if (IsHumoristHouse)
            {
                res.humorist = 1;
            }
            if (!IsFiremanHouse)
                Player.I.DecreaseResources(res);

            // The base teardown runs only after the resource bookkeeping above.
            return base.DeInit(destroy, destroyDelay);
        }

        /// <summary>
        /// Rebuilds the list. It first adopts every unit of fromHouse, re-pointing their owner and
        /// type, then spawns units until the count reaches level. Adopted units beyond level are
        /// kept.
        /// </summary>
        public void InitWorkers(House fromHouse = null)
        {
            workers = new List<Unit>();
            if (fromHouse != null)
                workers.AddRange(fromHouse.workers);

            foreach (var work in workers)
            {
                work.objectHouse = this;
                work.unitType = workerType;
            }
            // Starts from the current count, so with 1 adopted unit and level 3, two are created;
            // with as many or more adopted than level, none are.
            for (int i = workers.Count; i < level; i++)
            {
                GameObject prefab = wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_worker;
                // The worker prefab is the default; wizard and humorist houses swap in their own.
                if (IsWizardHouse) prefab = wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_wizard;
                else if (IsHumoristHouse) prefab = wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_humorist;
                GameObject go = Instantiate(prefab);
                go.transform.position = this.ObjectPathPoint.PointPosition + BaseMoveableObject.WorkersLayer;
                Unit worker = go.GetComponent<Unit>();
                worker.objectHouse = this;
                worker.unitType = workerType;
                workers.Add(worker);
                // New units start hidden and at home, except in a wizard house, where they stay
                // visible.
                if (!IsWizardHouse)
                    worker.gameObject.SetActive(false);
                else
                    worker.gameObject.SetActive(true);

                worker.isAtHome = true;
                worker.ObjectPathPoint = ObjectPathPoint;
            }
        }

        /// <summary>
        /// The fireman variant replaces the list only when fromHouse is given. Otherwise it keeps
        /// the existing units and spawns just the shortfall against _firemansCount. For example, 3
        /// reserved and 1 unit gives 2 new hidden firemen.
        /// </summary>
        public void InitNewWorkers(House fromHouse=null)
        {
            if (fromHouse != null)
            {
                workers = new List<Unit>();
                workers.AddRange(fromHouse.workers);
                foreach (var work in workers)
                {
                    work.objectHouse = this;
                    work.unitType = workerType;
                }
            }

            if (_firemansCount > workers.Count)
            {
                var delta = _firemansCount - workers.Count;
                for (int i = 0; i < delta; i++)
                {
                    GameObject prefab = wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_fireman;
                    GameObject go = Instantiate(prefab);
                    go.transform.position = this.ObjectPathPoint.PointPosition + BaseMoveableObject.WorkersLayer;
                    Unit worker = go.GetComponent<Unit>();
                    worker.objectHouse = this;
                    worker.unitType = workerType;
                    workers.Add(worker);
                    worker.gameObject.SetActive(false);
                    worker.isAtHome = true;
                    worker.ObjectPathPoint = ObjectPathPoint;
                }
            }

            UpdateUnitIcons();
        }

        /// <summary>
        /// Appends one wizard unit at the path point, marked at home, without changing level or the
        /// unit's active state.
        /// </summary>
        public void AddBrainInHouse()
        {
            GameObject prefab = wqLocalSingletonBehaviour<ObjectsManager>.I.prefab_wizard;
            GameObject go = Instantiate(prefab);
            go.transform.position = this.ObjectPathPoint.PointPosition + BaseMoveableObject.WorkersLayer;
            Unit worker = go.GetComponent<Unit>();
            worker.objectHouse = this;
            worker.unitType = ResourceType.Res_Wizard;
            workers.Add(worker);
            worker.isAtHome = true;
            worker.ObjectPathPoint = ObjectPathPoint;
        }

        /// <summary>
        /// Activates children named IconUnitDis01 up to the count, so those children must exist. A
        /// count of 0 leaves the animation and icons untouched.
        /// </summary>
        public void ShowFiremanIcons(int count)
        {
            if (count == 0)
                return;
            if (anim_workerAtHome)
            {
                anim_workerAtHome.Play();
            }
            else
            {
                if (workAnimator)
                    workAnimator.Play();
            }

            for (int i = 1; i <= count; i++)
                transform.Find("IconUnitDis0" + i.ToString()).gameObject.SetActive(true);
        }

        /// <summary>
        /// Counts active IconUnitDis0 children from 1 to the given level, which shadows the level
        /// field. There is room while fewer than that are active; for example, level 2 with one
        /// active icon returns true.
        /// </summary>
        public bool HasRoomForFiremen(int level)
        {
            var countUnits = 0;
            for (int i = 1; i <= level; i++)
            {
                if (transform.Find("IconUnitDis0" + i.ToString()).gameObject.activeInHierarchy)
                    countUnits++;
            }

            if (countUnits >= level)
                return false;

            return true;
        }


        /// <summary>
        /// Takes the first free unit, so a caller needs haveFreeWorkers to be true. A unit that is
        /// hidden or has no path point restarts from the house's point. Catapulted targets are
        /// redirected to their catapult.
        /// </summary>
        public Unit SendWorker(BaseObject objToWork, ActionType action)
        {
            var firstWorker = workers.FirstOrDefault(a => a.IsFree);
            if (firstWorker.ObjectPathPoint == null || !firstWorker.gameObject.activeSelf)
                firstWorker.ObjectPathPoint = ObjectPathPoint;
            firstWorker.gameObject.SetActive(true);
            firstWorker.currentAction = action;
            if (objToWork.IsCatapultedObjects)
            {
                objToWork = Catapult.FindCatapult(objToWork);
            }
            firstWorker.StartRunToWorkObject(objToWork);
            firstWorker.isAtHome = false;
            // Once the last free unit leaves, the home animation stops.
            if (freeWorkersCount == 0)
            {
                if (anim_workerAtHome)
                {
                    anim_workerAtHome.Stop();
                }
                else
                {
                    if (workAnimator)
                        workAnimator.Stop();
                }
            }            
            UpdateUnitIcons();
            return firstWorker;
        }

        /// <summary>
        /// Resumes the home animation, marks the unit at home and refreshes the icons.
        /// </summary>
        public void HandleWorkerReturnedHome(Unit worker)
        {
            if (anim_workerAtHome)
            {
                anim_workerAtHome.Play();
            }
            else
            {
                if (workAnimator)
                    workAnimator.Play();
            }
            worker.isAtHome = true;
            UpdateUnitIcons();
        }

        /// <summary>
        /// Shows the first icons up to the at-home count; with 4 icons and 2 units home, icons 0
        /// and 1 render.
        /// </summary>
        private void UpdateUnitIcons()
        {
            for (int i = 0; i < iconUnit.Length; i++)
                iconUnit[i].GetComponent<Renderer>().enabled = i < workersAtHomeCount;
        }
	}
}
