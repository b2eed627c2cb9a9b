/*
 * Shows one hint panel at a time over a map object. ShowInfoPanel picks a kind of hint from the
 * object's type and state. Each kind calls InfoPanel with localization keys for the title and for
 * the need and give captions. InfoPanel hides the previous hint, moves the shared container to the
 * object and gathers what the available action needs and what it rewards. It then picks the panel
 * whose index matches how many resource kinds are needed, and currShowedPanel records it for
 * HideInfoPanel. Start has to run before any hint, since positioning reads the upper limit marker.
 */
namespace TimeManagerEngine
{
    using UnityEngine;

    /// <summary>
    /// Class <c>InfoPanelManager</c> provide 
    /// hints for player.
    /// </summary>
    public class InfoPanelManager : wqLocalSingletonBehaviour<InfoPanelManager>
    {
        /// <summary>
        /// Hint panels are parented to this gameobject.
        /// </summary>
        public Transform panelsContainer;

        /// <summary>
        /// Hint panels, picked by the number of needed resources.
        /// </summary>
        public InfoPanel[] panels;

        /// <summary>
        /// Store the last hint panel that was showed.
        /// </summary>
        private InfoPanel currShowedPanel;

        /// <summary>
        /// Action found for the object being shown. For an obstacle created by a non-altar object,
        /// InfoPanel overwrites it with Act_Res_Product.
        /// </summary>
        private ActionType objAction;
        private Vector3 pos = Vector3.zero;
        /// <summary>
        /// Hints are placed 100 units above the object; SetPosition moves them below the object
        /// when that would go past the upper limit.
        /// </summary>
        private Vector3 panelOffset = new Vector3(0f, 100f, 0f);
        /// <summary>
        /// Reused buffers, cleared at the start of every InfoPanel call so amounts never carry over
        /// from one hint to the next.
        /// </summary>
        private ResourcesAmount resNeed = new ResourcesAmount();
        private ResourcesAmount resGive = new ResourcesAmount();
        /// <summary>
        /// Shared counters for the panel-selection loop in InfoPanel.
        /// </summary>
        private int i;
        private int counter;
        private Transform upperLimitMarker;

        private void Start()
        {
            // If no object named UpperLimitMarker exists, a new empty GameObject is created and
            // used. It sits at the world origin, so hints are then moved below any object whose
            // raised y is above 0.
            var findObj = GameObject.Find("UpperLimitMarker");
            if (findObj == null)
            {
                findObj = new GameObject();
            }

            upperLimitMarker = findObj.transform;
        }

        /// <summary>
        /// Show hint panel that match <paramref name="obj"/> type.
        /// </summary>
        public void ShowInfoPanel(BaseMapObject obj)
        {
            // Types not listed here show nothing. The hint already open also stays as it is,
            // because HideInfoPanel only runs inside InfoPanel.
            switch (obj.ObjectType)
            {
                // A building place gets a build hint keyed by what is to be built on it.
                case ObjectType.Obj_BuildingPlace:
                    InfoBuild(obj);
                    break;

                // Tier 1 and 2 buildings and the humorist house get the upgrade hint, with the
                // need and give worked out in InfoPanel.
                case ObjectType.Obj_House01:
                case ObjectType.Obj_House02:
                case ObjectType.Obj_WizardHouse01:
                case ObjectType.Obj_WizardHouse02:
                case ObjectType.Obj_FiremanHouse01:
                case ObjectType.Obj_FiremanHouse02:
                case ObjectType.Obj_Mill01:
                case ObjectType.Obj_Mill02:
                case ObjectType.Obj_Sawmill01:
                case ObjectType.Obj_Sawmill02:
                case ObjectType.Obj_Quarry01:
                case ObjectType.Obj_Quarry02:
                case ObjectType.Obj_Mine01:
                case ObjectType.Obj_Mine02:
                case ObjectType.Obj_HumoristHouse01:
                    InfoUpgrade(obj);
                    break;

                // Top-tier buildings take the same path, and InfoPanel clears their need so only
                // the reward shows.
                case ObjectType.Obj_House03:
                case ObjectType.Obj_WizardHouse03:
                case ObjectType.Obj_FiremanHouse03:
                case ObjectType.Obj_Mill03:
                case ObjectType.Obj_Sawmill03:
                case ObjectType.Obj_Quarry03:
                case ObjectType.Obj_Mine03:
                    InfoUpgrade(obj);
                    break;

                case ObjectType.Obj_Farm01:
                case ObjectType.Obj_Farm02:
                case ObjectType.Obj_Farm03:
                case ObjectType.Obj_Farm04:
                    // Each cast in this switch expects objects of that type to be of the matching
                    // class; otherwise the cast gives null and the field read throws. A destroyed
                    // farm gets the build hint, a standing one the resource hint.
                    var farm = obj as Farm;
                    if (farm.isDestroyed == true)
                    {
                        InfoBuild(obj);
                    }
                    else
                    {
                        InfoGiveResources(obj);
                    }

                    break;

                // Resource-yielding obstacles and resource pickups show both need and give
                // amounts.
                case ObjectType.Obst_Stone01:
                case ObjectType.Obst_Stone02:
                case ObjectType.Obst_Stone03:
                case ObjectType.Obst_Wood01:
                case ObjectType.Obst_Wood02:
                case ObjectType.Obst_Wood03:
                case ObjectType.Obst_HumanWarrior:
                    InfoGiveResources(obj);
                    break;

                // These obstacles and objects only show what they need, and the give caption is
                // passed empty.
                case ObjectType.Obst_Swamp01:
                case ObjectType.Obst_Swamp02:
                case ObjectType.Obst_Swamp03:
                case ObjectType.Obst_Pit01:
                case ObjectType.Obst_Pit02:
                case ObjectType.Obst_Pit03:
                case ObjectType.Obst_Bridge01:
                case ObjectType.Obst_Bridge02:
                case ObjectType.Obst_Bridge03:
                case ObjectType.Obst_Bridge04:
                case ObjectType.Obst_Slepyhead:
                case ObjectType.Obst_Waterlily:
                case ObjectType.Obj_Devastator:
                case ObjectType.Obj_MachinePort:
                case ObjectType.Obj_RescuePet:
                case ObjectType.Obst_Troll:
                case ObjectType.Obst_Fern01:
                case ObjectType.Obst_Bonfire:
                case ObjectType.Obst_Wood00:
                case ObjectType.Obst_Fire:
                case ObjectType.Obst_Enemy_Bird:
                case ObjectType.Obst_Catapult:
                case ObjectType.Obst_Enemy_Wolf:
                case ObjectType.Obst_Enemy_Lion:
                case ObjectType.Obst_Enemy_Snake:
                case ObjectType.Obst_Egg:
                case ObjectType.Obst_Accelerator:
                case ObjectType.Obst_Bbq:
                case ObjectType.Obst_Drums:
                case ObjectType.Obst_Factory:
                case ObjectType.Obst_Pool:
                case ObjectType.Obst_Enemybase03:
                case ObjectType.Obst_Repeater:
                case ObjectType.Obst_Table:
                case ObjectType.Obst_Totem:
                case ObjectType.Obst_Gate:
                case ObjectType.Obst_Paint:
                case ObjectType.Obst_Castle:
                case ObjectType.Obst_Liana:
                case ObjectType.Obst_Signalfire:
                case ObjectType.Obst_Hieratic:
                case ObjectType.Obst_Switch:
                case ObjectType.Obst_Solver:
                case ObjectType.Obst_Multitool:
                case ObjectType.Obst_Trouvaille:
                case ObjectType.Obst_Ship:
                case ObjectType.Obst_Colosus:
                case ObjectType.Obst_Dig_mark:
                case ObjectType.Obst_Trojan:
                    InfoNotGiveResources(obj);
                    break;

                case ObjectType.Res_Food:
                case ObjectType.Res_Wood:
                case ObjectType.Res_Stone:
                case ObjectType.Res_Gem:
                    InfoGiveResources(obj);
                    break;

                // A restorable object shows the need hint only before it is restored or activated;
                // afterwards nothing is shown. A garden tree is hinted in every state except tree.
                case ObjectType.Obj_DeadTree:
                    var tree = obj as DeadTree;
                    if (tree.isRestored == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_Castle:
                    var castle = obj as Castle;
                    if (castle.isRestore == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_GardenTree:
                    var gardenTree = obj as GardenTree;
                    if (gardenTree.state != GardenTree.State.tree)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_Stoneheadge:
                    var head = obj as Stoneheadge;
                    if (head.isRestore == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                // A water column is hinted with no state check.
                case ObjectType.Obj_WaterColumn:
                    InfoNotGiveResources(obj);
                    break;

                case ObjectType.Obj_MagicTree:
                    var magicTree = obj as MagicTree;
                    if (magicTree.isRestore == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_Behives:
                    var beehives = obj as Beehives;
                    if (beehives.isRestore == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_FishNet:
                    var fish = obj as FishNet;
                    if (fish.isRestore == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_Tower:
                    var tower = obj as Tower;
                    if (tower.isRestore == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_Portal:
                    var portal = obj as Portal;
                    if (portal.isActivated == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_Cableway:
                    var cableway = obj as Cableway;
                    if (cableway.isRestore == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_Wharf:
                    var wharf = obj as Wharf;
                    if (wharf.isRestore == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_Altar:
                    var altar = obj as Altar;
                    if (altar.isRestored == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;

                case ObjectType.Obj_Statue:
                    var statue = obj as Statue;
                    if (statue.isRestore == false)
                    {
                        InfoNotGiveResources(obj);
                    }

                    break;
            }
        }

        /// <summary>
        /// Hide hint panels.
        /// </summary>
        public void HideInfoPanel()
        {
            // Does nothing when no hint is open. Clearing the field stops a later call from hiding
            // the same panel again.
            if (currShowedPanel != null)
            {
                currShowedPanel.Hide();
                currShowedPanel = null;
            }
        }

        /// <summary>
        /// Show hint panel to build a place or farm.
        /// </summary>
        private void InfoBuild(BaseMapObject obj)
        {
            // Each kind of building place maps to its own title key. A place whose target is not
            // listed shows nothing, and the return keeps it from reaching the farm check.
            if (obj.ObjectType == ObjectType.Obj_BuildingPlace)
            {
                switch ((obj as BuildingArea).objToBuild)
                {
                    case ObjectType.Obj_House01:
                        InfoPanel(obj, "game_hnt_build_area01", "game_hnt_build", "game_hnt_give");
                        break;

                    case ObjectType.Obj_WizardHouse01:
                        InfoPanel(obj, "game_hnt_build_area02", "game_hnt_build", "game_hnt_give");
                        break;

                    case ObjectType.Obj_FiremanHouse01:
                        InfoPanel(obj, "game_hnt_build_area03", "game_hnt_build", "game_hnt_give");
                        break;

                    case ObjectType.Obj_Mill01:
                        InfoPanel(obj, "game_hnt_build_area04", "game_hnt_build", "game_hnt_give");
                        break;

                    case ObjectType.Obj_Sawmill01:
                        InfoPanel(obj, "game_hnt_build_area05", "game_hnt_build", "game_hnt_give");
                        break;

                    case ObjectType.Obj_Quarry01:
                        InfoPanel(obj, "game_hnt_build_area06", "game_hnt_build", "game_hnt_give");
                        break;

                    case ObjectType.Obj_Mine01:
                        InfoPanel(obj, "game_hnt_build_area07", "game_hnt_build", "game_hnt_give");
                        break;

                    case ObjectType.Obj_HumoristHouse01:
                        InfoPanel(obj, "game_hnt_build_area09", "game_hnt_build", "game_hnt_give");
                        break;
                }

                return;
            }

            // Farms take their title from GameConsts; any other type passed here shows nothing.
            if (obj.ObjectType == ObjectType.Obj_Farm01 || obj.ObjectType == ObjectType.Obj_Farm02
                || obj.ObjectType == ObjectType.Obj_Farm03 || obj.ObjectType == ObjectType.Obj_Farm04)
            {
                InfoPanel(obj, GameConsts.ObjectTypeToInfoName(obj.ObjectType), "game_hnt_build", "game_hnt_give");
            }
        }

        /// <summary>
        /// Show hint panel that a building can be upgraded.
        /// </summary>
        private void InfoUpgrade(BaseMapObject obj)
        {
            // Both the title and the need and give amounts come from the object's own type; only
            // the need caption differs from the other hint kinds.
            InfoPanel(obj, GameConsts.ObjectTypeToInfoName(obj.ObjectType), "game_hnt_upgrade", "game_hnt_give");
        }

        /// <summary>
        /// Show hint panel that an obstracle can give resources.
        /// </summary>
        private void InfoGiveResources(BaseMapObject obj)
        {
            InfoPanel(obj, GameConsts.ObjectTypeToInfoName(obj.ObjectType), "game_hnt_need", "game_hnt_give");
        }

        /// <summary>
        /// Show hint panel that an obstracle can not give resources.
        /// </summary>
        private void InfoNotGiveResources(BaseMapObject obj)
        {
            // Three cases replace the type's own title: a waterlily whose additionalInfo_1 is 1,
            // any fern, and a dig mark whose additionalInfo_1 is 1. Every path passes an empty
            // give caption.
            if (obj.IsWaterlily && obj.additionalInfo_1 == 1)
            {
                InfoPanel(obj, "game_hnt_obstacle06", "game_hnt_need", "");
                return;
            }

            if (obj.IsFern)
            {
                InfoPanel(obj, "game_hnt_obstacle10", "game_hnt_need", "");
                return;
            }

            if (obj.IsDigMark && obj.additionalInfo_1 == 1)
            {
                InfoPanel(obj, "game_dig_mark", "game_hnt_need", "");
                return;
            }

            InfoPanel(obj, GameConsts.ObjectTypeToInfoName(obj.ObjectType), "game_hnt_need", "");
        }

        /// <summary>
        /// Add labels to the some panels.
        /// </summary>
        private string AddLaybelText(BaseMapObject obj)
        {
            // Builds a progress suffix such as " (1/2)" for multi-step obstacles, and gives other
            // objects an empty string. The checks are independent, so if an object matched
            // several, the last match would win.
            string progressLabel = "";
            if (obj.IsObst_Bridge02)
            {
                // The done count is the step total minus one minus the remaining value. A
                // second-stage bridge with additionalInfo_2 = 1 shows " (0/2)", and with 0 it
                // shows " (1/2)".
                int doneCount = 1 - obj.additionalInfo_2;
                progressLabel = " (" + doneCount + "/2)";
            }

            if (obj.IsObst_Bridge03)
            {
                int doneCount = 2 - obj.additionalInfo_2;
                progressLabel = " (" + doneCount + "/3)";
            }

            if (obj.IsEnemySnake)
            {
                int doneCount = 0 - System.Math.Abs(obj.additionalInfo_1);
                if (doneCount < 0)
                {
                    doneCount = 0;
                }

                progressLabel = " (" + doneCount + "/1)";
            }

            if (obj.IsEnemyBird)
            {
                // Birds, wolves and lions use the absolute value of additionalInfo_1, so its sign
                // does not change the count: a wolf with -1 or 1 shows " (1/3)".
                int doneCount = 1 - System.Math.Abs(obj.additionalInfo_1);
                progressLabel = " (" + doneCount + "/2)";
            }

            if (obj.IsEnemyWolf)
            {
                int doneCount = 2 - System.Math.Abs(obj.additionalInfo_1);
                progressLabel = " (" + doneCount + "/3)";
            }

            if (obj.IsEnemyLion)
            {
                int doneCount = 3 - System.Math.Abs(obj.additionalInfo_1);
                progressLabel = " (" + doneCount + "/4)";
            }

            if (obj.IsPool)
            {
                int doneCount = 1 - obj.additionalInfo_1;
                progressLabel = " (" + doneCount + "/2)";
            }

            if (obj.IsPaint)
            {
                int doneCount = 1 - obj.additionalInfo_1;
                progressLabel = " (" + doneCount + "/2)";
            }

            if (obj.IsRepeater)
            {
                int doneCount = 2 - obj.additionalInfo_1;
                progressLabel = " (" + doneCount + "/3)";
            }

            // Enemy bases and gates subtract from 3 and show a total of 3, so additionalInfo_1 = 3
            // gives " (0/3)" and 0 gives " (3/3)".
            if (obj.IsEnemybase)
            {
                int doneCount = 3 - obj.additionalInfo_1;
                progressLabel = " (" + doneCount + "/3)";
            }

            if (obj.IsObst_Castle)
            {
                int doneCount = 1 - obj.additionalInfo_1;
                progressLabel = " (" + doneCount + "/2)";
            }

            if (obj.IsGate)
            {
                int doneCount = 3 - obj.additionalInfo_1;
                progressLabel = " (" + doneCount + "/3)";
            }

            return progressLabel;
        }

        /// <summary>
        /// Easy way to fetch the hint panel that suits the
        /// amount of resources that need to be shown.
        /// </summary>
        private void InfoPanel(BaseMapObject obj, string titleLabel, string needlabel, string giveLabel)
        {
            // The old hint is hidden and the container moved before any amounts are gathered. The
            // need always starts from the available action's cost, and the branches below may
            // clear it again.
            HideInfoPanel();

            SetPosition(obj);

            objAction = GameLogicManager.I.GetAvailableAction(obj, true);

            resNeed.Clear();
            resGive.Clear();
            resNeed.AddResources(GameLogicManager.I.GetResourcesAmountForAction(objAction, obj));

            // For a building place the reward comes from the building it will hold: the three
            // house kinds use the Build reward, and every other target uses the Work reward.
            if (obj.ObjectType == ObjectType.Obj_BuildingPlace)
            {
                if ((obj as BuildingArea).objToBuild == ObjectType.Obj_House01
                    || (obj as BuildingArea).objToBuild == ObjectType.Obj_FiremanHouse01
                    || (obj as BuildingArea).objToBuild == ObjectType.Obj_WizardHouse01)
                {
                    resGive.AddResources(
                        ObjectsDataManager.I.GetReward((obj as BuildingArea).objToBuild, ActionType.Act_Obj_Build));
                }
                else
                {
                    resGive.AddResources(
                        ObjectsDataManager.I.GetReward((obj as BuildingArea).objToBuild, ActionType.Act_Obj_Work));
                }
            }
            else
            {
                // For tier 1 and 2 houses, the type one enum value higher is treated as the next
                // tier. If LevelDataManager reports that type present, the hint shows its Build
                // reward next to the need. If not, the need is cleared and the building's own
                // reward shows, so a house with no next tier on the level shows only what it
                // gives.
                if (obj.ObjectType == ObjectType.Obj_House01 || obj.ObjectType == ObjectType.Obj_House02
                      || obj.ObjectType == ObjectType.Obj_FiremanHouse01 || obj.ObjectType == ObjectType.Obj_FiremanHouse02
                      || obj.ObjectType == ObjectType.Obj_WizardHouse01 || obj.ObjectType == ObjectType.Obj_WizardHouse02)
                {
                    if (LevelDataManager.I.IsBuildingPresent(obj.ObjectType + 1))
                    {
                        resGive.AddResources(
                            ObjectsDataManager.I.GetReward(obj.ObjectType + 1, ActionType.Act_Obj_Build));
                    }
                    else
                    {
                        resNeed.Clear();
                        resGive.AddResources(
                            ObjectsDataManager.I.GetReward(obj.ObjectType, ActionType.Act_Obj_Build));
                    }
                }
                else if (obj.ObjectType == ObjectType.Obj_House03 || obj.ObjectType == ObjectType.Obj_FiremanHouse03
                               || obj.ObjectType == ObjectType.Obj_WizardHouse03)
                {
                    // Top-tier houses always have their need cleared and show their own Build
                    // reward.
                    resNeed.Clear();
                    resGive.AddResources(
                            ObjectsDataManager.I.GetReward(obj.ObjectType, ActionType.Act_Obj_Build));
                }
                else if (obj.ObjectType == ObjectType.Obj_Mill01 || obj.ObjectType == ObjectType.Obj_Mill02
                          || obj.ObjectType == ObjectType.Obj_Sawmill01 || obj.ObjectType == ObjectType.Obj_Sawmill02
                          || obj.ObjectType == ObjectType.Obj_Quarry01 || obj.ObjectType == ObjectType.Obj_Quarry02
                          || obj.ObjectType == ObjectType.Obj_Mine01 || obj.ObjectType == ObjectType.Obj_Mine02)
                {
                    // Production buildings follow the same next-tier rule as houses but read Work
                    // rewards.
                    if (LevelDataManager.I.IsBuildingPresent(obj.ObjectType + 1))
                    {
                        resGive.AddResources(
                            ObjectsDataManager.I.GetReward(obj.ObjectType + 1, ActionType.Act_Obj_Work));
                    }
                    else
                    {
                        resNeed.Clear();
                        resGive.AddResources(
                            ObjectsDataManager.I.GetReward(obj.ObjectType, ActionType.Act_Obj_Work));
                    }
                }
                else if (obj.ObjectType == ObjectType.Obj_Mill03 || obj.ObjectType == ObjectType.Obj_Sawmill03
                         || obj.ObjectType == ObjectType.Obj_Quarry03 || obj.ObjectType == ObjectType.Obj_Mine03)
                {
                    resNeed.Clear();
                    resGive.AddResources(
                        ObjectsDataManager.I.GetReward(obj.ObjectType, ActionType.Act_Obj_Work));
                }
                else if (obj.ObjectType == ObjectType.Obj_Farm01 || obj.ObjectType == ObjectType.Obj_Farm02
                      || obj.ObjectType == ObjectType.Obj_Farm03 || obj.ObjectType == ObjectType.Obj_Farm04)
                {
                    resGive.AddResources(
                        ObjectsDataManager.I.GetReward(obj.ObjectType, ActionType.Act_Obj_Work));
                }
                else if (obj as Obstacle != null && (obj as Obstacle).creator != ObjectType.Obj_None)
                {
                    // An obstacle made by another object is rewarded through its creator. For the
                    // altar, its own reward table is keyed by this obstacle's type.
                    if ((obj as Obstacle).creator == ObjectType.Obj_Altar)
                    {
                        resGive.AddResources(
                            ObjectsDataManager.I.GetAltarReward(obj.ObjectType));
                    }
                    else
                    {
                        // For any other creator, the stored action becomes Act_Res_Product and the
                        // creator's reward for that action is shown.
                        objAction = ActionType.Act_Res_Product;

                        resGive.AddResources(
                            ObjectsDataManager.I.GetReward((obj as Obstacle).creator, ActionType.Act_Res_Product));
                    }
                }
                else
                {
                    // Every other object asks GameLogicManager for the reward of the action found
                    // above.
                    resGive.AddResources(GameLogicManager.I.GetReward(objAction, obj));
                }
            }

            // Counts how many resource kinds have a positive need, then raises the count to at
            // least 1. For example, food 5 and stone 2 give 2 and select panels[1], while an empty
            // need selects panels[0]. panels needs an entry for every count that can occur.
            counter = 0;
            for (i = 0; i < (int)ResourceType.Res_MaxIndex; i++)
            {
                if (resNeed[i] > 0)
                {
                    counter++;
                }
            }

            counter = Mathf.Max(counter, 1);

            // The panel is recorded before Show so the next HideInfoPanel call closes it.
            currShowedPanel = panels[counter - 1];

            var progressLabel = AddLaybelText(obj);

            panels[counter - 1].Show(titleLabel, needlabel, giveLabel, resNeed, resGive, progressLabel);
        }

        /// <summary>
        /// Move <c>panelsContainer</c> to <paramref name="obj"/>
        /// </summary>
        private void SetPosition(BaseMapObject obj)
        {
            // With the object at y = 50 and the marker at y = 120, the raised y of 150 is past the
            // limit. Taking off 300 leaves y = -150, which puts the panel 200 below the object.
            pos = obj.transform.position;
            pos += panelOffset;

            if (pos.y > upperLimitMarker.position.y)
            {
                pos -= 3 * panelOffset;
            }

            // The container keeps its own z, so its depth does not follow the object's.
            pos.z = panelsContainer.transform.position.z;
            panelsContainer.transform.position = pos;
        }
    }

    /// <summary>
    /// Icons and labels for each type of recource.
    /// </summary>
    public class NoResourcesPanel : MonoBehaviour
    {
        /// <summary>
        /// Arrays of icons and value labels set in the inspector; nothing in this class fills or
        /// reads them.
        /// </summary>
        public GameIconView[] icon;
        public tk2dTextMesh[] textValue;
    }
}
