/*
 * Queues actions that workers perform on game objects. It charges each action's cost when the
 * action is added, then dispatches workers from houses every frame until each action has the
 * worker counts its cost asks for. AddAction checks the request, builds a MyAction, attaches a
 * checkmark marker to the target, deducts resources and appends the action to actionsQueue. Update
 * copies an action into actionsInProgress when its first worker is sent, and drops it from
 * actionsQueue once it is fully staffed. WorkerFinishedWork, WorkerCanseledWork and WorkerArrived
 * are per-worker callbacks that end finished or cancelled actions and destroy their markers.
 * RemoveAction cancels and refunds entries that no worker has started yet.
 */
using System.Linq;
using System.Collections.Generic;
using DDay;
using UnityEngine;

namespace TimeManagerEngine
{
    public class ActionsQueueManager : wqLocalSingletonBehaviour<ActionsQueueManager>
    {
        /// <summary>
        /// Raised by RemoveAction for every request of type Act_Obj_Teleport_Base, even when no
        /// queued entry matched.
        /// </summary>
        public static System.Action OnTeleportActionRemoved;
        /// <summary>
        /// Raised with the target's ObjectID each time a worker finishes on a non-null target,
        /// before any matching action is looked up.
        /// </summary>
        public static System.Action<int> OnWorkerFinishedWork;

        /// <summary>
        /// One queued or running action. usedWorkesCountByType counts the workers sent per type,
        /// and Update compares it against cost to decide when dispatch is complete. It is never
        /// decremented when workers finish or cancel, so that check uses cumulative dispatches.
        /// </summary>
        [System.Serializable]
        public class MyAction
        {
            public ResourcesAmount cost;
            public ResourcesAmount reward;
            public BaseObject target;
            public ActionType action;
            public List<Unit> usedWorkers = new List<Unit>();
            public ResourcesAmount usedWorkesCountByType = new ResourcesAmount();
            public GameObject gui_checkmark;
            public GameObject gui_circle;
        }

        /// <summary>
        /// Caps actionsQueue only, not actionsInProgress, and AddAction skips the check when
        /// ignoreOther is true.
        /// </summary>
        public const int MaxActionsInQueue = 10;
        public List<MyAction> actionsQueue = new List<MyAction>();
        /// <summary>
        /// An action can sit in both lists at once. It joins actionsInProgress when its first
        /// worker leaves and stays in actionsQueue until every required worker has been sent.
        /// </summary>
        public List<MyAction> actionsInProgress = new List<MyAction>();

        public GameObject prefab_checkmark;
        public GameObject prefab_circle;

        public void AddAction(ActionType actType, BaseObject target, bool ignoreOther = false)
        {
            // Unless ignoreOther is set, a target that already has any queued or running action,
            // of any type, is rejected, as is any request once the queue is full.
            if (!ignoreOther)
            {
                if (actionsQueue.Any(a => a.target == target) || actionsInProgress.Any(a => a.target == target) || actionsQueue.Count >= MaxActionsInQueue)
                {
                    return;
                }
            }

            if (MachinePortal.isTeleporting)
            {
                return;
            }

            if (actionsQueue.Count > 0)
            {
                // A teleport at the tail of the queue blocks every later addition until it is
                // removed.
                if (actionsQueue[actionsQueue.Count - 1].action == ActionType.Act_Obj_Teleport_Base)
                {
                    return;
                }
            }

            MyAction action = new MyAction();
            // Cost and reward are computed before the catapult check below, so returning there
            // discards them without charging anything.
            action.cost = GameLogicManager.I.GetResourcesAmountForAction(actType, target);
            action.reward = GameLogicManager.I.GetReward(actType, target);
            if (target.IsHall)
            {
                action.reward = new ResourcesAmount();
            }

            // Catapulted objects whose additionalInfo_1 is zero cannot be targeted.
            if (target.IsCatapultedObjects && target.additionalInfo_1 == 0)
            {
                return;
            }

            if (!ignoreOther)
            {
                if (actionsQueue.Any(a => a.target == target) || actionsInProgress.Any(a => a.target == target) || actionsQueue.Count >= MaxActionsInQueue)
                {
                    return;
                }
            }

            action.target = target;
            action.action = actType;

            // The checkmark is parented to the target, and its local offset depends on the target
            // kind. The first matching branch wins, so a target that is both a gremlin and a
            // castle gets (0, -24, 42).
            action.gui_checkmark = GameObject.Instantiate(prefab_checkmark);
            action.gui_checkmark.transform.parent = target.transform;
            if (target.IsGremlin || target.IsClaw)
            {
                action.gui_checkmark.transform.localPosition = new Vector3(0, -24, 42);
            }
            else if (target.IsSleepyhead)
            {
                action.gui_checkmark.transform.localPosition = new Vector3(0, 70, -150);
            }
            else if (target.IsCastle)
            {
                action.gui_checkmark.transform.localPosition = new Vector3(0, 128, -300);
            }
            else if (target.IsEnemyUnit || target.IsHumanWarrior)
            {
                action.gui_checkmark.transform.localPosition = new Vector3(0, 50, -300);
            }
            else if (target.IsBeeHives)
            {
                action.gui_checkmark.transform.localPosition = new Vector3(35, 10, -300);
            }
            else
            {
                action.gui_checkmark.transform.localPosition = new Vector3(0, 0, -1);
            }

            // The cost is deducted here, when the action is queued. RemoveAction and
            // WorkerCanseledWork refund it by adding back the same ResetWorkers copy. Hall targets
            // pass null instead of the map object.
            Player.I.DecreaseResources(new ResourcesAmount(action.cost).ResetWorkers(), target.IsHall ? null : target as BaseMapObject);

            if (target is BaseMapObject)
            {
                (target as BaseMapObject).currentAction_passive = actType;
            }

            // While a free-upgrade boost is active, the upgrade finishes at once through
            // ObjectsManager and the boost is switched off. The action never enters the queue, and
            // the cost has already been deducted above.
            if (actType == ActionType.Act_Obj_Upgrade)
            {
                if (wqLocalSingletonBehaviour<BoostsManager>.I.boosts[BoostsManager.BoostType.FreeUpgrade].isWorking ||
                    wqLocalSingletonBehaviour<BoostsManager>.I.boosts[BoostsManager.BoostType.FreeUpgradeBonused].isWorking)
                {
                    ObjectsManager.I.HandleWorkFinished(target as BaseMapObject, ActionType.Act_Obj_Upgrade);
                    BoostsManager.I.OffFreeUpgrade();
                    return;
                }
            }

            actionsQueue.Add(action);
        }

        public void RemoveAction(ActionType actType, BaseObject target)
        {
            // Passes false, which is the value that triggers the refund below.
            this.RemoveAction(actType, target, false);
        }

        public void RemoveAction(ActionType actType, BaseObject target, bool restoreResources)
        {
            MyAction actionInQueue = actionsQueue.FirstOrDefault(a => a.action == actType && a.target == target);
            MyAction actionInProgress = actionsInProgress.FirstOrDefault(a => a.action == actType && a.target == target);
            // Only actions that no worker has started are removed here; in-progress ones are ended
            // by the worker callbacks. Entries are matched by both action type and target.
            if (actionInQueue != null && actionInProgress == null)
            {
                actionsQueue.Remove(actionInQueue);
                // The refund happens when restoreResources is false; passing true skips it.
                if (restoreResources == false)
                {
                    Player.Instance.AddResources(new ResourcesAmount(actionInQueue.cost).ResetWorkers(), null);
                }

                if (actionInQueue.gui_checkmark != null)
                {
                    GameObject.Destroy(actionInQueue.gui_checkmark);
                }

                // Resets the target's passive action and the neededWorkers value that Update set
                // for map objects.
                actionInQueue.target.currentAction_passive = ActionType.Act_None;

                if (actionInQueue.target is BaseMapObject)
                {
                    (actionInQueue.target as BaseMapObject).neededWorkers = 0;
                }
            }

            if (actType == ActionType.Act_Obj_Teleport_Base)
            {
                OnTeleportActionRemoved?.Invoke();
            }
        }

        private void Update()
        {
            if (actionsQueue.Count == 0)
            {
                return;
            }

            // A snapshot copy of the player's resources. Nothing in the loop changes it, so every
            // action is checked against the same totals.
            ResourcesAmount workersHave = new ResourcesAmount(Player.I.ResourcesHave);

            // Actions are served in queue order, so earlier entries claim free house workers
            // first.
            for (int i = 0; i < actionsQueue.Count && workersHave.haveWorkers; i++)
            {
                MyAction curAction = actionsQueue[i];
                if (workersHave.IsEnoughWorkers(curAction.cost))
                {
                    if (curAction.target is BaseMapObject)
                    {
                        (curAction.target as BaseMapObject).neededWorkers = curAction.cost.worker + curAction.cost.fireman + curAction.cost.wizard + curAction.cost.humorist;
                    }

                    var housesWithPathes = new Dictionary<House, PathInfo>();
                    // The path lookup yields pairs of path and house, which are inverted into a
                    // house-to-path map. Dictionary.Add throws if the same house appears twice.
                    ObjectsManager.I.GetPathesToPerformAction(curAction.target, curAction.cost.WorkersTypes, false).Do(a => housesWithPathes.Add(a.Value, a.Key));
                    // Houses are ordered by comparing their path lengths, and ToList fixes that
                    // order before dispatching.
                    foreach (var house in housesWithPathes.Keys.SortBy(
                            (a, b) => housesWithPathes[a].length < housesWithPathes[b].length, false).ToList()
                        )
                    {
                        // A house keeps sending workers while it has free ones, the number sent
                        // for its worker type is below the cost for that type, and the target
                        // still exists.
                        while (house.haveFreeWorkers &&
                               curAction.usedWorkesCountByType[house.workerType] < curAction.cost[house.workerType] &&
                               curAction.target != null)
                        {

                            if (house.workerType == ResourceType.Res_Humorist)
                            {
                                AudioManager.I.PlaySound(AudioClipId.sound_humorist_start_walk, 0f);
                            }
                            // The sent unit is recorded so that the finish, cancel and arrive
                            // callbacks can find it and remove it.
                            curAction.usedWorkers.Add(house.SendWorker(curAction.target, curAction.action));
                            curAction.usedWorkesCountByType[house.workerType]++;
                            // The first dispatched worker moves the action into actionsInProgress
                            // and creates the circle marker; later workers skip this block.
                            if (actionsInProgress.FirstOrDefault(a => a == curAction) == null)
                            {
                                actionsInProgress.Add(curAction);
                                curAction.gui_circle = GameObject.Instantiate(prefab_circle);
                                curAction.gui_circle.transform.parent = curAction.target.transform;
                                curAction.gui_circle.transform.localPosition = new Vector3(0, 0, -0.5f);
                                // Setting transform.parent keeps world position, so the circle
                                // keeps the offset it was given relative to the target after it
                                // moves under the checkmark.
                                curAction.gui_circle.transform.parent = curAction.gui_checkmark.transform;
                                // For these target kinds the circle is placed at (0, 0, 1)
                                // relative to the checkmark instead.
                                if (curAction.target is Castle || curAction.target is Gremlin
                                                               || curAction.target is DDClaw
                                                               || curAction.target.ObjectType ==
                                                               ObjectType.Obst_Slepyhead
                                                               || GameConsts.IsObstacleUnit(curAction.target.ObjectType)
                                                               || GameConsts.IsHumanWarrior(curAction.target.ObjectType) ||
                                                               GameConsts.IsBeeHives(curAction.target.ObjectType) ||
                                                               curAction.target.IsCatapult)
                                {
                                    curAction.gui_circle.transform.localPosition = new Vector3(0, 0, 1f);
                                }
                            }
                        }

                        // Once fully staffed, the action leaves the queue. i-- offsets the index
                        // shift: with a queue of [A, B], removing A at i=0 makes i -1, the loop
                        // increments it to 0 and reaches B. The break stops scanning houses for
                        // the removed action.
                        if (curAction.usedWorkesCountByType.IsEnoughWorkers(curAction.cost))
                        {
                            actionsQueue.Remove(curAction);
                            i--;
                            break;
                        }
                    }
                }
            }
        }

        public void WorkerFinishedWork(Unit worker, ActionType actType, BaseObject target)
        {
            if (target != null)
            {
                OnWorkerFinishedWork?.Invoke(target.ObjectID);
            }

            MyAction actionInProgress = actionsInProgress.FirstOrDefault(a => a.action == actType && a.target == target);
            if (actionInProgress == null || target == null)
            {
                return;
            }

            // The action ends only when its last recorded unit finishes. Because the circle is a
            // child of the checkmark, destroying the checkmark also removes the circle.
            actionInProgress.usedWorkers.Remove(worker);
            if (actionInProgress.usedWorkers.Count == 0)
            {
                if (target is BaseMapObject)
                {
                    (target as BaseMapObject).currentAction_passive = ActionType.Act_None;
                }

                actionsInProgress.Remove(actionInProgress);
                if (actionInProgress.gui_checkmark != null)
                {
                    GameObject.Destroy(actionInProgress.gui_checkmark);
                }
            }
        }

        /// <summary>
        /// Cancelling any one worker cancels the whole in-progress action, and a partly staffed
        /// entry still in the queue is removed as well.
        /// </summary>
        public void WorkerCanseledWork(Unit worker, ActionType actType, BaseObject target)
        {
            MyAction actionInProgress = actionsInProgress.FirstOrDefault(a => a.action == actType && a.target == target);
            MyAction actionInQueue = actionsQueue.FirstOrDefault(a => a.action == actType && a.target == target);
            if (actionInProgress == null)
            {
                return;
            }

            if (actionInQueue != null)
            {
                actionsQueue.Remove(actionInQueue);
            }

            // Refunds the same ResetWorkers copy of the cost that AddAction deducted.
            Player.Instance.AddResources(new ResourcesAmount(actionInProgress.cost).ResetWorkers(), null);
            actionInProgress.usedWorkers.Remove(worker);

            // Remaining Worker units are sent home one by one. The first unit that is not a Worker
            // ends the loop and removes the action at once, and that unit stays in usedWorkers.
            while (actionInProgress.usedWorkers.Count > 0)
            {
                if (actionInProgress.usedWorkers[0] is Worker)
                {
                    Worker w = actionInProgress.usedWorkers[0] as Worker;
                    w.DDRunToHouse();
                    actionInProgress.usedWorkers.Remove(w);
                }
                else
                {
                    if (target is BaseMapObject)
                    {
                        (target as BaseMapObject).currentAction_passive = ActionType.Act_None;
                    }

                    actionsInProgress.Remove(actionInProgress);
                    if (actionInProgress.gui_checkmark != null)
                    {
                        GameObject.Destroy(actionInProgress.gui_checkmark);
                    }
                    break;
                }
            }

            // Runs the cleanup when every remaining unit was a Worker and was recalled, leaving
            // the list empty.
            if (actionInProgress.usedWorkers.Count == 0)
            {
                if (target is BaseMapObject)
                {
                    (target as BaseMapObject).currentAction_passive = ActionType.Act_None;
                }

                actionsInProgress.Remove(actionInProgress);
                if (actionInProgress.gui_checkmark != null)
                {
                    GameObject.Destroy(actionInProgress.gui_checkmark);
                }
            }
        }
     
        /// <summary>
        /// For a map object, the checkmark is removed once the target reports that all workers have
        /// arrived; for any other target, it goes at the first arrival. The action stays in
        /// progress either way.
        /// </summary>
        public void WorkerArrived(Unit worker, ActionType actType, BaseObject target)
        {
            MyAction actionInProgress = actionsInProgress.FirstOrDefault(a => a.action == actType && a.target == target);
            if (actionInProgress == null)
            {
                return;
            }

            if (actionInProgress.gui_checkmark != null)
            {
                if (target is BaseMapObject)
                {
                    if ((target as BaseMapObject).IsAllWorkersArrived)
                    {
                        GameObject.Destroy(actionInProgress.gui_checkmark);
                    }
                }
                else
                {
                    GameObject.Destroy(actionInProgress.gui_checkmark);
                }
            }
        }
    }
}
