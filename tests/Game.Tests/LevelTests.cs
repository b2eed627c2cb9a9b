/*
 * Plays level 1, and level 13 in one test, through the LevelGame console: it clicks scene objects
 * by path and runs game time with waits. It then checks the resources in Have (food, wood, stone,
 * gem), the sprites and texts the scene shows, and Player.I. Level and Play here add a new profile
 * without setting a level, and the start panel then reads level 1. Play(13) resolves to
 * LevelGame's Play(int), since no method here takes a level. Two tests work below the scene. One
 * builds a PathGraph from hand-made points and joints; the other reads a config table and queries
 * ObjectsDataManager.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Level 1 (game.json) played through the start: the scene's own objects clicked by path, frames run.
    public class LevelTests : LevelGame
    {
        const string HousePlace = "ObjectsManager/BuildingPlace (Obj_House01)";
        const string Sawmill = "ObjectsManager/Sawmill01";
        /// <summary>
        /// The sawmill's product pile, shown as a clone under the sawmill once wood has been made.
        /// </summary>
        const string Product = Sawmill + "/Obstacle(Clone)";

        // Ann's profile, then the level as the map's Play loads it: the start panel is up.
        void Level()
        {
            Player.I.AddPlayer("Ann");
            Host.LoadScene("Game_temp");
            Do("wait 2");
        }

        // Through the start panel and the mission message: the game runs.
        void Play()
        {
            Level();
            Do("click Windows/StartPanel/OK", "click Windows/StartMessage/OK");
        }

        [Fact]
        public void TheStartPanelShowsTheGoalsAndTheMissionsOkStartsTheGame()
        {
            Level();
            Assert.Contains("Windows/StartPanel/Title text=\"Level 1: goals\"", Shown("Windows/StartPanel"));
            Assert.Contains("Goal1/Text text=\"Gather food (6)\"", Shown("Windows/StartPanel"));
            Assert.Contains("Goal2/Text text=\"Build mills (1)\"", Shown("Windows/StartPanel"));
            Assert.Equal(new[] { 2, 5, 0, 0 }, Have);
            Assert.Contains("ObjectsManager/House01 sprite=obj_house01", Shown("ObjectsManager"));
            Assert.Equal((1, 1, 1), (Player.I.ResourcesHave.worker, Player.I.ResourcesHave.wizard, Player.I.ResourcesHave.humorist));
            // Before the start panel's OK, a click on the stone queues nothing.
            Do("click " + Stone);
            Assert.DoesNotContain("Checkmark", Shown(Stone));

            Do("click Windows/StartPanel/OK");
            Assert.Contains("Windows/StartMessage/OK", Shown("Windows"));
            Assert.DoesNotContain("StartPanel", Shown("Windows"));
            // With the mission message up, game time is still stopped.
            Assert.Equal(0f, AppTimer.I.gameTimeScale);

            Do("click Windows/StartMessage/OK", "wait 1");
            Assert.Equal(1f, AppTimer.I.gameTimeScale);
            Assert.DoesNotContain("StartMessage", Shown("Windows"));
            var car = GameConsole.Find("Car/MovableCar").transform.position;
            // After the mission OK the car has moved to (−720, −380).
            Assert.Equal(new Vector2(-720f, -380f), new Vector2(car.x, car.y));
            Do("click " + Stone);
            Assert.Contains("Checkmark", Shown(Stone));
        }

        [Fact]
        public void RemovingAnObstacleTakesItsCostAndItsTimeThenOpensThePathAndBringsTheReward()
        {
            Play();
            // The cost is taken at the click: 2 food − 1 = 1.
            Do("click " + Stone);
            Assert.Equal(new[] { 1, 5, 0, 0 }, Have);
            Assert.Contains("Checkmark(Clone) sprite=checkmark", Shown(Stone));
            Do("wait 0.5");
            // The work timer shows the job's remaining seconds, 3 here, half a second in.
            Assert.Contains("WorkPanel(Clone)/Timer text=\"00:03\"", Shown("WorkPanel(Clone)"));
            Do("wait 2.5");
            // After 3 s the stone is still there; half a second later it is gone and a worker
            // carries its stone home.
            Assert.Contains("sprite=obst_stone01", Shown(Stone));
            Do("wait 0.5");
            Assert.StartsWith("nothing shown", Shown(Stone));
            Assert.Contains("Worker(Clone)/IcoRes sprite=res_stone", Shown("Worker(Clone)"));
            Do("wait 0.5");
            Assert.StartsWith("nothing shown", Shown("Worker(Clone)"));
            // Four seconds after the click the worker is gone and the 2 stone is counted.
            Assert.Equal(new[] { 1, 5, 2, 0 }, Have);

            // With the stone removed the house place can be reached: it is queued, and no NoWay
            // panel shows.
            Do("click " + HousePlace);
            Assert.Contains("Checkmark", Shown(HousePlace));
            Assert.StartsWith("nothing shown", Shown("ActionPanels/Panels/NoWay"));
        }

        [Fact]
        public void AMultiStageObstacleTakesEachStageThenOpensThePath()
        {
            Play();
            Do("click " + Wood);
            // The wood pile lies beyond the broken bridge, so it cannot be reached.
            Assert.Contains("ActionPanels/Panels/NoWay sprite=panel_no_way", Shown("ActionPanels"));
            Do("wait 2", "click " + Bridge, "wait 4");
            // After the first stage the bridge only changes to its broken sprite, and the wood
            // stays out of reach.
            Assert.Contains("sprite=obst_bridge02_01_left_broken", Shown(Bridge));
            Do("click " + Wood);
            Assert.Contains("ActionPanels/Panels/NoWay sprite=panel_no_way", Shown("ActionPanels"));

            Do("wait 2", "click " + Bridge, "wait 4");
            Assert.Contains("sprite=obst_bridge02_01_left", Shown(Bridge));
            Assert.DoesNotContain("broken", Shown(Bridge));
            // Once its last stage is done, a click on the bridge queues nothing, and the wood can
            // now be gathered: 5 + 3 = 8.
            Do("click " + Bridge, "click " + Wood, "wait 4");
            Assert.DoesNotContain("Checkmark", Shown(Bridge));
            Assert.Equal(new[] { 2, 8, 0, 0 }, Have);
        }

        [Fact]
        public void GatheringAResourcePileBringsItHome()
        {
            Play();
            Do("click " + Food);
            // Gathering is free, so nothing changes at the click.
            Assert.Equal(new[] { 2, 5, 0, 0 }, Have);
            Do("wait 1");
            Assert.Contains("sprite=res_food", Shown(Food));
            Do("wait 2");
            Assert.StartsWith("nothing shown", Shown(Food));
            // After 3 s the pile is gone and its 3 food is counted: 2 + 3 = 5.
            Assert.Equal(new[] { 5, 5, 0, 0 }, Have);
        }

        [Fact]
        public void WithoutTheResourcesOrAPathNothingIsQueuedAndAPanelSaysWhy()
        {
            Play();
            Do("click " + MillPlace);
            // The mill needs 2 stone and there are none, so the panel shows the missing stone with
            // 2.
            var panel = Shown("ActionPanels/Panels/NoResources1");
            Assert.Contains("Icon1 sprite=resurses_stone_1", panel);
            Assert.Contains("Icon1/Value text=\"2\"", panel);
            Assert.DoesNotContain("Checkmark", Shown(MillPlace));
            Assert.Equal(new[] { 2, 5, 0, 0 }, Have);

            Do("click " + HousePlace);
            // For the house place the reason is the blocked path, not resources, so only the NoWay
            // panel shows.
            Assert.StartsWith("nothing shown", Shown("ActionPanels/Panels/NoResources1"));
            Assert.Contains("ActionPanels/Panels/NoWay sprite=panel_no_way", Shown("ActionPanels"));
            Assert.DoesNotContain("Checkmark", Shown(HousePlace));
            var dots = Shown("PathesHighlighter");
            Assert.Contains("sprite=path_point_green", dots);
            Assert.Contains("sprite=path_point_red", dots);
            // The path dots mark the way in green and red, and the stone blocking it is tinted.
            Assert.NotEqual(Color.white, GameConsole.Find(Stone).GetComponent<tk2dSprite>().color);
            // After 2 s the panel and the dots are cleared, and nothing has been spent.
            Do("wait 2");
            Assert.StartsWith("nothing shown", Shown("ActionPanels/Panels/NoWay"));
            Assert.DoesNotContain("path_point", Shown("PathesHighlighter"));
            Assert.Equal(new[] { 2, 5, 0, 0 }, Have);
        }

        // Paths highlighted together (one from each house) each keep their dots.
        [Fact]
        public void HighlightedPathsAllKeepTheirDots()
        {
            Play();
            // Paths that let a worker and a wizard reach the house place; the test requires
            // exactly two of them.
            var pathes = ObjectsManager.I.GetPathesToPerformAction(Get<BaseObject>(HousePlace), new List<ResourceType> { ResourceType.Res_Worker, ResourceType.Res_Wizard }, true).Keys.ToList();
            // Highlights the given paths and counts the shown lines that carry a path dot.
            System.Func<List<PathInfo>, int> dots = list =>
            {
                PathesHighlighter.I.HighlightPathes(list);
                return Shown("PathesHighlighter").Split('\n').Count(line => line.Contains("path_point"));
            };
            Assert.Equal(2, pathes.Count);
            // Highlighting both paths together must show as many dots as each one alone, added up.
            Assert.Equal(dots(pathes.Take(1).ToList()) + dots(pathes.Skip(1).ToList()), dots(pathes));
        }

        [Fact]
        public void ClickingAQueuedObjectAgainCancelsItAndGivesTheCostBack()
        {
            Play();
            // The food gather is free; the stone takes 1 food.
            Do("click " + Food, "click " + Stone);
            Assert.Equal(new[] { 1, 5, 0, 0 }, Have);
            Assert.Contains("Checkmark", Shown(Stone));
            Do("click " + Stone);
            // A second click cancels the stone and returns its food.
            Assert.Equal(new[] { 2, 5, 0, 0 }, Have);
            Assert.DoesNotContain("Checkmark", Shown(Stone));
            Do("wait 6");
            Assert.Contains("sprite=obst_stone01", Shown(Stone));
            // The cancelled stone is still there after 6 s, while the food gather finished: 2 + 3
            // = 5.
            Assert.Equal(new[] { 5, 5, 0, 0 }, Have);
        }

        [Fact]
        public void BuildingPlacesBuildWhatTheirKindSaysAndANewHouseAddsItsWorkers()
        {
            Play();
            Assert.Contains("BuildingPlace (Obj_House01)/Icon sprite=symbol_builder_1", Shown(HousePlace));
            Assert.Contains("BuildingPlace (Obj_Mill01)/Icon sprite=symbol_eat_1", Shown(MillPlace));
            // Stone, house and mill together: the mill takes 3 wood and 2 stone, so the house
            // takes the other 2 wood; 1 food is left after the stone.
            Do("click " + Stone, "wait 5", "click " + HousePlace, "click " + MillPlace);
            Assert.Equal(new[] { 1, 0, 0, 0 }, Have);
            Do("wait 6");
            Assert.StartsWith("nothing shown", Shown(HousePlace));
            // The new house adds a worker, and each house keeps one.
            Assert.Equal(2, Player.I.ResourcesHave.worker);
            Assert.Equal(new[] { 1, 1 }, ObjectsManager.I.housesList.Where(h => h.IsHouse).Select(h => h.workers.Count));
            // The mill is done 14 s after the clicks, replaced by its Mill01 clone.
            Do("wait 8");
            Assert.StartsWith("nothing shown", Shown(MillPlace));
            Assert.Contains("ObjectsManager/Mill01(Clone) sprite=obj_mill01", Shown("ObjectsManager"));
        }

        [Fact]
        public void UpgradingAHouseKeepsItsWorkerAndAddsOne()
        {
            Play();
            // The level's one house starts with a single worker; the test keeps that object to
            // find it after the upgrade.
            var worker = ObjectsManager.I.housesList.Single(h => h.IsHouse).workers.Single();
            Do("click ObjectsManager/House01");
            // The upgrade takes 3 wood at the click (5 → 2).
            Assert.Equal(new[] { 2, 2, 0, 0 }, Have);
            Do("wait 5");
            Assert.StartsWith("nothing shown", Shown("ObjectsManager/House01"));
            Assert.Contains("ObjectsManager/House02(Clone) sprite=obj_house02", Shown("ObjectsManager"));
            var house = ObjectsManager.I.housesList.Single(h => h.IsHouse);
            Assert.Equal(2, house.workers.Count);
            // The upgraded house keeps the same worker object and adds a second.
            Assert.Contains(worker, house.workers);
            Assert.Equal(2, Player.I.ResourcesHave.worker);

            Do("click ObjectsManager/House02(Clone)");
            // Clicking the upgraded house queues nothing.
            Assert.DoesNotContain("Checkmark", Shown("ObjectsManager/House02(Clone)"));
        }

        [Fact]
        public void ASawmillMakesWoodToGatherAndAHumoristSpeedsItUp()
        {
            Play();
            Do("wait 7");
            // No wood at 7 s; it appears by 8.5 s, and gathering it gives 5 + 2 = 7 wood.
            Assert.StartsWith("nothing shown", Shown(Product));
            Do("wait 1.5");
            Assert.Contains("Obstacle(Clone) sprite=res_wood", Shown(Product));
            Do("click " + Product, "wait 3");
            Assert.Equal(new[] { 2, 7, 0, 0 }, Have);

            // Clicking the sawmill puts a humorist to work there, marked by the active icon, and
            // the next wood comes within about 4.5 s.
            Do("click " + Sawmill, "wait 1.5");
            Assert.Contains("ActiveHumoristIcon sprite=ico_humorist_active", Shown(Sawmill));
            Do("wait 3");
            Assert.Contains("Obstacle(Clone) sprite=res_wood", Shown(Product));
            Do("click " + Product, "wait 3");
            // Wood rises from 7 to 11.
            Assert.Equal(new[] { 2, 11, 0, 0 }, Have);
        }

        // The worker's work clip sends its effect and its sound (the pick at a stone); a house that the level lets grow
        // shows its upgrade cue, here with its cost on hand.
        [Fact]
        public void AWorkersClipPlaysItsWorkSoundAndAHouseShowsItsUpgradeCue()
        {
            Play();
            Assert.Contains("ObjectsManager/House01/UpgradeableIcon sprite=building_enough_resources_to_upgrade", Shown("ObjectsManager/House01"));
            // The mining sound plays only once a worker is at the stone.
            Assert.DoesNotContain("playing=sound_worker_mine", Shown("AudioManager"));
            Do("click " + Stone, "wait 1.5");
            Assert.Contains("playing=sound_worker_mine", Shown("AudioManager"));
        }

        // Level 13: a mill built, then upgraded to its second and third level, each for its own cost; the product made
        // before is kept, and the third level makes more food. A quarry built first: its stone is fetched.
        [Fact]
        public void AMillUpgradesTwiceForEachLevelsCostAndTheThirdProduces()
        {
            Play(13);
            // The quarry's product is gathered before the mill is built, giving the stone used
            // below.
            Do("click ObjectsManager/BuildingPlace (Obj_Quarry01)", "wait 22", "click ObjectsManager/Quarry01(Clone)/Obstacle(Clone)", "wait 3");
            Assert.Equal(new[] { 5, 17, 12, 4 }, Have);
            Do("click ObjectsManager/BuildingPlace (Obj_Mill01)", "wait 8");
            // The mill build takes 3 wood and 2 stone.
            Assert.Equal(new[] { 5, 14, 10, 4 }, Have);
            Do("click ObjectsManager/Mill01(Clone)");
            // Upgrading to level 2 takes 4 wood and 2 stone.
            Assert.Equal(new[] { 5, 10, 8, 4 }, Have);
            Do("wait 7", "click ObjectsManager/Mill02(Clone)");
            // Upgrading to level 3 takes 5 wood, 3 stone and 1 gem.
            Assert.Equal(new[] { 5, 5, 5, 3 }, Have);
            Do("wait 8");
            Assert.Contains("ObjectsManager/Mill03(Clone) sprite=obj_mill03", Shown("ObjectsManager"));
            Do("click ObjectsManager/Mill03(Clone)/Obstacle(Clone)", "wait 3");
            // The first gather brings 3 food (5 → 8), from the product made before the upgrade;
            // the next gather, made at level 3, brings 4 (8 → 12).
            Assert.Equal(new[] { 8, 5, 5, 3 }, Have);
            Do("wait 7", "click ObjectsManager/Mill03(Clone)/Obstacle(Clone)", "wait 3");
            Assert.Equal(new[] { 12, 5, 5, 3 }, Have);
        }

        [Fact]
        public void HoveringAnObjectShowsWhatItNeedsAndWhatItGives()
        {
            Play();
            var stone = GameConsole.Find(Stone).GetComponent<tk2dUIItem>();
            stone.SimulateHover(true);
            Do("wait 1");
            // One second of hover brings up the Info2 panel, showing the stone's needs (a builder
            // and 1 food) and its gain (2 stone), the same as the click costs and gives.
            var info = Shown("InfoPanels/Panels/Info2");
            Assert.Contains("Info2/Title text=\"Small stone\"", info);
            Assert.Contains("Need/Icon1 sprite=ico_head_builder", info);
            Assert.Contains("Need/Icon2 sprite=resurses_food_1", info);
            Assert.Contains("Need/Icon2/Value text=\"1\"", info);
            Assert.Contains("Give/Icon1 sprite=resurses_stone_1", info);
            Assert.Contains("Give/Icon1/Value text=\"2\"", info);
            stone.SimulateHover(false);
            Do("wait 0.5");
            // Half a second after the hover ends the panel is gone.
            Assert.StartsWith("nothing shown", Shown("InfoPanels/Panels/Info2"));
        }

        // Shortest by distance along the joints; a point holding an obstacle blocks the way between, unless ignored;
        // the start and the end always do; no way is empty with length PNT_NO_WAY; a point to itself is [a, a].
        [Fact]
        public void PathsTakeTheShortestWayThatNoObstacleBlocks()
        {
            // The graph's points lie at (0,0), (100,0), (200,0), (100,300) and (500,500); point 5
            // is joined to nothing. Going through point 2, from 1 to 3 is 200 long; going through
            // point 4 it is about 2 × 316.2 = 632.5, so the way through 2 wins.
            Player.I.AddPlayer("Ann");
            PathGraph graph = null;
            Host.Build(() => graph = new GameObject("PathGraph").AddComponent<PathGraph>());
            graph.LoadData(
                new[] { (1, 0, 0), (2, 100, 0), (3, 200, 0), (4, 100, 300), (5, 500, 500) }.Select(p => new LDPathPoint { id = p.Item1, x = p.Item2, y = p.Item3 }).ToList(),
                new[] { (1, 2), (2, 3), (1, 4), (4, 3) }.Select(j => new LDPathJoint { a = j.Item1, b = j.Item2 }).ToList());
            System.Func<int, PathPoint> at = graph.GetPathPointById;
            System.Func<PathInfo, int[]> ids = path => path.Select(p => p.PointID).ToArray();
            Assert.Equal(new[] { 1, 2, 3 }, ids(graph.CalculatePath(at(1), at(3))));
            Assert.Equal(200f, graph.CalculatePath(at(1), at(3)).length, 3);
            Assert.Equal(new[] { 1, 1 }, ids(graph.CalculatePath(at(1), at(1))));
            Assert.Equal(0f, graph.CalculatePath(at(1), at(1)).length);

            // With point 2 blocked the route goes through 4, but 2 can still be a start or an end.
            Block(at(2));
            Assert.Equal(new[] { 1, 4, 3 }, ids(graph.CalculatePath(at(1), at(3))));
            Assert.Equal(new[] { 1, 2 }, ids(graph.CalculatePath(at(1), at(2))));
            Assert.Equal(new[] { 2, 3 }, ids(graph.CalculatePath(at(2), at(3))));

            // With both middle points blocked there is no way, unless obstacles are ignored; the
            // path then found is marked as containing one.
            Block(at(4));
            var none = graph.CalculatePath(at(1), at(3));
            Assert.Empty(none);
            Assert.Equal(PathPointToFind.PNT_NO_WAY, none.length);
            var ignoring = graph.CalculatePath(at(1), at(3), true);
            Assert.Equal(new[] { 1, 2, 3 }, ids(ignoring));
            Assert.True(ignoring.ContainsObstacle);
            // Point 5 has no joints, so even ignoring obstacles there is no way to it.
            Assert.Empty(graph.CalculatePath(at(1), at(5), true));
        }

        static void Block(PathPoint point)
        {
            // A stone-type object placed on the point, which the graph then treats as blocked, as
            // the assertions above show.
            var stone = new GameObject("Stone").AddComponent<BaseObject>();
            stone.ObjectType = ObjectType.Obst_Stone01;
            stone.ObjectPathPoint = point;
        }

        // The tables are read by their header; costs, gives and times are found by the action's name, an upgrade's
        // by the next level's build row, a product's by its building; a name without a row costs and gives nothing.
        [Fact]
        public void TheConfigGivesEachActionItsCostRewardAndTime()
        {
            // Tab-separated rows, read by the header's column names: the cost row for
            // act_gather_food gives time 2 and worker 1, and its give row gives food 3.
            var data = ConfigParser.GetConfigData("name\ttable\ttime\tworker\tfood\twood\tstone\tgem\tfireman\twizard\thumorist\r\n" +
                "act_gather_food\tcost\t2\t1\t0\t0\t0\t0\t0\t0\t0\r\nact_gather_food\tgive\t0\t0\t3\t0\t0\t0\t0\t0\t0\r\n");
            var cost = data.costs.actions_resources.Single();
            Assert.Equal(("act_gather_food", 2, 1, 0), (cost.name, cost.time, cost.worker, cost.food));
            Assert.Equal(3, data.gives.actions_resources.Single().food);

            Player.I.AddPlayer("Ann");
            ObjectsDataManager config = null;
            Host.Build(() => config = new GameObject("ObjectsDataManager").AddComponent<ObjectsDataManager>());
            // The manager is queried only after one frame has run.
            Host.Frame();
            Assert.Equal((1, 1), (config.GetObstRemoveCost(ObjectType.Obst_Stone01).food, config.GetObstRemoveCost(ObjectType.Obst_Stone01).worker));
            Assert.Equal(3, config.GetActionTime(ObjectType.Obst_Stone01, ActionType.Act_Obst_Remove));
            // Upgrade level 1 of House01 costs 3 wood and 1 worker and takes 4 s.
            Assert.Equal((3, 1), (config.GetUpgradeCost(ObjectType.Obj_House01, 1).wood, config.GetUpgradeCost(ObjectType.Obj_House01, 1).worker));
            Assert.Equal(4, config.GetActionTime(ObjectType.Obj_House01, ActionType.Act_Obj_Upgrade));
            Assert.Equal(1, config.GetReward(ObjectType.Obj_House01, ActionType.Act_Obj_Build).worker);
            Assert.Equal(2, config.GetReward(ObjectType.Obj_Sawmill01, ActionType.Act_Res_Product).wood);
            Assert.Equal(8, config.GetProductionTime(ObjectType.Obj_Sawmill01));
            Assert.Equal(1, config.GetSpeedUpProductionCost().humorist);
            // WizardHouse01 has no build row, so its cost reports no resources.
            Assert.False(config.GetBuildingCost(ObjectType.Obj_WizardHouse01).haveResources);
            Assert.Equal((1, 1), (config.GetBuildingCost(ObjectType.Obst_Colosus).stone, config.GetBuildingCost(ObjectType.Obst_Ship).wood));
            Assert.Equal(1, config.GetReward(ObjectType.Obst_Trouvaille, ActionType.Act_Obst_Remove).trouvaille);
        }
    }
}
