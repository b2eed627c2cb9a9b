/*
 * Spawns gremlin and claw enemies from records that LoadData builds out of level data, and tracks
 * which of them are currently alive. LoadData resolves object and path point IDs, adds pool
 * entries and subscribes to object destruction, and ClearAll undoes all of that. On each Update,
 * an enemy that is not alive and whose blocking objects are all gone adds game time to its own
 * counter. Once the counter reaches the enemy's delay, the enemy is taken from the pool.
 * HandleEnemyDestroyed drops the live instance and its counter, so the same record can spawn
 * again.
 */
using DDay;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    public class EnemyManager : wqLocalSingletonBehaviour<EnemyManager>
    {
        [Serializable]
        public class EnemyPathPoint
        {
            public PathPoint point;
            public int delay;
            public bool isOneShot = false;
        }

        [Serializable]
        public class EnemyPath
        {
            public List<EnemyPathPoint> points = new List<EnemyPathPoint>();
        }

        [Serializable]
        public class EnemyObjectToRemove
        {
            public BaseObject obj;
        }

        [Serializable]
        public class EnemyStartConditions
        {
            public List<EnemyObjectToRemove> objectsToRemove = new List<EnemyObjectToRemove>();
        }

        [Serializable]
        public class EnemyInfo
        {
            public int id;
            public ObjectType objectType;
            public EnemyPath path;
            public EnemyStartConditions conditions;
            public int delay;

            /// <summary>
            /// The hash-based id is only a default. LoadData overwrites it with the id from the
            /// level data.
            /// </summary>
            public EnemyInfo()
            {
                id = Mathf.Abs(GetHashCode());
                path = new EnemyPath();
                conditions = new EnemyStartConditions();
            }
        }

        /// <summary>
        /// enemies keeps every record for the level. enemyInstances holds only the records that are
        /// currently alive, and delays holds the time built up by records waiting to spawn.
        /// </summary>
        public List<EnemyInfo> enemies = new List<EnemyInfo>();
        public Dictionary<EnemyInfo, BaseMoveableObject> enemyInstances = new Dictionary<EnemyInfo, BaseMoveableObject>();
        Dictionary<EnemyInfo, float> delays = new Dictionary<EnemyInfo, float>();

        public event Action<Gremlin> gremlinWasCreated_event;
        public event Action gremlinWasDestroied_event;
        public event Action priestWasDestroied_event;
        public event Action gremlinAchievement;
        public event Action<DDClaw> clawWasCreated_event;
        public event Action clawWasDestroied_event;

        public override void DoAwake()
        {
            base.DoAwake();
        }

        /// <summary>
        /// Clearing the events drops every subscriber, so none is called or kept referenced once
        /// this manager is gone.
        /// </summary>
        public override void OnDestroy()
        {
            gremlinWasCreated_event = null;
            gremlinWasDestroied_event = null;
            priestWasDestroied_event = null;
            clawWasCreated_event = null;
            clawWasDestroied_event = null;
            gremlinAchievement = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Removing a handler that was never added does nothing, so this is harmless before
        /// LoadData. Each LoadData call adds one subscription, and each call here removes one.
        /// </summary>
        public void ClearAll()
        {
            DDObjectsPool.Clear();
            enemies.Clear();
            enemyInstances.Values.Do(a => Destroy(a.gameObject));
            enemyInstances.Clear();
            delays.Clear();
            wqLocalSingletonBehaviour<GameLogicManager>.Instance.event_beforeObjectDestroyed -= HandleObjectDestroyed;
        }

        public void LoadData(List<LDEnemyInfo> ldEnemies)
        {
            foreach (var ldEnemy in ldEnemies)
            {
                var enemy = new EnemyManager.EnemyInfo();
                enemy.id = ldEnemy.id;
                enemy.objectType = (ObjectType)ldEnemy.objectType;
                enemy.delay = ldEnemy.delay;
                // If GetObjectById gives null, that entry never blocks spawning, because Update
                // waits only on non-null objects.
                foreach (var objectToRemove in ldEnemy.conditions.objectsToRemove)
                {
                    var objectInfo = new EnemyObjectToRemove();
                    objectInfo.obj = wqLocalSingletonBehaviour<ObjectsManager>.Instance.GetObjectById(objectToRemove.obj_id);
                    enemy.conditions.objectsToRemove.Add(objectInfo);
                }
                foreach (var ldPoint in ldEnemy.path.points)
                {
                    var pointInfo = new EnemyPathPoint();
                    pointInfo.delay = ldPoint.delay;
                    pointInfo.point = wqLocalSingletonBehaviour<PathGraph>.Instance.GetPathPointById(ldPoint.globalPathPoint_id);
                    pointInfo.isOneShot = ldPoint.isOneShot;
                    enemy.path.points.Add(pointInfo);
                }
                // One pool entry of the matching kind is added for each enemy record before any
                // spawn happens.
                if (GameConsts.IsClaw(enemy.objectType))
                {
                    DDObjectsPool.AddClaw();
                }
                if (GameConsts.IsGremlin(enemy.objectType))
                {
                    DDObjectsPool.AddGremlin();
                }
                enemies.Add(enemy);
            }
            wqLocalSingletonBehaviour<GameLogicManager>.Instance.event_beforeObjectDestroyed += HandleObjectDestroyed;
        }

        void HandleObjectDestroyed(BaseObject obj)
        {
            // Removes the destroyed object from every enemy's blocking list, so enemies waiting on
            // it can start once nothing else blocks them.
            enemies.Do(a => a.conditions.objectsToRemove.RemoveAll(b => b.obj == obj));
        }

        /// <summary>
        /// Only enemies still in enemyInstances are handled. Removing the delay counter as well
        /// makes the record wait out its full delay again before it respawns.
        /// </summary>
        public void HandleEnemyDestroyed(BaseObject enemy, bool _giveAchievement = true)
        {
            if (enemy.IsGremlin)
            {
                if (enemyInstances.ContainsKey((enemy as Gremlin).info))
                {
                    // A dying priest gets a delay of int.MaxValue, so large that the float counter
                    // in Update effectively never reaches it.
                    if ((enemy as Gremlin).isGoingToDie && (enemy as Gremlin).isPriest)
                    {
                        (enemy as Gremlin).info.delay = int.MaxValue;
                    }
                    enemyInstances.Remove((enemy as Gremlin).info);
                    delays.Remove((enemy as Gremlin).info);
                    // On level 36 only the priest event is raised, and the gremlin-destroyed and
                    // achievement events are skipped.
                    if (Player.Instance.CurrentLevel == 36)
                    {
                        priestWasDestroied_event?.Invoke();
                        return;
                    }
                    gremlinWasDestroied_event?.Invoke();

                    // When _giveAchievement is false, gremlinWasDestroied_event is still raised
                    // but gremlinAchievement is not.
                    if (_giveAchievement)
                    {
                        gremlinAchievement?.Invoke();
                        return;
                    }


                }
            }
            else if (enemy is DDClaw)
            {
                if (enemyInstances.ContainsKey((enemy as DDClaw).info))
                {
                    enemyInstances.Remove((enemy as DDClaw).info);
                    delays.Remove((enemy as DDClaw).info);
                    clawWasDestroied_event?.Invoke();
                }
            }
        }



        void Update()
        {
            // An enemy is a candidate when none of its blocking objects is still non-null and it
            // is not already alive. An empty blocking list qualifies at once.
            var enemiesToUpdate = enemies.Where(a => !a.conditions.objectsToRemove.Any(b => b.obj != null)).ToList();
            enemiesToUpdate.RemoveAll(a => enemyInstances.ContainsKey(a));
            foreach (var enemy in enemiesToUpdate)
            {
                if (!delays.ContainsKey(enemy))
                {
                    delays.Add(enemy, 0f);
                }
                // A counter grows only while its enemy is a candidate. For example, with a delay
                // of 5 and a game delta of 0.5 per frame, the enemy spawns on its tenth candidate
                // frame.
                delays[enemy] += wqGlobalSingletonBehaviour<AppTimer>.I.gameDTime;
                if (delays[enemy] >= enemy.delay)
                {
                    // Only these two exact types spawn. Any other type keeps building up time
                    // without ever spawning.
                    if (enemy.objectType == ObjectType.kObject_Enemy_Gremlin)
                    {
                        var enemyGo = DDObjectsPool.GetGremlin();
                        var enemyObj = enemyGo.GetComponent<Gremlin>();
                        // info is set and the instance registered before the creation event and
                        // CopyStart, so listeners and HandleEnemyDestroyed can already find the
                        // record.
                        enemyObj.info = enemy;
                        enemyObj.Init(enemy.objectType);
                        enemyInstances.Add(enemy, enemyObj);
                        gremlinWasCreated_event?.Invoke(enemyObj);
                        enemyObj.CopyStart();
                    }
                    else if (enemy.objectType == ObjectType.kObject_Enemy_Claw)
                    {
                        var enemyGo = DDObjectsPool.GetClaw();
                        var enemyObj = enemyGo.GetComponent<DDClaw>();
                        enemyObj.info = enemy;
                        enemyObj.Init(enemy.objectType);
                        enemyInstances.Add(enemy, enemyObj);
                        clawWasCreated_event?.Invoke(enemyObj);
                        enemyObj.CopyStart();
                    }
                }
            }
        }
    }
}
