/*
 * Turns the player's selection of a map object into queued work, and answers the cost, reward and
 * default-action questions the rest of the game asks. Assigning SelectedObject raises
 * event_selectedObjectChanged, and this component handles that event itself. Clicks are ignored
 * until the start message has been clicked. After that, the object's default action comes from
 * GetAvailableAction and its price from GetResourcesAmountForAction; it is checked against the
 * player's resources and reachable paths, then added to ActionsQueueManager, or removed if the
 * same action is already queued. OnLevelStart must run at each level start to clear the selection
 * and close the click gate again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using TMPro;
using System.Linq;

namespace TimeManagerEngine
{
    public class GameLogicManager : wqLocalSingletonBehaviour<GameLogicManager>
    {
        /// <summary>
        /// Raised during a tutorial when the clicked object's ObjectID is among the tutorial's
        /// current objects. Because it is static, it can be subscribed to without a reference to
        /// this instance.
        /// </summary>
        public static Action OnClickRightObject;
        #region Events

        /// <summary>
        /// Raised on every assignment of SelectedObject, including a repeat of the same object or
        /// null. OnEnable subscribes this component's own click handler to it.
        /// </summary>
        public event Action<BaseObject> event_selectedObjectChanged;

        /// <summary>
        /// Raised only through AfterObjectCreated; nothing else in this class raises it.
        /// </summary>
        public event Action<BaseObject> event_afterObjectCreated;

        /// <summary>
        /// Raised only through BeforeObjectDestroyed.
        /// </summary>
        public event Action<BaseObject> event_beforeObjectDestroyed;

        /// <summary>
        /// Raised by OnLevelStart with the player's current level, and by LevelStarted with a
        /// number the caller supplies.
        /// </summary>
        public event Action<int  /*levelNumber*/> event_levelStarted;

        #endregion

        #region Fields

        /// <summary>
        /// Click gate. It is false from OnLevelStart until StartMessage.ClickToStartGame fires, and
        /// while it is false OnSelectedObjectChanged ignores every selection. It also starts false,
        /// so selections made before the first level start are ignored.
        /// </summary>
        private bool isEnableForClick;

        /// <summary>
        /// Backing field. OnLevelStart and HandleTasksCompleted write it directly, which clears the
        /// selection without raising event_selectedObjectChanged.
        /// </summary>
        private BaseObject selectedObject;
        public BaseObject SelectedObject
        {
            get => selectedObject;
            // There is no equality check, so selecting the current object again still fires the
            // event. That is how a second click on the same object reaches the cancel path in
            // OnSelectedObjectChanged.
            private set
            {
                selectedObject = value;

                if (event_selectedObjectChanged != null)
                    event_selectedObjectChanged(value);
            }
        }

        #endregion

        /// <summary>
        /// Weights for Choose, indexed by outcome: index 0 grants a bonused boost, and indices 1 to
        /// 3 grant 3, 5 or 7 of one random resource. The weights do not have to sum to 100, because
        /// Choose scales the random point by their total.
        /// </summary>
        private float[] TrouvailleChances = new float[] { 10f, 50f, 25f, 15f };

        #region Unity Events

        /// <summary>
        /// Paired with OnDisable, so the click handler runs only while the component is enabled.
        /// </summary>
        private void OnEnable()
        {
            event_selectedObjectChanged += OnSelectedObjectChanged;
        }

        private void OnDisable()
        {
            event_selectedObjectChanged -= OnSelectedObjectChanged;
        }

        /// <summary>
        /// Both subscriptions are made once, here. The Player subscription is removed in OnDestroy.
        /// </summary>
        void Start()
        {
            Player.I.event_resourcesAmountChanged += OnPlayerResourcesAmountChanged;
            TaskManager.I.event_tasksCompleted += HandleTasksCompleted;
            AudioManager.I.PlayGameMusic();
        }

        /// <summary>
        /// One-shot handler. It unsubscribes itself after opening the gate, so the first
        /// start-message click after OnLevelStart is the one that enables clicks.
        /// </summary>
        private void SetEnableForClick()
        {
            this.isEnableForClick = true;
            StartMessage.ClickToStartGame -= SetEnableForClick;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clears the selection silently, announces the level with Player.I.CurrentLevel, then
        /// closes the click gate and waits for the start message click to reopen it.
        /// </summary>
        public void OnLevelStart()
        {
            selectedObject = null;
            if (event_levelStarted != null)
                event_levelStarted(Player.I.CurrentLevel);

            isEnableForClick = false;
            StartMessage.ClickToStartGame += SetEnableForClick;
        }

        /// <summary>
        /// Clears the selection when TaskManager reports completed tasks. The field is written
        /// directly, so no change event is raised and the click handler does not run.
        /// </summary>
        private void HandleTasksCompleted()
        {
            selectedObject = null;
        }

        /// <summary>
        /// Detaches from Player, from its own selection event and from StartMessage before the base
        /// class teardown runs.
        /// </summary>
        public override void OnDestroy()
        {
            Player.I.event_resourcesAmountChanged -= OnPlayerResourcesAmountChanged;
            event_selectedObjectChanged -= OnSelectedObjectChanged;
            StartMessage.ClickToStartGame -= SetEnableForClick;

            base.OnDestroy();
        }

        #endregion

        #region Private Methods

        private void OnPlayerResourcesAmountChanged(ResourcesAmount obj)
        {
        }

        /// <summary>
        /// Click handler for selection changes, also called with null. A null selection, or one
        /// whose uiItem is disabled, only asks PathesUtility to highlight paths for null. Otherwise
        /// one default action is chosen, and the click either cancels it, rejects it with a panel,
        /// or queues it.
        /// </summary>
        private void OnSelectedObjectChanged(BaseObject obj)
        {
            if (!isEnableForClick) return;
            // During a tutorial, clicking a listed target notifies OnClickRightObject and
            // processing continues. Clicking anything else is swallowed when the tutorial has
            // targets and its target is not a trigger.
            if (TutorialController.Instance && TutorialController.Instance.isOn && obj != null)
            {
                if (TutorialController.Instance.currentobjects.Contains(obj.ObjectID)){
                    OnClickRightObject?.Invoke();
                }else if(!TutorialController.Instance.targetObjectIsTrigger && TutorialController.Instance.currentobjects.Count > 0){
                    return;
                }
            }            
            if (obj != null && obj.uiItem.enabled)
            {
                // ignoreCurrentAction is true, so an object already busy with a passive action
                // still yields its action; the queue check below can then find and cancel it.
                ActionType defaultAction = GetAvailableAction(obj, true);

                // Production buildings whose default action is not an upgrade, and restored
                // altars, are sped up instead. Example: a production building at max level gets
                // Act_None from GetAvailableAction, which is not Upgrade, so the click becomes
                // Act_Obj_SpeedUpProduction.
                if ((obj.IsProductionBuilding && defaultAction != ActionType.Act_Obj_Upgrade) ||
                     (obj.IsAltar && (obj as Altar).isRestored))
                    defaultAction = ActionType.Act_Obj_SpeedUpProduction;

                // Looks in the waiting queue for the same action on the same target. A match turns
                // this click into a cancel.
                bool isActionInProgress = wqLocalSingletonBehaviour<ActionsQueueManager>.I.actionsQueue.Any(a => a.action == defaultAction && a.target == obj);

                if (isActionInProgress)
                {
                    wqLocalSingletonBehaviour<ActionsQueueManager>.I.RemoveAction(defaultAction, obj);
                }
                else if (obj.IsCatapultedObjects && wqLocalSingletonBehaviour<ActionsQueueManager>.I.actionsQueue.Any(a => a.action == defaultAction && a.target.ObjectType == ObjectType.Obst_Catapult))
                {
                    // For catapulted objects, the removal is made against the catapult returned by
                    // Catapult.FindCatapult for this object, because the queued entry targets a
                    // catapult.
                    wqLocalSingletonBehaviour<ActionsQueueManager>.I.RemoveAction(defaultAction, Catapult.FindCatapult(obj));
                }
                else if (defaultAction != ActionType.Act_None)
                {
                    // Resources are checked before paths, so a player who lacks both sees the
                    // not-enough-resources panel and the no-way panel is never reached.
                    ResourcesAmount resourcesAmountForAction = GetResourcesAmountForAction(defaultAction, obj);

                    if (!Player.I.ResourcesHave.IsEnoughResources(resourcesAmountForAction))
                    {
                        AudioManager.I.PlaySound(AudioClipId.sound_no_enough_resources);
                        wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NotEnoughResources(obj, resourcesAmountForAction);
                        return;
                    }
                    // Reachability is tested with only the worker part of the action's cost,
                    // through GetWorkersAmountForAction.
                    if (!PathExists(defaultAction, obj))
                    {

                        // An unreachable enemy animal gets the no-way panel only if some house in
                        // housesList is a fireman house; otherwise it gets the no-raptor-station
                        // panel.
                        if (obj.IsEnemySnake || obj.IsEnemyWolf || obj.IsEnemyLion || obj.IsEnemyBird)
                        {
                            bool hasFiremanHouse = wqLocalSingletonBehaviour<ObjectsManager>.I.housesList.Where(a => a.IsFiremanHouse).ToList().Count > 0;
                            if (hasFiremanHouse) wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NoWay(obj);
                            else wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NoRaptorStation(obj);
                        }
                        else
                        {
                            wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NoWay(obj);
                        }

                        // Both path-failure branches end by highlighting paths for the object and
                        // abandoning the click.
                        wqLocalSingletonBehaviour<PathesUtility>.I.HighlightPathesForObject(obj);
                        return;
                    }

                    // treeNum is set to 1 before the water check, so it stays set even when that
                    // check then rejects the click.
                    if (obj.IsGardenTree)
                    {
                        (obj as GardenTree).treeNum = 1;
                        if ((obj as GardenTree).state == GardenTree.State.sprout)
                        {
                            // A sprouting tree needs at least one non-destroyed water column that
                            // ObjectsManager can reach with one fireman; with none, the no-well
                            // panel is shown and nothing is queued.
                            List<WaterColumn> waterColumns = wqLocalSingletonBehaviour<ObjectsManager>.I.waterColumnsList.Where(a => !a.isDestroyed).ToList();
                            if (waterColumns.Count == 0 || waterColumns.FirstOrDefault(x => wqLocalSingletonBehaviour<ObjectsManager>.I.PathExists(x, new ResourcesAmount { fireman = 1 })) == null)
                            {
                                wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NoWell(obj);
                                return;
                            }

                        }

                        CallAudioClipAccordingToObject(obj);
                        wqLocalSingletonBehaviour<ActionsQueueManager>.I.AddAction(defaultAction, obj);
                    }
                    else if (obj.IsFire)
                    {
                        // Fires follow the same reachable-water-column rule as sprouting trees.
                        List<WaterColumn> waterColumns = wqLocalSingletonBehaviour<ObjectsManager>.I.waterColumnsList.Where(a => !a.isDestroyed).ToList();
                        if (waterColumns.Count == 0 || waterColumns.FirstOrDefault(x => wqLocalSingletonBehaviour<ObjectsManager>.I.PathExists(x, new ResourcesAmount { fireman = 1 })) == null)
                        {
                            wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NoWell(obj);
                            return;
                        }
                        CallAudioClipAccordingToObject(obj);
                        wqLocalSingletonBehaviour<ActionsQueueManager>.I.AddAction(defaultAction, obj);
                    }

                    else if (obj.IsMachinePort)
                    {
                        // The click is ignored while a teleport is running, or while an
                        // Obj_House01 upgrade is among the actions in progress, not just in the
                        // waiting queue.
                        if (MachinePortal.isTeleporting) return;
                        if (wqLocalSingletonBehaviour<ActionsQueueManager>.I.actionsInProgress.Any(a => a.action == ActionType.Act_Obj_Upgrade && a.target.ObjectType == ObjectType.Obj_House01)) return;
                        wqLocalSingletonBehaviour<ActionsQueueManager>.I.AddAction(defaultAction, obj);

                        House house = null;
                        House wizardHouse = null;
                        // The loop keeps overwriting, so the last house with IsHouse and the last
                        // with IsWizardHouse are passed on. Either one stays null if no house
                        // matches.
                        foreach (var item in wqLocalSingletonBehaviour<ObjectsManager>.I.housesList)
                        {
                            if (item.IsHouse)
                            {
                                house = item;
                            }
                            if (item.IsWizardHouse)
                            {
                                wizardHouse = item;
                            }
                        }
                        // The teleport is started in the same click, right after the action is
                        // queued.
                        obj.GetComponent<MachinePortal>().InitTeleport(house, wizardHouse);
                    }

                    else
                    {
                        // Every other object with an affordable, reachable default action is
                        // queued directly.
                        CallAudioClipAccordingToObject(obj);
                        wqLocalSingletonBehaviour<ActionsQueueManager>.I.AddAction(defaultAction, obj);
                    }
                }
            }
            else
            {
                wqLocalSingletonBehaviour<PathesUtility>.I.HighlightPathesForObject(null);
            }
        }

        private void CallAudioClipAccordingToObject(BaseObject obj)
        {
            GetResourcesAmountForAction(GetAvailableAction(obj, true), obj);
        }

        /// <summary>
        /// SelectObject and ResetSelectedObject go through the property setter. Unlike the direct
        /// field writes, they raise the change event and so run the click handler.
        /// </summary>
        public void SelectObject(BaseObject obj)
        {
            SelectedObject = obj;
        }

        public void ResetSelectedObject()
        {
            SelectedObject = null;
        }

        /// <summary>
        /// Forwards to event_beforeObjectDestroyed; the caller chooses when, before the object is
        /// torn down.
        /// </summary>
        public void BeforeObjectDestroyed(BaseMapObject obj)
        {
            if (event_beforeObjectDestroyed != null)
                event_beforeObjectDestroyed(obj);
        }

        /// <summary>
        /// Forwards to event_afterObjectCreated once the caller has created the object.
        /// </summary>
        public void AfterObjectCreated(BaseMapObject obj)
        {
            if (event_afterObjectCreated != null)
                event_afterObjectCreated(obj);
        }

        /// <summary>
        /// Raises event_levelStarted without touching the selection or the click gate, unlike
        /// OnLevelStart.
        /// </summary>
        public void LevelStarted(int levelNumber)
        {
            if (event_levelStarted != null)
                event_levelStarted(levelNumber);
        }

        /// <summary>
        /// When objToWork is null, falls back to the current selection; with neither, it returns
        /// false. Otherwise it asks ObjectsManager about a path for the worker part of the action's
        /// cost.
        /// </summary>
        public bool PathExists(ActionType action, BaseObject objToWork = null)
        {
            if (objToWork == null)
                objToWork = selectedObject; // default dest

            if (objToWork == null)
                return false;

            ResourcesAmount workersAmount =  GetWorkersAmountForAction(objToWork, action);

            return wqLocalSingletonBehaviour<ObjectsManager>.I.PathExists(objToWork, workersAmount);
        }

        /// <summary>
        /// The full cost is passed through ResetAllButWorkers before it is returned, so callers
        /// such as PathExists receive that reduced amount rather than the full price.
        /// </summary>
        public ResourcesAmount GetWorkersAmountForAction(BaseObject objToWork, ActionType action)
        {
            ResourcesAmount workersAmount = GetResourcesAmountForAction(action, objToWork);
            workersAmount.ResetAllButWorkers();

            return workersAmount;
        }

        /// <summary>
        /// Cost lookup. Branches are tested top to bottom and the first match returns. The result
        /// is null only when neither obj nor the selection is set; otherwise an amount is returned,
        /// empty when no branch applies.
        /// </summary>
        public ResourcesAmount GetResourcesAmountForAction(ActionType action, BaseObject obj = null)
        {
            if (obj == null)
                obj = selectedObject;

            if (obj == null)
                return null;

            // A hall exchange costs a new amount built from the hall's res_from, with worker set
            // to 1. This is tested before the generic Act_Res_Take branch below.
            if (obj.IsHall && action == ActionType.Act_Res_Take)
            {
                return new ResourcesAmount((obj as Hall).res_from) { worker = 1 };
            }
            else if ((obj.IsProductionBuilding
                    || (obj.IsAltar && (obj as Altar).product == null))
                && action == ActionType.Act_Obj_SpeedUpProduction)
            {
                // The same speed-up cost is used for every production building and for altars that
                // have no product.
                return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetSpeedUpProductionCost();
            }
            else if (action == ActionType.Act_Obst_Remove || action == ActionType.Act_Res_Take)
            {
                // additionalInfo_1 selects special variants. Removals not matched here, including
                // enemy bases with other values, fall through to the per-type obstacle cost.
                if (obj.IsWaterlily && obj.additionalInfo_1 == 1)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetRemoveKrakenCost();
                }
                else if (obj.IsCatapult && obj.additionalInfo_1 == 1)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuidArcheopterixCost();
                }
                else if (obj.IsObst_Castle && obj.additionalInfo_1 == 1)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuidCastleCost();
                }

                else if (obj.IsEnemySnake && obj.additionalInfo_1 == 1)
                {
                    // The snake needs additionalInfo_1 exactly 1, while wolf, lion and bird accept
                    // any positive value.
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetRemuve(ObjectsDataManager.Act_Type_Raw.act_remove_enemy_snake);
                }
                else if (obj.IsEnemyWolf && obj.additionalInfo_1 > 0)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetRemuve(ObjectsDataManager.Act_Type_Raw.act_remove_enemy_wolf);
                }
                else if (obj.IsEnemyLion && obj.additionalInfo_1 > 0)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetRemuve(ObjectsDataManager.Act_Type_Raw.act_remove_enemy_lion);
                }
                else if (obj.IsEnemyBird && obj.additionalInfo_1 > 0)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetRemuve(ObjectsDataManager.Act_Type_Raw.act_remove_enemy_bird);
                }

                else if (obj.IsEnemybase && obj.additionalInfo_1 == 2)
                {
                    // Enemy bases with value 2 and with value 1 map to different cost rows; any
                    // other value falls through to GetObstRemoveCost.
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetRemuve(ObjectsDataManager.Act_Type_Raw.act_remove_enemybase03);
                }
                else if (obj.IsEnemybase && obj.additionalInfo_1 == 1)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetRemuve(ObjectsDataManager.Act_Type_Raw.act_remove_enemybase02);
                }
                else if (obj.IsTrojan)
                {
                    // A Trojan takes the restore cost even when the action is removal or take.
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetRestoreTrojanCost();
                }
                return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetObstRemoveCost(obj.ObjectType);
            }
            else if (action == ActionType.Act_Obj_Build)
            {
                // Restorable objects are priced by their own type. The tower is the exception and
                // uses the signal tower burn cost.
                if (obj.IsDeadTree)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetTreeRestoreCost();
                }
                else if (obj.IsGardenTree)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsStoneheadge)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsMagicTree)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsWaterColumn)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsBeeHives)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsFishNet)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsTower)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetSignalTowerBurnCost();
                }
                else if (obj.IsWharf)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsPortal)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsAltar)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsStatue)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsCableway)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }
                else if (obj.IsCastle)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(obj.ObjectType);
                }

                // Any other object reaching Build is cast to BuildingArea and priced by the type
                // it will build.
                ObjectType objToBuildType = (obj as BuildingArea).objToBuild;
                return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetBuildingCost(objToBuildType);
            }
            else if (action == ActionType.Act_Obj_Upgrade)
            {
                // The garden tree test comes before the free-upgrade boosts, so its grow cost is
                // charged even while a free-upgrade boost is working.
                if (obj.IsGardenTree)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetTreeGrowCost();
                }
                else if (wqLocalSingletonBehaviour<BoostsManager>.I.boosts[BoostsManager.BoostType.FreeUpgrade].isWorking
                    || wqLocalSingletonBehaviour<BoostsManager>.I.boosts[BoostsManager.BoostType.FreeUpgradeBonused].isWorking)
                {
                    // While either free-upgrade boost is working, upgrades cost an empty amount.
                    return new ResourcesAmount();
                }
                else
                {
                    // Otherwise the price depends on the object type and on the current level read
                    // from BaseBuilding.
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetUpgradeCost(obj.ObjectType, (obj as BaseBuilding).level);
                }
            }
            else if (obj.IsGremlin && action == ActionType.Act_Obj_Demolish) return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetGremlinKillCost();
            else if(obj.IsClaw && action == ActionType.Act_Obj_Demolish) return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetGremlinKillCost();
            else if(action == ActionType.Act_Obj_Work) return new ResourcesAmount() { worker = 1 };
            else if (action == ActionType.Act_Obj_Teleport_Base) return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetTeleportBaseCost();
            else if (action == ActionType.Act_Obj_Disable_Devastator) return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetDisableDevastatorCost();
            else if (action == ActionType.Act_Obj_Return_Pet) return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReturnPetCost();
            else if (action == ActionType.Act_Obj_Scan_Mark) return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReturnScanMarkCost();
            else if (action == ActionType.Act_Obj_Dig_Mark) return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReturnDigMarkCost();
            else if (action == ActionType.Act_restore_trojan) return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetRestoreTrojanCost();
            // Fallback for Act_None and for any action not handled above: an empty amount.
            return new ResourcesAmount();
        }

        /// <summary>
        /// Reward lookup. Unlike the cost lookup, obj has no fallback to the selection. The groups
        /// fall through: an object in one group whose action does not match continues to the later
        /// checks.
        /// </summary>
        public ResourcesAmount GetReward(ActionType action, BaseObject obj)
        {
            if (obj.IsHall && action == ActionType.Act_Res_Take)
            {
                // A hall gives back a new amount built from its res_to.
                return new ResourcesAmount((obj as Hall).res_to);
            }
            else if (obj.IsObstacle || obj.IsEnemyUnit)
            {
                if (action == ActionType.Act_Obst_Remove)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(obj.ObjectType, action);
                }
            }
            if (obj.IsProductionBuilding || obj.IsFarm)
            {
                if (action == ActionType.Act_Obj_Work)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(obj.ObjectType, action);
                }
            }
            if (action == ActionType.Act_Obj_Build)
            {
                if (obj.IsHouse)
                {
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(obj.ObjectType, action);
                }
                else if (obj.ObjectType == ObjectType.Obj_BuildingPlace)
                {
                    // A building place is rewarded as the building it produces.
                    ObjectType objToBuildType = (obj as BuildingArea).objToBuild;
                    return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(objToBuildType, action);
                }
            }
            // Gremlins and upgrades give an empty reward. Every other case asks ObjectsDataManager
            // by object type and action.
            if (obj.IsGremlin)
            {
                return new ResourcesAmount();
            }
            else if (action == ActionType.Act_Obj_Upgrade)
            {
                return new ResourcesAmount();
            }

            return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(obj.ObjectType, action);
        }

        /// <summary>
        /// Maps an object to its default click action, or Act_None when nothing applies. With
        /// ignoreCurrentAction false, an object whose passive action is already set gets Act_None.
        /// </summary>
        public ActionType GetAvailableAction(BaseObject obj, bool ignoreCurrentAction)
        {
            ActionType action = ActionType.Act_None;
            if (obj.currentAction_passive != ActionType.Act_None && !ignoreCurrentAction)
            {
                return action;
            }

            // The obstacle and enemy test comes first, so a Trojan in that group gets
            // Act_restore_trojan here. The later IsTrojan branch serves only Trojans outside it.
            if (obj.IsObstacle || obj.IsEnemyUnit)
            {
                if (obj.IsTrojan)
                {
                    action = ActionType.Act_restore_trojan;
                }
                else
                {
                    action = ActionType.Act_Obst_Remove;
                }

            }
            else if (obj.IsResource)
            {
                action = ActionType.Act_Res_Take;
            }
            else if (obj.IsBuildingPlace)
            {
                action = ActionType.Act_Obj_Build;
            }

            else if (obj.IsProductionBuilding || obj.IsHouse || obj.IsFiremanHouse || obj.IsWizardHouse)
            {
                // An upgrade requires the level to be below maxLevel and LevelDataManager to
                // report the next ObjectType enum value as present. Failing either, the action
                // stays Act_None.
                if ((obj as BaseBuilding).level < (obj as BaseBuilding).maxLevel)
                {
                    if (wqLocalSingletonBehaviour<LevelDataManager>.I.IsBuildingPresent(obj.ObjectType + 1))
                        action = ActionType.Act_Obj_Upgrade;
                }

            }

            else if (obj.IsFarm)
            {
                // Destroyed farms are upgraded and farms with completed production are worked; any
                // other farm gets Act_None.
                if ((obj as Farm).isDestroyed)
                {
                    action = ActionType.Act_Obj_Upgrade;
                }
                else if ((obj as Farm).productionCompleted)
                {
                    action = ActionType.Act_Obj_Work;
                }
            }

            else if (obj.IsBeeHives)
            {
                if (!(obj as Beehives).isRestore)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }

            else if (obj.IsPortal)
            {
                if (!(obj as Portal).isActivated)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }

            else if (obj.IsAltar)
            {
                if (!(obj as Altar).isRestored)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }

            else if (obj.IsStatue)
            {
                if (!(obj as Statue).isRestore)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }

            else if (obj.IsWaterColumn)
            {
                if ((obj as WaterColumn).isDestroyed)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }

            else if (obj.IsHall)
            {
                action = ActionType.Act_Res_Take;
            }

            else if (obj.IsCastle)
            {
                if (!(obj as Castle).isRestore)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }

            else if (obj.IsMachinePort)
            {
                action = ActionType.Act_Obj_Teleport_Base;
            }
            else if (obj.IsDevastator)
            {
                action = ActionType.Act_Obj_Disable_Devastator;
            }
            else if (obj.IsRescuePet)
            {
                action = ActionType.Act_Obj_Return_Pet;
            }
            else if (obj.IsDigMark)
            {
                // additionalInfo_1 equal to 1 selects digging; any other value selects scanning.
                if (obj.additionalInfo_1 == 1)
                    action = ActionType.Act_Obj_Dig_Mark;
                else
                    action = ActionType.Act_Obj_Scan_Mark;
            }
            else if (obj.IsTrojan)
            {
                action = ActionType.Act_restore_trojan;
            }

            else if (obj.IsDeadTree)
            {
                if (!(obj as DeadTree).isRestored)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }

            else if (obj.IsGardenTree)
            {
                GardenTree gardenTree = obj as GardenTree;
                // A tree in the bed state is built and a sprout is upgraded; every other state
                // gets Act_None.
                if (gardenTree.state == GardenTree.State.bed)
                {
                    action = ActionType.Act_Obj_Build;
                }
                else if (gardenTree.state == GardenTree.State.sprout)
                {
                    action = ActionType.Act_Obj_Upgrade;
                }
            }

            else if (obj.IsStoneheadge)
            {
                if (!(obj as Stoneheadge).isRestore)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }

            else if (obj.IsMagicTree)
            {
                if (!(obj as MagicTree).isRestore)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsFishNet)
            {
                if (!(obj as FishNet).isRestore)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsTower)
            {
                if (!(obj as Tower).isRestore)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsWharf)
            {
                if (!(obj as Wharf).isRestore)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsCableway)
            {
                if (!(obj as Cableway).isRestore)
                {
                    action = ActionType.Act_Obj_Build;
                }
            }
            else if (obj.IsGremlin)
            {
                action = ActionType.Act_Obj_Demolish;
            }
            else if (obj.IsClaw)
            {
                action = ActionType.Act_Obj_Demolish;
            }

 

            return action;
        }

        /// <summary>
        /// Resource check for callers outside the click handler; paths are not checked here. For
        /// garden trees it also applies the reachable-water rule and, when that fails, shows the
        /// no-well panel.
        /// </summary>
        public bool CheckIfActionCanBeDone(ActionType action, BaseObject obj = null)
        {
            if (obj == null)
                obj = selectedObject; // default dest

            if (obj == null)
                return false;

            if (obj.IsGardenTree)
            {
                List<WaterColumn> waterColumns = wqLocalSingletonBehaviour<ObjectsManager>.I.waterColumnsList.Where(a => !a.isDestroyed).ToList();
                if (waterColumns.Count == 0 || waterColumns.FirstOrDefault(x => wqLocalSingletonBehaviour<ObjectsManager>.I.PathExists(x, new ResourcesAmount { fireman = 1 })) == null)
                {
                    wqLocalSingletonBehaviour<ActionPanelsManager>.I.ShowPanel_NoWell(obj);
                    return false;
                }
            }

            ResourcesAmount resourcesAmountForAction = GetResourcesAmountForAction(action, obj);

            return Player.I.ResourcesHave.IsEnoughResources(resourcesAmountForAction);
        }

        /// <summary>
        /// Adds the same count of food, gem, stone and wood.
        /// </summary>
        public void AddResources(int all, BaseMapObject obj = null)
        {
            AddResources(all, all, all, all, obj);
        }

        private void AddResources()
        {
            // Adds 10 each of food, gem, stone and wood, with no source object.
            AddResources(10, null);
        }

        private void AddResources(int food, int gem, int stone, int wood, BaseMapObject obj)
        {
            ResourcesAmount resourcesAmount = new ResourcesAmount();
            resourcesAmount.food = food;
            resourcesAmount.gem = gem;
            resourcesAmount.stone = stone;
            resourcesAmount.wood = wood;

            Player.I.AddResources(resourcesAmount, obj);
        }

        /// <summary>
        /// Weighted random index: subtracts each weight from the random point until the point falls
        /// below one. Example with TrouvailleChances (total 100): Random.value 0.55 gives 55; 55 is
        /// not below 10, leaving 45, which is below 50, so index 1 is returned. If the point never
        /// falls below a weight, for instance when Random.value is 1, the last index is returned.
        /// </summary>
        private int Choose(float[] probs)
        {
            float total = 0;
            foreach (float elem in probs)
            {
                total += elem;
            }
            float randomPoint = Random.value * total;
            for (int i = 0; i < probs.Length; i++)
            {
                if (randomPoint < probs[i])
                    return i;
                else
                    randomPoint -= probs[i];
            }
            return probs.Length - 1;
        }

        public void AddRewardForTrouvaille(BaseMapObject obj)
        {
            Debug.Log("Награда за находку");

            // Outcome 0 (weight 10 of 100) leaves resCount at 0 and grants a boost; outcomes 1 to
            // 3 give 3, 5 or 7 units.
            int chance = Choose(TrouvailleChances);
            int resCount = 0;
            int resType = -1;


            ResourcesAmount resourcesAmount = new ResourcesAmount();

            switch (chance)
            {
                case 1:
                    {
                        resCount = 3;
                    }
                    break;
                case 2:
                    {
                        resCount = 5;
                    }
                    break;
                case 3:
                    {
                        resCount = 7;
                    }
                    break;
            }

            if (resCount > 0)
            {
                // With int arguments the upper bound is excluded, so resType is 0 to 3, mapped in
                // order to food, wood, stone and gem.
                resType = UnityEngine.Random.Range(0, 4);

                if (resType == 0)
                {
                    resourcesAmount.food = resCount;
                }
                else
                {
                    if (resType == 1)
                    {
                        resourcesAmount.wood = resCount;
                    }
                    else
                    {
                        if (resType == 2)
                        {
                            resourcesAmount.stone = resCount;
                        }
                        else
                        {
                            if (resType == 3)
                            {
                                resourcesAmount.gem = resCount;
                            }
                        }
                    }
                }

                // Exactly one of the four fields is set, so the reward is a single resource type.
                Player.I.AddResources(resourcesAmount, obj);

                Debug.LogFormat("Добавлено {0} ресурса {1}", resCount, (ResourceType)resType);
            }
            else
            {
                // Reached only for outcome 0, where resCount stayed at 0.
                wqLocalSingletonBehaviour<BoostsManager>.I.AddBonusedBoost();
            }
        }

        #endregion
    }
}
