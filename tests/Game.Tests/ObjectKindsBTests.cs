using System.Linq;
using Example;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The catapult, the restorable objects, the special obstacles, the devastator, dig marks and the trojan horse,
    // each on its level of game.json, played through the start: the scene's own objects clicked by path, frames run.
    public class ObjectKindsBTests : LevelGame
    {
        // Runs frames until the condition holds (at most max seconds of game time); the time it took.
        float Until(System.Func<bool> condition, float max)
        {
            // Unlike the other file's Until, this one steps in 0.05 s and fails before the step
            // that would reach max. A condition already true returns 0.
            float waited = 0f;
            for (; !condition(); waited += 0.05f)
            {
                Assert.True(waited < max, "not within " + max + " s");
                Do("wait 0.05");
            }
            return waited;
        }

        // What the scene shows under path, a line an object.
        static string[] Lines(string path)
        {
            // Carriage returns are stripped so that each line compares whole: Contains on the
            // array needs an exact line, not a prefix.
            return Shown(path).Replace("\r", "").Split('\n');
        }

        const string Catapult = "ObjectsManager/Catapult (Obst_Catapult)";
        const string EnemyBase = "ObjectsManager/Obstacle (Obst_Enemybase03)";

        [Fact]
        public void ACatapultBuiltFirstHitsTheEnemyBaseUntilItFallsAndOpensTheWay()
        {
            Play(25);
            Do("click ObjectsManager/Obstacle (Res_Food)");
            Assert.Contains("ActionPanels/Panels/NoWay sprite=panel_no_way", Shown("ActionPanels"));
            Assert.DoesNotContain("Arrow", Shown(Catapult));

            Do("wait 2", "click " + Catapult, "wait 5");
            Assert.Equal(new[] { 0, 3, 0, 0 }, Have);
            Assert.Contains(Catapult + "/Arrow sprite=arrow", Shown(Catapult));
            // Once built, the catapult takes no more clicks.
            Assert.False(Get<tk2dUIItem>(Catapult).AcceptsInput);

            var shot = Get<Animator>(Catapult + "/Catapult");
            Do("click " + EnemyBase, "wait 2.5");
            // Timing of one shot: still Idle at 2.5 s, Work at 3.5 s, the base sprite drops a
            // stage by 4.5 s, and Idle again by 5 s.
            Assert.True(shot.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            Do("wait 1");
            Assert.True(shot.GetCurrentAnimatorStateInfo(0).IsName("Work"));
            Assert.Contains(EnemyBase + " sprite=obst_enemybase03", Shown(EnemyBase));
            Do("wait 1");
            Assert.Contains(EnemyBase + " sprite=obst_enemybase02", Shown(EnemyBase));
            Do("wait 0.5");
            Assert.True(shot.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
            // Two more shots take the base from 02 to 01 and then to _destr, three hits in all.
            foreach (var left in new[] { "01", "_destr" })
            {
                Do("click " + EnemyBase, "wait 4.5");
                Assert.Contains(EnemyBase + " sprite=obst_enemybase" + left, Shown(EnemyBase));
            }
            Assert.DoesNotContain("Arrow", Shown(Catapult));
            Assert.False(Get<tk2dUIItem>(EnemyBase).AcceptsInput);
            // The fourth count gains 3 when the base falls, and the arrow is gone with its target.
            Assert.Equal(new[] { 0, 3, 0, 3 }, Have);

            Do("click ObjectsManager/Obstacle (Res_Food)", "wait 4");
            Assert.Equal(new[] { 3, 3, 0, 3 }, Have);
        }

        // Levels 42 and 50: the catapult is built first, then its shots wear the gate down (level 50's is the enemy
        // time machine), and level 50 ends with it.
        [Theory]
        [InlineData(42, "ObjectsManager/Obstacle (Obst_Gate)")]
        [InlineData(50, "ObjectsManager/EnemyTimeMachine (Obst_Gate)")]
        public void TheCatapultIsBuiltFirstThenWearsDownTheGate(int level, string gate)
        {
            Play(level);
            Assert.Contains(gate + " sprite=obst_gate_3", Shown(gate));
            Assert.DoesNotContain("Arrow", Shown(Catapult));
            Do("click " + Catapult, "wait 5");
            Assert.Contains(Catapult + "/Arrow sprite=arrow", Shown(Catapult));
            foreach (var left in new[] { "_2", "_1", "" })
            {
                Do("click " + gate, "wait 4.5");
                // Lines is used because the last suffix is empty: only a whole-line match tells
                // "obst_gate" apart from "obst_gate_1".
                Assert.Contains(gate + " sprite=obst_gate" + left, Lines(gate));
            }
            Assert.False(Get<tk2dUIItem>(gate).AcceptsInput);
            Assert.DoesNotContain("Arrow", Shown(Catapult));
            // Only level 50's gate carries an EnemyTimeMachine, and only there does the finish
            // panel follow.
            Assert.Equal(level == 50, Get<EnemyTimeMachine>(gate) != null);
            Do("wait 3");
            Assert.Equal(level == 50, IsShown("Windows/FinishPanel"));
        }

        const string Restorables = "Statue Castle DeadTree Stoneheadge MagicTree FishNet Tower Wharf";

        // Each broken object is restored by a worker for its cost: statue, castle, dead tree, stone circle, magic tree,
        // fish net, signal tower and wharf; once restored it takes no more work.
        [Fact]
        public void RestoringTheBrokenObjectsShowsThemWhole()
        {
            Play(27);
            var objects = Restorables.Split(' ').Select(name => "ObjectsManager/" + name).ToArray();
            Assert.Contains("ObjectsManager/Statue sprite=statue_broken", Shown("ObjectsManager"));
            // objects[1] is the castle, which stays hidden until restored.
            Assert.False(Get<Renderer>(objects[1]).enabled);
            // The clicks go from the dead tree through the wharf first, then the statue and the
            // castle.
            Do(objects.Skip(2).Concat(objects.Take(2)).Select(path => "click " + path).ToArray());
            Assert.Equal(new[] { 9, 4, 6, 9 }, Have);

            Assert.False(Get<Animation>("ObjectsManager/MagicTree/Blossom").isPlaying);
            Do("wait 4");
            // The magic tree's blossom plays only once its 4 s restore is done.
            Assert.True(Get<Animation>("ObjectsManager/MagicTree/Blossom").isPlaying);
            Do("wait 8");
            foreach (var whole in new[] { "Statue sprite=statue", "Statue/Signal", "Castle/Particles", "DeadTree sprite=garden_tress_2",
                "Stoneheadge sprite=stonehenge_part_1_norm", "FishNet sprite=fish_net", "Tower/Signal", "Wharf sprite=port" })
                Assert.Contains("ObjectsManager/" + whole, Lines("ObjectsManager"));
            Assert.True(Get<Renderer>(objects[1]).enabled);
            Assert.True(Get<Renderer>("ObjectsManager/DeadTree/Flowers").enabled);

            Do("click Windows/FinishPanel/Continue");
            Do(objects.Select(path => "click " + path).ToArray());
            // A second round of clicks sets no checkmark: restored objects take no more work.
            Assert.DoesNotContain("Checkmark", Shown("ObjectsManager"));
        }
    
        // A restored object counts for the level's task as the statue and the castle do: level 27 asks for its wharf.
        [Fact]
        public void ARestoredWharfCountsForItsTask()
        {
            Play(27);
            const string Tasks = "GameGUI/HUD/Bottom/Tasks";
            Assert.Contains("Task3/Text text=\"Restore wharves (1)\"", Shown(Tasks));
            Do("click ObjectsManager/Wharf", "wait 8");
            Assert.Contains("Task3/Icon sprite=task_solved", Shown(Tasks));
        }

        // A garden bed is planted, then watered (a well the firemen reach must be there) and grows into a tree;
        // the planting counts for a plant_tree task, the watering not again.
        [Fact]
        public void AGardenTreeIsPlantedThenWateredAndGrows()
        {
            Play(28);
            // The task list is replaced by a single plant_tree task needing 2. Its count then sits
            // at index 0, and one planting can't complete it.
            TaskManager.I.taskType = new[] { TaskType.plant_tree };
            TaskManager.I.taskAmount = new[] { 2 };
            TaskManager.I.taskHaveAmount = new[] { 0 };
            const string Tree = "ObjectsManager/GardenTree";
            Assert.Contains(Tree + " sprite=garden_bed_1", Lines(Tree));
            // The Bed child only appears after planting.
            Assert.DoesNotContain("Bed", Shown(Tree));
            Do("click " + Tree, "wait 4");
            Assert.Equal(new[] { 0, 2, 0, 0 }, Have);
            Assert.Contains(Tree + " sprite=garden_sprout", Lines(Tree));
            Assert.Contains(Tree + "/Bed sprite=garden_bed_2", Lines(Tree));
            Assert.Equal(1, TaskManager.I.taskHaveAmount[0]);
            Do("click " + Tree, "wait 4");
            Assert.Contains(Tree + " sprite=garden_tress_1", Lines(Tree));
            // Watering leaves the task count at 1.
            Assert.Equal(1, TaskManager.I.taskHaveAmount[0]);
            Do("click " + Tree);
            Assert.DoesNotContain("Checkmark", Shown(Tree));
        }

        // The cableway's stations block the way until one is repaired; then the cabin carries workers between them.
        [Fact]
        public void ARepairedCablewayCarriesWorkersAcross()
        {
            Play(28);
                Do("click " + Food);
            Assert.True(IsShown("ActionPanels/Panels/NoWay"));
            Do("wait 2", "click ObjectsManager/Cableway", "wait 4");
            Assert.Equal(new[] { 1, 0, 0, 0 }, Have);
            // The names are sorted, so the order FindObjectsOfType returns doesn't matter.
            Assert.Equal(new[] { "station_1", "station_2" }, Object.FindObjectsOfType<Cableway>().Select(station => station.spriteObject.CurrentSprite.name).OrderBy(name => name));
            Assert.Contains("ObjectsManager/Cableway/Cabin sprite=cable_railway", Lines("ObjectsManager/Cableway"));

            Do("click " + Food, "wait 0.5");
            var worker = Object.FindObjectOfType<Worker>();
            // The worker's model is hidden while it rides the cabin.
            Assert.False(worker.modelTransfrom.gameObject.activeSelf);
            Do("wait 1");
            Assert.True(worker.transform.position.x > 80f);
            Do("wait 4");
            Assert.Equal(new[] { 4, 0, 0, 0 }, Have);
        }

        /// <summary>
        /// For example, Obstacle("Liana", "Liana") gives "ObjectsManager/Liana (Obst_Liana)".
        /// </summary>
        static string Obstacle(string prefab, string type)
        {
            return "ObjectsManager/" + prefab + " (Obst_" + type + ")";
        }

        // Liana, bridges of one, three and four stages, the holiday table, totem, paint, colossus, ship, castle, pool
        // and a waterlily: each stage takes a worker, shows its sprite, and the last one lets the player by.
        [Fact]
        public void SpecialObstaclesGoStageByStage()
        {
            Play(29);
            string liana = Obstacle("Liana", "Liana"), bridge01 = Obstacle("Bridge01", "Bridge01"), bridge03 = Obstacle("Obstacle", "Bridge03"),
                bridge04 = Obstacle("Obstacle", "Bridge04"), table = Obstacle("Obstacle", "Table"), totem = Obstacle("Obstacle", "Totem"),
                paint = Obstacle("Paint", "Paint"), colossus = Obstacle("Colossus", "Colosus"), ship = Obstacle("Ship", "Ship"),
                castle = Obstacle("Obstacle", "Castle"), pool = Obstacle("Pool", "Pool"), waterlily = Obstacle("Obstacle", "Waterlily");
            Do(new[] { liana, bridge01, bridge03, bridge04, table, totem, paint, colossus, ship, castle, pool, waterlily }.Select(path => "click " + path).ToArray());
            // The counts left after paying the first stage of all twelve obstacles at once.
            Assert.Equal(new[] { 19, 16, 17, 19 }, Have);
            Do("wait 24");
            Assert.StartsWith("nothing shown", Shown(liana));
            Assert.StartsWith("nothing shown", Shown(waterlily));
            var shown = Lines("ObjectsManager");
            foreach (var stage in new[] { bridge01 + " sprite=obst_bridge01_left", bridge03 + " sprite=obst_bridge03_01_left_broken", bridge04 + " sprite=obst_bridge04_left",
                table + " sprite=obst_table_final", totem + " sprite=obst_totem_remove", paint + " sprite=obst_paint_remove", colossus + " sprite=obst_colossus_2",
                castle + " sprite=obst_castle_2", pool + " sprite=pool_restore" })
                Assert.Contains(stage, shown);
            // After its first stage the ship still accepts input; after the second it no longer
            // does.
            Assert.True(Get<tk2dUIItem>(ship).AcceptsInput);

            Do(new[] { bridge03, paint, colossus, ship, castle, pool }.Select(path => "click " + path).ToArray());
            Do("wait 12");
            shown = Lines("ObjectsManager");
            foreach (var stage in new[] { bridge03 + " sprite=obst_bridge03_02_left_broken", paint + " sprite=obst_paint_all", colossus + " sprite=obst_colossus_3",
                castle + " sprite=obst_castle_3", pool + " sprite=pool" })
                Assert.Contains(stage, shown);
            Assert.False(Get<tk2dUIItem>(ship).AcceptsInput);
            Assert.False(Get<tk2dUIItem>(castle).AcceptsInput);
            // The third stage of the three-stage bridge is the last one the level needs, so the
            // finish panel shows.
            Do("click " + bridge03, "wait 5");
            Assert.Contains(bridge03 + " sprite=obst_bridge03_02_left", Lines(bridge03));
            Assert.True(IsShown("Windows/FinishPanel"));
        }

        // The other obstacles the config names: some go (egg, drums, hieratic, switch, solver, multitool), some stay
        // broken (accelerator, factory), the barbecue and the signal fire burn, the repeater takes three stages.
        [Fact]
        public void TheOtherObstaclesGoOrStayBrokenOrBurn()
        {
            Play(31);
            var gone = new[] { "Egg", "Drums", "Hieratic", "Switch", "Solver", "Multitool" }.Select(type => Obstacle("Obstacle", type)).ToArray();
            string accelerator = Obstacle("Obstacle", "Accelerator"), factory = Obstacle("Obstacle", "Factory"), bbq = Obstacle("Bbq", "Bbq"),
                signal = Obstacle("Signalfire", "Signalfire"), repeater = Obstacle("Obstacle", "Repeater");
            Do(gone.Concat(new[] { accelerator, factory, bbq, signal, repeater }).Select(path => "click " + path).ToArray());
            Do("wait 24");
            Assert.All(gone, path => Assert.StartsWith("nothing shown", Shown(path)));
            var shown = Lines("ObjectsManager");
            foreach (var stage in new[] { accelerator + " sprite=obst_accelerator_destr", factory + " sprite=obst_factory_destr", bbq + " sprite=obst_bbq2",
                bbq + "/WorkAnimation/Working sprite=bbq_smoke", signal + "/WorkAnimation/Working sprite=signalfire_flame", repeater + " sprite=obst_repeater_2" })
                Assert.Contains(stage, shown);
            // The repeater goes from stage 2 to 3 to 4 and takes no input after the last.
            Do("click " + repeater, "wait 5");
            Assert.Contains(repeater + " sprite=obst_repeater_3", Lines(repeater));
            Do("click " + repeater, "wait 5");
            Assert.Contains(repeater + " sprite=obst_repeater_4", Lines(repeater));
            Assert.False(Get<tk2dUIItem>(repeater).AcceptsInput);
        }

        // The wizard's cast puts the sleepyhead and the troll to death (their clips); a fireman, freed from his cage,
        // honks the kraken off its waterlily and opens the fern that bars the food.
        [Fact]
        public void TheWizardAndTheFiremanDealWithTheLevelsCreatures()
        {
            Play(32);
            string sleepyhead = Obstacle("Sleepyhead", "Slepyhead"), troll = Obstacle("Troll", "Troll"), kraken = Obstacle("Obstacle", "Waterlily"),
                fern = Obstacle("Obstacle", "Fern01"), food = "ObjectsManager/Obstacle (Res_Food)";
            Assert.Contains(troll + " sprite=troll_stand_left", Lines(troll));
            Do("click " + sleepyhead, "click " + troll, "click ObjectsManager/Obstacle (Obst_HumanWarrior)", "wait 3.5");
            Assert.True(Get<Animator>(sleepyhead + "/Model").GetCurrentAnimatorStateInfo(0).IsName("sleepDead"));
            Assert.False(Get<Collider>(sleepyhead).enabled);
            var trollRenderer = Get<Renderer>(troll);
            // The troll's renderer goes off first while the object is still there; half a second
            // later the object is gone.
            Until(() => !trollRenderer.enabled, 6f);
            Assert.True(IsShown(troll));
            Do("wait 0.5");
            Assert.StartsWith("nothing shown", Shown(troll));
            Do("wait 6");
            Assert.StartsWith("nothing shown", Shown(sleepyhead));
            // The caged warrior becomes a fireman only once he reaches the station, up to 10 s
            // later.
            Until(() => Player.I.ResourcesHave.fireman == 1, 10f);
            Assert.Equal(new[] { 0, 2, 2, 1 }, Have);

            // The kraken is clicked only after a fireman is on hand.
            Do("click " + kraken, "wait 5");
            Assert.StartsWith("nothing shown", Shown(kraken));
            Do("click " + food);
            Assert.True(IsShown("ActionPanels/Panels/NoWay"));
            Assert.True(IsShown(fern + "/renderer_pathBlocker"));
            Do("wait 2", "click " + fern, "wait 4");
            // Once the fern is restored, both its collider and its path-blocker renderer are off,
            // and the food can be reached.
            Assert.False(Get<Collider>(fern).enabled);
            Assert.False(IsShown(fern + "/renderer_pathBlocker"));
            Do("click " + food);
            Until(() => Have[0] == 3, 8f);
        }

        // The devastator's field slows the pet (the worker) to a stop and its rescue object stands there; a wizard
        // carries it back to base, and the pet walks home. A wizard disables the devastator: its field is gone.
        [Fact]
        public void TheDevastatorStopsThePetUntilAWizardRescuesItAndThenDisablesIt()
        {
            Play(41);
            const string Devastator = "ObjectsManager/Devastator", Food = "ObjectsManager/Obstacle (Res_Food)";
            Do("click " + Food, "wait 1.5");
            var pet = Object.FindObjectOfType<Worker>();
            Assert.Contains("PetRescue(Clone) sprite=pet_rescue", Lines("PetRescue(Clone)"));
            var stopped = pet.transform.position;
            Do("wait 1");
            // The pet hasn't moved in the second since it stopped in the field.
            Assert.Equal(stopped, pet.transform.position);

            Do("click PetRescue(Clone)", "wait 3");
            Assert.StartsWith("nothing shown", Shown("PetRescue(Clone)"));
            Do("wait 1");
            // The pet is carried back, so it is inactive rather than walking.
            Assert.False(pet.gameObject.activeSelf);
            Assert.Equal(new[] { 0, 2, 0, 0 }, Have);

            Do("click " + Devastator, "wait 4");
            Assert.StartsWith("nothing shown", Shown(Devastator + "/Field"));
            // The disabled devastator loses its field and takes no more clicks.
            Assert.False(Get<tk2dUIItem>(Devastator).AcceptsInput);
            Assert.Equal(new[] { 0, 1, 0, 0 }, Have);
            Do("click " + Food, "wait 5");
            Assert.Equal(new[] { 3, 1, 0, 0 }, Have);
        }

        // A wizard scans the dig mark (the only one holds the treasure), a worker digs it up and the trouvaille lies
        // there; the worker who picks it up brings 3, 5 or 7 of a resource home (or, one time in ten, a bonus boost).
        [Fact]
        public void ADigMarkIsScannedDugAndLeavesATrouvaille()
        {
            Play(40);
            const string Mark = "ObjectsManager/DigMark";
            Do("click " + Mark, "wait 5");
            Assert.Contains(Mark + " sprite=treasure_act", Lines(Mark));
            Do("click " + Mark, "wait 6");
            Assert.Contains(Mark + " sprite=treasure_dis", Lines(Mark));
            Assert.False(Get<tk2dUIItem>(Mark).AcceptsInput);
            Assert.Contains("Trouvaille(Clone) sprite=obst_trouvaille", Lines("Trouvaille(Clone)"));
            Assert.Equal(new[] { 0, 1, 0, 0 }, Have);

            Do("click Trouvaille(Clone)", "wait 4");
            Assert.StartsWith("nothing shown", Shown("Trouvaille(Clone)"));
            // After the dig the counts sum to 1, so the trouvaille must add 0 (the bonus boost) or
            // 3, 5 or 7. For example {5, 1, 0, 0} gives 6 - 1 = 5.
            Assert.Contains(Have.Sum() - 1, new[] { 0, 3, 5, 7 });
        }

        // Each restore takes the horse a stage on (Idle 1, 2, 3); on level 49 it moves off once the level's goals are met.
        [Fact]
        public void TheTrojanHorseIsRestoredInThreeStagesAndOnLevel49MovesOff()
        {
            Play(49);
            const string Trojan = "ObjectsManager/Trojan (Obst_Trojan)";
            var horse = Get<Animator>(Trojan + "/Model");
            Assert.True(horse.GetCurrentAnimatorStateInfo(0).IsName("Idle 1"));
            Do("click " + Trojan, "wait 6");
            Assert.True(horse.GetCurrentAnimatorStateInfo(0).IsName("Idle 2"));
            Do("click " + Trojan, "wait 6");
            Assert.True(horse.GetCurrentAnimatorStateInfo(0).IsName("Idle 3"));
            Assert.False(Get<tk2dUIItem>(Trojan).AcceptsInput);
            Assert.Equal(new[] { 0, 0, 0, 0 }, Have);
            // The movable horse appears only after the level's goals are met, not when the third
            // stage is done.
            Assert.StartsWith("nothing shown", Shown("MovableTrojan(Clone)"));

            Do("click ObjectsManager/Obstacle (Res_Food)", "wait 3");
            Assert.StartsWith("nothing shown", Shown(Trojan));
            Assert.Contains("MovableTrojan(Clone) sprite=trojan_horse", Lines("MovableTrojan(Clone)"));
            Assert.True(Get<Animator>("MovableTrojan(Clone)").GetCurrentAnimatorStateInfo(0).IsName("Move"));
            Assert.True(Get<Animator>("MovableTrojan(Clone)/Warriors").GetCurrentAnimatorStateInfo(0).IsName("Run"));
        }

        // A catapult aims at a gate or an enemy base on a point joined to its own, not further.
        [Fact]
        public void ACatapultAimsAtAGateOrEnemyBaseNextToIt()
        {
            Player.I.AddPlayer("Ann");
            PathGraph graph = null;
            Host.Build(() => graph = new GameObject("PathGraph").AddComponent<PathGraph>());
            // Five points in a chain at x = 100 to 500, each joined only to its neighbours.
            graph.LoadData(Enumerable.Range(1, 5).Select(id => new LDPathPoint { id = id, x = id * 100 }).ToList(),
                new[] { (1, 2), (2, 3), (3, 4), (4, 5) }.Select(j => new LDPathJoint { a = j.Item1, b = j.Item2 }).ToList());
            System.Func<ObjectType, int, BaseObject> put = (type, at) =>
            {
                var obj = new GameObject(type.ToString()).AddComponent<BaseObject>();
                obj.ObjectType = type;
                obj.ObjectPathPoint = graph.GetPathPointById(at);
                return obj;
            };
            var gate = put(ObjectType.Obst_Gate, 2);
            var enemyBase = put(ObjectType.Obst_Enemybase03, 5);
            // The stone at point 3 is not a target type and must be passed over.
            put(ObjectType.Obst_Stone01, 3);
            var targets = new[] { ObjectType.Obst_Gate, ObjectType.Obst_Enemybase03 }.ToList();
            Assert.Same(gate, TimeManagerEngine.Catapult.FindTarget(graph.GetPathPointById(1), targets));
            // From point 3, the gate at neighbour 2 is chosen; the base at 5 is two joints away.
            Assert.Same(gate, TimeManagerEngine.Catapult.FindTarget(graph.GetPathPointById(3), targets));
            Assert.Same(enemyBase, TimeManagerEngine.Catapult.FindTarget(graph.GetPathPointById(4), targets));
            // From point 2, the base at 5 isn't joined to it. The gate standing on point 2 is not
            // in this list, so there is no target.
            Assert.Null(TimeManagerEngine.Catapult.FindTarget(graph.GetPathPointById(2), new[] { ObjectType.Obst_Enemybase03 }.ToList()));
        }
}
}
