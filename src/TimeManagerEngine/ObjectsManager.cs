/*
 * Creates and tracks the level's map objects. LoadData makes one instance per loaded record from
 * the prefab that GetPrefab picks for its type. It registers each BaseObject in objectsList and in
 * type-specific collections (houses, water columns, halls, portals, and beehives and bees keyed by
 * additionalInfo_2), then pairs portals. HandleWorkFinished reacts to finished actions by
 * removing, restoring, upgrading or replacing objects; replacements come from CreateBuilding,
 * which reuses the old object's position, ID and path point. Firemen queued by AddWarrior are
 * assigned by MoveWarriors to houses tagged "RaptorStantion", and enemies queued by AddEnemy are
 * sent off by WashingEnemies when a pool is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace TimeManagerEngine
{
    /// <summary>
    /// GetPrefab reads most of the prefab fields below. prefab_obstacle is also used directly by
    /// LoadData, and prefab_fireman by ReplaceEmenyToWarrior.
    /// </summary>
    public class ObjectsManager : wqLocalSingletonBehaviour<ObjectsManager>
    {
        /// <summary>
        /// Fallback that GetPrefab returns when no type check matches.
        /// </summary>
        public GameObject prefab_baseObject;

        [Header("Controlled Units")]
        public GameObject prefab_worker;
        public GameObject prefab_fireman;
        public GameObject prefab_wizard;
        public GameObject prefab_humorist;

        [Header("Emenies")]
        public GameObject prefab_enemy_wolf;
        public GameObject prefab_enemy_snake;
        public GameObject prefab_enemy_lion;
        public GameObject prefab_enemy_bird;

        [Header("Buildings")]
        public List<GameObject> prefabs_houses;

        /// <summary>
        /// Indexed by the offset from Obj_WizardHouse01; the fireman and humorist lists below work
        /// the same way with their own first enum value.
        /// </summary>
        public List<GameObject> prefabs_wizardHouses;
        public List<GameObject> prefabs_firemanHouses;
        public List<GameObject> prefabs_humoristHouses;

        [Header("Special")]
        public GameObject prefab_catapult;

        public GameObject prefab_buildingArea;
        public GameObject prefab_hall;
        public GameObject prefab_altar;
        public GameObject prefab_portal;
        public GameObject prefab_farm;
        public GameObject prefab_beehives;
        public GameObject prefab_waterColumn;

        public GameObject prefab_castle;
        public GameObject prefab_devastator;
        public GameObject prefab_machinePort;
        public GameObject prefab_wizardPortalPoint;
        public GameObject prefab_colossus;
        public GameObject prefab_ship;

        [Header("Special Obstacles")]
        public GameObject prefab_obst_bridge01;

        public GameObject prefab_obst_liana;
        public GameObject prefab_obst_fire;
        public GameObject prefab_obst_bonfire;
        public GameObject prefab_obst_paint;
        public GameObject prefab_dig_mark;

        [Header("Production Buildings")]
        public List<GameObject> prefabs_mills;

        public List<GameObject> prefabs_sawmills;
        public List<GameObject> prefabs_quarries;
        public List<GameObject> prefabs_mines;

        [Header("Obstacles")]
        public GameObject prefab_obstacle;

        public GameObject prefab_bees;

        [Header("DD2 Special")]
        public GameObject prefab_pool;

        public GameObject prefab_bbq;

        [Header("Not Used in DD")]
        public GameObject prefab_deadTree;

        public GameObject prefab_gardenTree;
        public GameObject prefab_stoneHeadge;
        public GameObject prefab_magicTree;
        public GameObject prefab_fishnet;
        public GameObject prefab_tower;
        public GameObject prefab_wharf;
        public GameObject prefab_waterlily;
        public GameObject prefab_kraken;
        public GameObject prefab_statue;
        public GameObject prefab_cableway;
        public GameObject prefab_fern;

        [Header("Obstacles Units")]
        public GameObject prefab_gremlin;

        public GameObject prefab_claw;
        public GameObject prefab_sleepyhead;
        public GameObject prefab_troll;
        public GameObject prefab_priest;
        public GameObject prefab_trojan;
        public GameObject prefab_enemy_time_machine;

        [Header("Other")]
        public wqCustomClip clip_fog_alpha;

        public wqCustomClip clip_fog_scale;
        public GameObject prefab_blackHole;

        [HideInInspector]
        public List<BaseObject> objectsList = new List<BaseObject>();

        public List<House> housesList = new List<House>();
        public List<WaterColumn> waterColumnsList = new List<WaterColumn>();
        /// <summary>
        /// Keyed by additionalInfo_2. Only the first beehive with a given key is kept. Building a
        /// beehive looks up the bees stored under the same key in beesList.
        /// </summary>
        public Dictionary<int, Beehives> beehivesList = new Dictionary<int, Beehives>();
        public Dictionary<int, Bees> beesList = new Dictionary<int, Bees>();
        public List<Portal> portalList = new List<Portal>();
        public List<Fireman> firemans;
        /// <summary>
        /// Firemen waiting for a house. AddWarrior adds them without duplicates, and MoveWarriors
        /// removes only the ones it assigns.
        /// </summary>
        public List<Fireman> firemansToHouse = new List<Fireman>();
        /// <summary>
        /// Enemies waiting for the pool, added by AddEnemy without duplicates and sent off by
        /// WashingEnemies.
        /// </summary>
        public List<EnemyUnit> enemysToWashing = new List<EnemyUnit>();
        /// <summary>
        /// Scratch list shared by ReplaceEmenyToWarrior and WashingEnemies. WashingEnemies drops
        /// its entries from enemysToWashing and then empties it.
        /// </summary>
        private List<EnemyUnit> enemysToRemove = new List<EnemyUnit>();
        public List<BaseMapObject> hallsList;

        public List<Vector3> taskObjectPoints = new List<Vector3>();
        public bool poolRestored;
               
        /// <summary>
        /// DeInit runs on each object before it is destroyed. DestroyImmediate removes it at once
        /// rather than at the end of the frame, so a LoadData in the same frame starts from an
        /// empty hierarchy.
        /// </summary>
        public void ClearAll()
        {            
            foreach (var item in objectsList)
            {
                item.DeInit(false, 0);
                DestroyImmediate(item.gameObject);
            }
            // Lists are cleared only after the loop, because removing from objectsList while
            // enumerating it would throw.
            objectsList.Clear();
            housesList.Clear();
            waterColumnsList.Clear();
            beehivesList.Clear();
            beesList.Clear();
            firemans.Clear();
            firemansToHouse.Clear();
            enemysToWashing.Clear();
            enemysToRemove.Clear();
            taskObjectPoints.Clear();
            portalList.Clear();
            hallsList.Clear();
        }

        /// <summary>
        /// Deinitialises houses without destroying them or changing any list.
        /// </summary>
        public void DeInitHouses()
        {
            foreach (var item in housesList)
            {
                item.DeInit(false, 0);
            }
        }

        /// <summary>
        /// Returns each distinct prefab name once, in first-seen order. Types are used as stored,
        /// without the GameConsts.UpdateObjType conversion that LoadData applies.
        /// </summary>
        public List<string> GetUniqPrefabList(List<LDObject> objects)
        {
            List<string> res = new List<string>();
            foreach (LDObject obj in objects)
            {
                string prefabName = GetPrefab((ObjectType)obj.type).name;
                if (!res.Contains(prefabName))
                {
                    res.Add(prefabName);
                }
            }
            return res;
        }

        /// <summary>
        /// Appends to the existing registries rather than replacing them, so ClearAll belongs
        /// before reloading. Every record is instantiated and registered first; portal pairing runs
        /// only after all portals exist.
        /// </summary>
        public void LoadData(List<LDObject> objects)
        {
            Vector3 pnt = Vector3.zero;
            foreach (LDObject obj in objects)
            {
                pnt.x = obj.pos_x;
                pnt.y = obj.pos_y;
                // Depth is tied to y: each unit of y adds 0.000001 to z. For example, y = 100
                // gives z = manager z + 0.0001, so overlapping objects get distinct z values
                // ordered by height.
                pnt.z = transform.position.z + pnt.y * 0.000001f;
                // The converted type is written back into the record before prefab lookup and Init
                // use it.
                obj.type = GameConsts.UpdateObjType(obj.type);
                var prefab = GetPrefab((ObjectType)obj.type);
                // Obstacle units replace GetPrefab's choice with the generic obstacle and move 0.2
                // toward negative z. Bees move 0.1.
                if (GameConsts.IsObstacleUnit((ObjectType)obj.type))
                {
                    prefab = prefab_obstacle;
                    pnt.z -= 0.2f;
                }
                if ((ObjectType)obj.type == ObjectType.Obst_Bees)
                {
                    pnt.z -= 0.1f;
                }
                var go = Instantiate(prefab, pnt, Quaternion.identity);
                // Setting transform.parent keeps the world position given to Instantiate, so the
                // depth computed above survives reparenting.
                go.transform.parent = transform;
                if ((ObjectType)obj.type == ObjectType.Obj_Altar)
                {
                    // Altars ignore the y-based depth and get a fixed local z of -100.
                    go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, -100);
                }
                var bObj = go.GetComponent<BaseObject>();
                bObj.ObjectID = obj.id;
                bObj.additionalInfo_1 = obj.additionalInfo_1;
                bObj.additionalInfo_2 = obj.additionalInfo_2;
                bObj.additionalInfo_3 = obj.additionalInfo_3;

                // These are static slots. If several records have the same car type, the last one
                // loaded wins.
                if ((ObjectType)obj.type == ObjectType.kObject_car_enter)
                {
                    CarController.enterObj = bObj;
                }
                if ((ObjectType)obj.type == ObjectType.kObject_car_start)
                {
                    CarController.exitObj = bObj;
                }

                // Copied component by component. A record without a spawn point gets Vector3.zero.
                if (obj.spawnPoint != null)
                {
                    bObj.spawnPoint = new Vector3(obj.spawnPoint.x, obj.spawnPoint.y, obj.spawnPoint.z);
                }
                else
                {
                    bObj.spawnPoint = Vector3.zero;
                }
                // ID, extra info, spawn point and path point are all set before Init receives the
                // type.
                bObj.ObjectPathPoint = PathGraph.I.GetPathPointById(obj.object_pointId);
                bObj.Init((ObjectType)obj.type);
                // Obstacles, resources and enemy units get names like "PrefabName (Type)".
                // Building places show their objToBuild and farms their farmType.
                if (bObj.IsObstacle || bObj.IsResource || bObj.IsEnemyUnit)
                {
                    go.name = string.Format("{0} ({1})", prefab.name, bObj.ObjectType);
                } else if (bObj.IsBuildingPlace)
                {
                    go.name = string.Format("{0} ({1})", prefab.name, (bObj as BuildingArea).objToBuild);
                }
                else if (bObj.IsFarm)
                {
                    go.name = string.Format("{0} ({1})", prefab.name, (bObj as Farm).farmType);                    
                }
                else
                {
                    go.name = prefab.name;
                }
                objectsList.Add(bObj);
                // Fireman houses use InitNewWorkers and other houses InitWorkers. Null means there
                // is no previous house; HandleWorkFinished passes the replaced house on upgrade or
                // build.
                if (bObj.IsHouse || bObj.IsFiremanHouse || bObj.IsWizardHouse || bObj.IsHumoristHouse)
                {
                    housesList.Add(bObj as House);
                    if (!bObj.IsFiremanHouse)
                    {
                        (bObj as House).InitWorkers(null);
                    } else
                    {
                        (bObj as House).InitNewWorkers(null);
                    }
                }

                if (bObj.IsWaterColumn)
                {
                    waterColumnsList.Add(bObj as WaterColumn);
                }

                if (bObj.IsBeeHives)
                {
                    // If two beehives share an additionalInfo_2, only the first is registered; the
                    // same applies to bees below.
                    if (!beehivesList.ContainsKey(bObj.additionalInfo_2))
                    {
                        beehivesList.Add(bObj.additionalInfo_2, bObj as Beehives);
                    }
                }

                if (bObj.IsObst_Bees)
                {
                    if (!beesList.ContainsKey(bObj.additionalInfo_2))
                    {
                        beesList.Add(bObj.additionalInfo_2, bObj as Bees);
                    }
                }

                if (bObj.IsHall)
                {
                    hallsList.Add(bObj as BaseMapObject);
                }

                if (bObj.IsPortal)
                {
                    portalList.Add(bObj as Portal);
                }

            }

            // Walks portalList backwards and asks Catapult.FindTarget for an Obj_Portal from each
            // unpaired portal's path point. Both sides are linked and removed from
            // unpairedPortals, so the partner is skipped when the loop reaches it. A portal with
            // no match stays unpaired.
            var unpairedPortals = new List<Portal>(portalList);
            for (int i = portalList.Count - 1; i >= 0; i--)
            {
                if (portalList[i].otherPortal == null && unpairedPortals.Contains(portalList[i]))
                {
                    PathPoint fromPnt = portalList[i].ObjectPathPoint;
                    List<ObjectType> targets = new List<ObjectType>
                    {
                        ObjectType.Obj_Portal
                    };
                    BaseObject portB = Catapult.FindTarget(fromPnt, targets, false);
                    if (portB)
                    {
                        portalList[i].otherPortal = portB as Portal;
                        (portB as Portal).otherPortal = portalList[i];
                        unpairedPortals.Remove(portalList[i]);
                        unpairedPortals.Remove(portB as Portal);
                    }
                }
            }
        }

        /// <summary>
        /// An ordered chain where the first matching check wins, so order matters wherever type
        /// checks overlap. For example, Obj_House01 + 2 returns prefabs_houses[2]. Anything
        /// unmatched falls through to prefab_baseObject.
        /// </summary>
        public GameObject GetPrefab(ObjectType objType)
        {
            if (GameConsts.IsHall(objType)) return prefab_hall;
            if (GameConsts.IsPool(objType)) return prefab_pool;
            if (GameConsts.IsBbq(objType)) return prefab_bbq;
            if (GameConsts.IsCatapult(objType)) return prefab_catapult;
            if (GameConsts.IsHouse(objType)) return prefabs_houses[(int)objType - (int)ObjectType.Obj_House01];
            if (GameConsts.IsWizardHouse(objType)) return prefabs_wizardHouses[(int)objType - (int)ObjectType.Obj_WizardHouse01];
            if (GameConsts.IsFiremanHouse(objType)) return prefabs_firemanHouses[(int)objType - (int)ObjectType.Obj_FiremanHouse01];
            if (GameConsts.IsHumoristHouse(objType)) return prefabs_humoristHouses[(int)objType - (int)ObjectType.Obj_HumoristHouse01];
            // A production building that fails all four sub-checks skips the else branch and gets
            // prefab_baseObject.
            if (GameConsts.IsProductionBuilding(objType))
            {
                if (GameConsts.IsMill(objType)) return prefabs_mills[(int)objType - (int)ObjectType.Obj_Mill01];
                if (GameConsts.IsSawmill(objType)) return prefabs_sawmills[(int)objType - (int)ObjectType.Obj_Sawmill01];
                if (GameConsts.IsQuarry(objType)) return prefabs_quarries[(int)objType - (int)ObjectType.Obj_Quarry01];
                if (GameConsts.IsMine(objType)) return prefabs_mines[(int)objType - (int)ObjectType.Obj_Mine01];
            } else
            {
                if (GameConsts.IsFarm(objType)) return prefab_farm;
                if (objType == ObjectType.Obj_BuildingPlace) return prefab_buildingArea;
                if (GameConsts.IsWaterColumn(objType)) return prefab_waterColumn;
                if (GameConsts.IsPortal(objType)) return prefab_portal;
                if (GameConsts.IsDevastator(objType)) return prefab_devastator;
                if (GameConsts.IsMachinePort(objType)) return prefab_machinePort;
                if (GameConsts.IsWizardPortPoint(objType)) return prefab_wizardPortalPoint;
                if (GameConsts.IsDigMark(objType)) return prefab_dig_mark;
                if (GameConsts.IsTrojan(objType)) return prefab_trojan;
                if (GameConsts.IsAltar(objType)) return prefab_altar;
                if (GameConsts.IsObst_Bees(objType)) return prefab_bees;
                if (GameConsts.IsBeeHives(objType)) return prefab_beehives;
                if (GameConsts.IsCastle(objType)) return prefab_castle;
                if (GameConsts.IsStatue(objType)) return prefab_statue;
                if (GameConsts.IsObst_Ship(objType)) return prefab_ship;
                if (GameConsts.IsObst_Colossus(objType)) return prefab_colossus;
                // Gates map to the time machine only on level 50. On other levels they continue
                // down the chain, reaching the generic obstacle if IsObstacle holds.
                if (GameConsts.IsGate(objType) && Player.Instance.CurrentLevel == 50) return prefab_enemy_time_machine;
                if (GameConsts.IsObst_Sleepyhead(objType)) return prefab_sleepyhead;
                if (GameConsts.IsObst_Troll(objType)) return prefab_troll;

                // Each special obstacle prefab is used only if it is assigned, because a missing
                // Unity reference tests false. Otherwise the type gets prefab_obstacle.
                if (GameConsts.IsObstacle(objType) && (GameConsts.IsObst_Bridge01(objType) || GameConsts.IsLiana(objType) || GameConsts.IsFire(objType) || GameConsts.IsObst_Signalfire(objType) || GameConsts.IsPaint(objType)))
                {
                    if (GameConsts.IsObst_Bridge01(objType) && prefab_obst_bridge01)
                    {
                        return prefab_obst_bridge01;
                    }
                    if (GameConsts.IsLiana(objType) && prefab_obst_liana)
                    {
                        return prefab_obst_liana;
                    }
                    if (GameConsts.IsFire(objType) && prefab_obst_fire)
                    {
                        return prefab_obst_fire;
                    }
                    if (GameConsts.IsObst_Signalfire(objType) && prefab_obst_bonfire)
                    {
                        return prefab_obst_bonfire;
                    }
                    if (GameConsts.IsPaint(objType) && prefab_obst_paint)
                    {
                        return prefab_obst_paint;
                    }
                    return prefab_obstacle;
                } else if (GameConsts.IsObstacle(objType) || GameConsts.IsResource(objType))
                {
                    return prefab_obstacle;
                }
                if (GameConsts.IsDeadTree(objType)) return prefab_deadTree;
                if (GameConsts.IsGardenTree(objType)) return prefab_gardenTree;
                if (GameConsts.IsStoneheadge(objType)) return prefab_stoneHeadge;
                if (GameConsts.IsMagicTree(objType)) return prefab_magicTree;
                if (GameConsts.IsFishNet(objType)) return prefab_fishnet;
                if (GameConsts.IsTower(objType)) return prefab_tower;
                if (GameConsts.IsWharf(objType)) return prefab_wharf;
                if (GameConsts.IsWaterlily(objType)) return prefab_waterlily;
                if (GameConsts.IsCableway(objType)) return prefab_cableway;                
                if (objType == ObjectType.kObject_Enemy_Gremlin) return prefab_gremlin;
                if (objType == ObjectType.kObject_Enemy_Claw) return prefab_claw;

                // These enemy prefabs only reach callers other than LoadData, since LoadData swaps
                // in prefab_obstacle for all obstacle units.
                if (GameConsts.IsObstacleUnit(objType))
                {
                    if (GameConsts.IsEnemyBird(objType)) return prefab_enemy_bird;
                    if (GameConsts.IsEnemyWolf(objType)) return prefab_enemy_wolf;
                    if (GameConsts.IsEnemyLion(objType)) return prefab_enemy_lion;
                    if (GameConsts.IsEnemySnake(objType)) return prefab_enemy_snake;
                }
            }
            return prefab_baseObject;
        }

        /// <summary>
        /// Keys are PathInfo instances and values are houses. A null houses argument means all
        /// houses. A house that is itself the target gets a one-point path of length 1. Houses
        /// whose path length is approximately PNT_NO_WAY are left out.
        /// </summary>
        private Dictionary<PathInfo, House> GetHousesWithPathesTo(BaseObject target, List<House> houses, bool ignoreObstacles = false)
        {
            Dictionary<PathInfo, House> res = new Dictionary<PathInfo, House>();
            if (houses == null)
            {
                houses = housesList;
            }
            foreach (var house in houses)
            {
                PathInfo path = null;
                if (house == target)
                {
                    path = new PathInfo();
                    path.Add(target.ObjectPathPoint);
                    path.length = 1;
                }
                else
                {
                    path = PathGraph.I.CalculatePath(house.ObjectPathPoint, target.ObjectPathPoint, ignoreObstacles);
                }
                if (!Mathf.Approximately(path.length, PathPointToFind.PNT_NO_WAY))
                {
                    res.Add(path, house);
                }
            }
            return res;
        }

        /// <summary>
        /// For each requested worker type, filters housesList to houses of that workerType and
        /// merges their reachable paths into one dictionary.
        /// </summary>
        public Dictionary<PathInfo, House> GetPathesToPerformAction(BaseObject objToWork, List<ResourceType> neededHouseTypes, bool ignoreObstacles)
        {
            Dictionary<PathInfo, House> rez = new Dictionary<PathInfo, House>();
            foreach (ResourceType curHouseType in neededHouseTypes)
            {
                    List<House> houses = housesList.Where(a => a.workerType == curHouseType).ToList();
                    GetHousesWithPathesTo(objToWork, houses, ignoreObstacles).Do(a => rez.Add(a.Key, a.Value));
            }
            return rez;
        }        

        /// <summary>
        /// Sums workersCount per worker type over reachable houses, with obstacles respected, and
        /// lets ResourcesAmount decide. For example, if 3 workers of a type are needed and two
        /// reachable houses hold 2 each, the total is 4.
        /// </summary>
        public bool PathExists(BaseObject objToWork, ResourcesAmount workersAmount)
        {
            var pathes = GetPathesToPerformAction(objToWork, workersAmount.WorkersTypes, false);
            ResourcesAmount workers = new ResourcesAmount();
            pathes.Values.Do(a => workers[a.workerType] += a.workersCount);
            return workers.IsEnoughWorkers(workersAmount);            
        }

        /// <summary>
        /// The action blocks below are independent ifs, so one call can run several of them.
        /// Act_Res_Take, for instance, runs the removal block and then the reward override.
        /// </summary>
        public void HandleWorkFinished(BaseMapObject obj, ActionType action)
        {
            ResourcesAmount reward = GameLogicManager.I.GetReward(action, obj);
            // A hall taking resources adds the action's amount, with workers reset, and then
            // decreases it again attributed to the hall; its reward is set to null.
            if (obj.IsHall && action == ActionType.Act_Res_Take)
            {
                Player.I.AddResources(GameLogicManager.I.GetResourcesAmountForAction(action, obj).ResetWorkers(), null);
                Player.I.DecreaseResources(GameLogicManager.I.GetResourcesAmountForAction(action, obj).ResetWorkers(), obj);
                reward = null;
            } else
            {
                reward = GameLogicManager.I.GetReward(action, obj);
            }
            
            // Halls are never removed here, and ferns get BeforeObjectDestroyed but are not
            // deinitialised. A taken resource shrinks to zero over 0.2 s before DeInit. An object
            // leaves objectsList only if DeInit returns true.
            if (action == ActionType.Act_Obst_Remove || action == ActionType.Act_Res_Take)
            {
                if (!obj.IsHall)
                {
                    GameLogicManager.I.BeforeObjectDestroyed(obj);
                    if (!obj.IsFern)
                    {
                        if (action == ActionType.Act_Res_Take)
                        {
                            obj.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InOutCubic).OnComplete(() =>
                            {
                                if (obj.DeInit(true, 0.1f))
                                {
                                    objectsList.Remove(obj);
                                }
                            });
                        }
                        else if (action != ActionType.Act_restore_trojan)
                        {
                            if (obj.DeInit(true, 0.1f))
                            {
                                objectsList.Remove(obj);
                            }
                        }
                    }
                }                
            }

            // Any non-hall object finishing Act_Res_Take must be an Obstacle, since the cast
            // result is dereferenced. Objects made by an altar use the altar reward; other
            // creators use their Act_Res_Product reward.
            if (action == ActionType.Act_Res_Take && !obj.IsHall && (obj as Obstacle).creator != ObjectType.Obj_None)
            {
                if ((obj as Obstacle).creator == ObjectType.Obj_Altar)
                {
                    reward = ObjectsDataManager.I.GetAltarReward(obj.ObjectType);
                }
                else
                {
                    reward = ObjectsDataManager.I.GetReward((obj as Obstacle).creator, ActionType.Act_Res_Product); 
                }
            }
            
            if (action == ActionType.Act_Obj_Disable_Devastator)
            {
                GameLogicManager.I.BeforeObjectDestroyed(obj);
            }

            if (action == ActionType.Act_restore_trojan)
            {
                GameLogicManager.I.BeforeObjectDestroyed(obj);
            }

            // Unregisters and deinitialises the building, then puts a building place with the same
            // ID and path point in its position.
            if (action == ActionType.Act_Obj_Demolish)
            {                             
                GameLogicManager.I.BeforeObjectDestroyed(obj);
                if (obj.IsHouse || obj.IsFiremanHouse || obj.IsWizardHouse || obj.IsHumoristHouse)
                {
                    housesList.Remove(obj as House);
                }
                objectsList.Remove(obj);
                obj.DeInit(true, 0f);
                CreateBuilding(obj, ObjectType.Obj_BuildingPlace);
            }

            // Farms and garden trees upgrade in place. Other objects are replaced by their
            // GetUpgradeType. The old house is passed to the new one so its workers carry over,
            // and then dropped from housesList; CreateBuilding has already added the new one.
            if (action == ActionType.Act_Obj_Upgrade)
            {
                BaseMapObject newObject = null;
                if (obj.IsFarm)
                {
                    newObject = obj;
                    (obj as Farm).Restore();
                }
                else if (obj.IsGardenTree)
                {
                    newObject = obj;
                    (obj as GardenTree).SetState(GardenTree.State.tree);
                }
                else
                {
                    ObjectType newObjType = GameConsts.GetUpgradeType(obj.ObjectType);
                    obj.DeInit(true, 0f);
                    objectsList.Remove(obj);
                    newObject = CreateBuilding(obj, newObjType);
                    if (obj.IsHouse || obj.IsFiremanHouse || obj.IsWizardHouse || obj.IsHumoristHouse)
                    {
                        if (!newObject.IsFiremanHouse)
                        {
                            (newObject as House).InitWorkers(obj as House);
                        } 
                        else
                        {
                            (newObject as House).InitNewWorkers(obj as House);
                            if (newObject.IsFiremanHouse)
                            { 
                                MoveWarriors();
                            }
                        }
                        housesList.Remove(obj as House);
                    }
                    else if (obj.IsMill || obj.IsMine || obj.IsSawmill || obj.IsQuarry)
                    {
                        // Production buildings carry over their spawn point and product. The
                        // product is reparented so it follows the new building.
                        var pB = newObject as ProductionBuilding;
                        pB.spawnPoint = obj.spawnPoint;
                        pB.product = (obj as ProductionBuilding).product;
                        if (pB.product != null)
                        {
                            pB.product.transform.parent = pB.transform;
                        }
                    }
                }
                // Receives either the same object or its replacement.
                GameLogicManager.I.AfterObjectCreated(newObject);
            }

            // Restorable objects are restored in place. Anything else is treated as a BuildingArea
            // and replaced by its objToBuild. For a pool, newObject stays null, and that null is
            // what AfterObjectCreated receives.
            if (action == ActionType.Act_Obj_Build)
            {
                BaseMapObject newObject = null;

                if (obj.IsPool)
                {
                    Debug.LogError("Building Pool");
                    WashingEnemies();
                } else if (obj.IsWaterColumn)
                {
                    (obj as WaterColumn).Restore();
                    newObject = obj;
                }
                else if (obj.IsBeeHives)
                {
                    (obj as Beehives).Restore();
                    newObject = obj;
                    // The bees with the same additionalInfo_2 are hidden and deinitialised over
                    // 0.5 s. They stay in beesList even when removed from objectsList.
                    if (beesList.ContainsKey(obj.additionalInfo_2))
                    {                        
                        beesList[obj.additionalInfo_2].HideBees();
                        if (beesList[obj.additionalInfo_2].DeInit(true, 0.5f))
                        {
                            objectsList.Remove(beesList[obj.additionalInfo_2]);
                        }
                    }
                } else if (obj.IsPortal)
                {
                    (obj as Portal).Activate();
                    newObject = obj;
                } 
                else if (obj.IsAltar) 
                {
                    (obj as Altar).Restore();
                    newObject = obj;
                } 
                else if (obj.IsStatue) 
                {
                    (obj as Statue).Restore();
                    newObject = obj;
                } 
                else if (obj.IsCastle)
                {
                    (obj as Castle).Restore();
                    newObject = obj;
                }
                else if (obj.IsDeadTree)
                {
                    (obj as DeadTree).Restore();
                    newObject = obj;
                }
                else if (obj.IsGardenTree)
                {
                    (obj as GardenTree).SetState(GardenTree.State.sprout);
                    newObject = obj;
                }
                else if (obj.IsStoneheadge)
                {
                    (obj as Stoneheadge).Restore();
                    newObject = obj;
                }
                else if (obj.IsMagicTree)
                {
                    (obj as MagicTree).Restore();
                    newObject = obj;
                }
                else if (obj.IsFishNet)
                {
                    (obj as FishNet).Restore();
                    newObject = obj;
                }
                else if (obj.IsTower)
                {
                    (obj as Tower).Restore();
                    newObject = obj;
                }
                else if (obj.IsWharf)
                {
                    (obj as Wharf).Restore();
                    newObject = obj;
                }
                else if (obj.IsCableway)
                {
                    (obj as Cableway).Restore();
                    newObject = obj;
                }
                else
                {
                    // Only BuildingArea objects reach this branch, because objToBuild is read from
                    // the cast. The caller copies spawnPoint itself because CreateBuilding does
                    // not.
                    ObjectType newObjType = (obj as BuildingArea).objToBuild;
                    obj.DeInit(true, 0f);
                    objectsList.Remove(obj);
                    newObject = CreateBuilding(obj, newObjType);
                    newObject.spawnPoint = obj.spawnPoint;
                    if (newObject.IsHouse || newObject.IsFiremanHouse || newObject.IsWizardHouse || newObject.IsHumoristHouse)
                    {
                        if (!newObject.IsFiremanHouse)
                        {
                            (newObject as House).InitWorkers(obj as House);
                        }
                        else
                        {
                            (newObject as House).InitNewWorkers(obj as House);
                            if (newObject.IsFiremanHouse)
                            {
                                MoveWarriors();
                            }
                        }
                        // Building a house clears the reward.
                        reward = null;
                    }
                }
                GameLogicManager.I.AfterObjectCreated(newObject);
            }

            if (action == ActionType.Act_Obj_Work && obj.IsFarm)
            {
                (obj as Farm).InitFarm();
            }
        }

        public void HandleWorkStarted(BaseMapObject obj, ActionType action)
        {
        }

        /// <summary>
        /// Copies position, ID, path point and additionalInfo_3, with additionalInfo_3 set after
        /// Init. Houses are added to housesList. The old object stays registered; callers must
        /// DeInit it and remove it from objectsList.
        /// </summary>
        private BaseMapObject CreateBuilding(BaseObject insteadOf, ObjectType objType)
        {
            var prefab = GetPrefab(objType);
            var go = Instantiate(prefab, insteadOf.transform.position, Quaternion.identity);
            go.transform.parent = transform;
            var bObj = go.GetComponent<BaseObject>();
            bObj.ObjectID = insteadOf.ObjectID;
            bObj.ObjectPathPoint = insteadOf.ObjectPathPoint;
            bObj.Init(objType);
            objectsList.Add(bObj);
            if (GameConsts.IsHouse(objType) || GameConsts.IsFiremanHouse(objType) || GameConsts.IsWizardHouse(objType) || GameConsts.IsHumoristHouse(objType))
            {
                housesList.Add(bObj as House);
            }
            bObj.additionalInfo_3 = insteadOf.additionalInfo_3;
            return bObj as BaseMapObject;
        }

        private void OnBGColliderClicked()
        {
            GameLogicManager.I.ResetSelectedObject();
        }

        /// <summary>
        /// First object with the ID, or null when none matches.
        /// </summary>
        public BaseObject GetObjectById(int id)
        {
            return objectsList.FirstOrDefault(a => a.ObjectID == id);
        }      

        /// <summary>
        /// Live enemies are told to RunToDie but stay queued. Destroyed entries, which compare
        /// equal to null in Unity, and enemies replaced by ReplaceEmenyToWarrior are removed after
        /// the loop so the list is not changed while it is enumerated.
        /// </summary>
        public void WashingEnemies()
        {
            Debug.Log("Банный день");
            foreach (var enemy in enemysToWashing) {
                if (enemy) {                    
                    enemy.RunToDie();
                } else {
                    enemysToRemove.Add(enemy);
                }
            }
            for (int i = enemysToRemove.Count - 1; i >= 0; i--) {
                if (enemysToWashing.Contains(enemysToRemove[i])) {
                    enemysToWashing.Remove(enemysToRemove[i]);
                }
            }
            enemysToRemove.Clear();
        }

        /// <summary>
        /// The new fireman copies the enemy's position, path point and rotation, with x rotation
        /// zeroed. The enemy is queued for removal from enemysToWashing at the next WashingEnemies.
        /// Passing false keeps the fireman queued until the next MoveWarriors call.
        /// </summary>
        public void ReplaceEmenyToWarrior(EnemyUnit enemy)
        {
            var fireman = Instantiate(prefab_fireman, transform).GetComponent<Fireman>();
            fireman.transform.position = enemy.transform.position;
            var rot = enemy.transform.eulerAngles;
            rot.x = 0;
            fireman.modelTransfrom.eulerAngles = rot;
            fireman.ObjectPathPoint = enemy.ObjectPathPoint;
            enemysToRemove.Add(enemy);
            AddWarrior(fireman, false);
        }

        /// <summary>
        /// Defers the parameterless MoveWarriors by delay seconds through ScheduleHelper.
        /// </summary>
        public void MoveWarriors(float delay)
        {
            ScheduleHelper.I.ScheduleAction(MoveWarriors, delay, true);
        }

        /// <summary>
        /// Each queued fireman goes to the first tagged House, in FindGameObjectsWithTag order,
        /// that has a non-empty path to it and is not full. foundHouse records houses filled during
        /// this call so later firemen skip them. Firemen without a house stay queued for a later
        /// call.
        /// </summary>
        public void MoveWarriors()
        {
            Debug.Log ("ObjectsManager:MoveWarriors");
            var RaptorStantionsGO = GameObject.FindGameObjectsWithTag("RaptorStantion");
            if (RaptorStantionsGO.Length > 0)
            {
                House house = null;
                List<Fireman> firemansToRemove = new List<Fireman>();
                List<House> foundHouse = new List<House>();
                foreach (var fireman in firemansToHouse)
                {
                    for (int i = 0; i < RaptorStantionsGO.Length; i++)
                    {
                        house = RaptorStantionsGO[i].GetComponent<House>();
                        if (house)
                        {
                            var objPath = PathGraph.I.CalculatePath(house.ObjectPathPoint, fireman.ObjectPathPoint, false);
                            // A null or empty path means the fireman cannot be reached from this
                            // house.
                            if (objPath != null && objPath.Count != 0)
                            {
                                // A house counts as full when its worker count equals its level.
                                // For example, a level-2 house with one worker accepts one more
                                // fireman and is then skipped.
                                if (house.workers.Count == house.level)
                                {
                                    Debug.Log("1<color=red> Дом занят!</color>");
                                    foundHouse.Add(house);
                                }
                                if (!foundHouse.Contains(house))
                                {
                                    fireman.objectHouse = house;
                                    house.workers.Add(fireman);
                                    fireman.currReward.AddResources(ObjectsDataManager.I.GetReward(ObjectType.Obst_HumanWarrior, ActionType.Act_Obst_Remove));
                                    // A random start delay from 0 to 1 s keeps firemen assigned in
                                    // the same call from leaving together.
                                    ScheduleHelper.I.ScheduleAction(fireman.GoToHouse, UnityEngine.Random.Range(0.0f, 1.0f), true);
                                    AudioManager.I.PlaySound(AudioClipId.sound_fireman_start_walk, 0f);
                                    firemansToRemove.Add(fireman);
                                    if (house.workers.Count == house.level)
                                        foundHouse.Add(house);
                                    Debug.LogFormat("workersCount = {0}, freeWorkersCount = {1}, workersAtHomeCount = {2}", house.workersCount, house.freeWorkersCount, house.workersAtHomeCount);
                                    // Also treats the house as full when every counted worker is
                                    // at home.
                                    if (house.workersCount == house.workersAtHomeCount)
                                    {
                                        Debug.Log("2<color=red> Дом занят!</color>");
                                        foundHouse.Add(house);
                                        break;
                                    }
                                    break;
                            }

                            }
                        }
                    }
                }
                // Removal waits until the loop ends, because firemansToHouse is being enumerated
                // above.
                for (int i = 0; i < firemansToRemove.Count; i++)
                {
                    firemansToHouse.Remove(firemansToRemove[i]);
                }
                
            } else
            {
                Debug.Log("Нет построенных домов войнов");
            }
        }

        /// <summary>
        /// Every object tagged "RaptorStantion" must have a House component, since the GetComponent
        /// result is dereferenced.
        /// </summary>
        private void DeInitRaprots()
        {
            var RaptorStantionsGO = GameObject.FindGameObjectsWithTag("RaptorStantion");
            if (RaptorStantionsGO.Length > 0)
            {
                for (int i = 0; i < RaptorStantionsGO.Length; i++)
                {
                    RaptorStantionsGO[i].GetComponent<House>().DeInit(false, 0f);
                }
            }
        }

        /// <summary>
        /// Queued enemies are sent off only when WashingEnemies runs, which happens when a pool is
        /// built.
        /// </summary>
        public void AddEnemy(EnemyUnit enemy)
        {
            if (!enemysToWashing.Contains(enemy))
            {
                enemysToWashing.Add(enemy);
            }
        }

        /// <summary>
        /// With move left true, assignment is tried at once for all queued firemen, not just this
        /// one.
        /// </summary>
        public void AddWarrior(Fireman fireman, bool move = true)
        {
            if (!firemansToHouse.Contains(fireman))
            {
                firemansToHouse.Add(fireman);
            }
            if (move)
            {
                MoveWarriors();
            }
        }
    }
}
