/*
 * Plays single levels through LevelGame's Play and checks how each kind of map object behaves:
 * what restoring or working it costs, which sprites and animator states it passes through, and
 * what workers, wizards, humorists and firemen bring back. Each test clicks scene objects by path
 * and advances game time with wait commands. It reads state through Shown, Have (four resource
 * counts), Get and the game's singletons. Until polls a condition in 0.1 s steps and returns the
 * time taken, so a test can both wait for an event and bound how long it took.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The market, the farm, beehives, portals, the time machine's ports, the altar, the well and the fire, and the
    // wizards, humorists and firemen who work them: each on its level of game.json, played through the start.
    public class ObjectKindsATests : LevelGame
    {
        // Runs the game a tenth of a second at a time until the condition holds (at most max seconds): the time it took.
        float Until(Func<bool> condition, float max = 20f)
        {
            // The condition is checked before each step, so one already true returns 0 without
            // advancing time. Example: true after three steps returns about 0.3, the float sum of
            // three 0.1f. The check after the loop fails the test once max is used up.
            float waited = 0f;
            for (; !condition() && waited < max; waited += 0.1f)
                Do("wait 0.1");
            Assert.True(condition(), "still waiting after " + max + " s");
            return waited;
        }

        static bool Playing(Animator animator, string state)
        {
            // Looks at animator layer 0 only; IsName matches the state's name as it stands in the
            // animator.
            return animator.GetCurrentAnimatorStateInfo(0).IsName(state);
        }

        [Fact]
        public void TheMarketTakesItsPriceAtTheClickAndTheWorkerBringsWhatItGives()
        {
            const string Market = "ObjectsManager/Hall";
            Play(14);
            // Hovering shows the trade panel, 4 wood for 2 stone, with its price white while it is
            // affordable.
            Do("hover " + Market + " on", "wait 0.5");
            var panel = Shown(Market + "/TradePanel");
            Assert.Contains("From sprite=resurses_wood_1", panel);
            Assert.Contains("From/Value text=\"4\"", panel);
            Assert.Contains("To sprite=resurses_stone_1", panel);
            Assert.Contains("To/Value text=\"2\"", panel);
            Assert.Equal(Color.white, Get<tk2dTextMesh>(Market + "/TradePanel/From/Value").color);

            // Have is read right after the click, before any wait, so the price is already taken.
            // The 2 stone show up only after the worker carrying res_stone returns.
            Do("hover " + Market + " off", "click " + Market);
            Assert.StartsWith("nothing shown", Shown(Market + "/TradePanel"));
            Assert.Equal(new[] { 2, 2, 0, 0 }, Have);
            Assert.Contains("Checkmark", Shown(Market));
            Until(() => Shown("Worker(Clone)").Contains("Worker(Clone)/IcoRes sprite=res_stone"), 2f);
            Do("wait 1.5");
            Assert.Equal(new[] { 2, 2, 2, 0 }, Have);

            // With the wood now short, the second click opens the NoResources1 panel naming wood
            // and sets no checkmark; later the hovered price turns red.
            Do("click " + Market);
            Assert.Contains("NoResources1/Icon1 sprite=resurses_wood_1", Shown("ActionPanels/Panels/NoResources1"));
            Assert.DoesNotContain("Checkmark", Shown(Market));
            Do("wait 2", "hover " + Market + " on", "wait 0.5");
            Assert.Equal(Color.red, Get<tk2dTextMesh>(Market + "/TradePanel/From/Value").color);
        }

        [Fact]
        public void ARestoredFarmGrowsItsCropAndTheHarvestComesHome()
        {
            const string Farm = "ObjectsManager/Farm (strawberry)";
            Play(14);
            Assert.Contains(Farm + " sprite=farm_destroyed", Shown(Farm));
            // Restoring the destroyed farm takes its cost at the click. 4.5 s later it is growing
            // (farm_strawberry_norn), and a click while it grows is not accepted.
            Do("click " + Farm);
            Assert.Equal(new[] { 2, 4, 0, 0 }, Have);
            Do("wait 4.5");
            Assert.Contains(Farm + " sprite=farm_strawberry_norn", Shown(Farm));
            Do("click " + Farm);
            Assert.DoesNotContain("Checkmark", Shown(Farm));

            // The trailing newline tells the ripe sprite farm_strawberry apart from
            // farm_strawberry_norn, whose name starts the same way.
            Until(() => Shown(Farm).Contains("sprite=farm_strawberry\n"), 7f);
            // The harvest adds 4 to the first count (2 to 6), and the farm starts growing again.
            Do("click " + Farm, "wait 4");
            Assert.Equal(new[] { 6, 4, 0, 0 }, Have);
            Assert.Contains(Farm + " sprite=farm_strawberry_norn", Shown(Farm));
        }

        [Fact]
        public void RestoringABeehiveSendsItsBeesAwayAndOpensTheirPath()
        {
                Play(15);
            Assert.Contains("Bees/Swarm1 sprite=bees", Shown("ObjectsManager/Bees"));
            // While the swarm is there the food is unreachable, so the NoWay panel opens.
            Do("click " + Food);
            Assert.Contains("ActionPanels/Panels/NoWay", Shown("ActionPanels"));

            Do("wait 2", "click ObjectsManager/Beehives");
            Assert.Equal(new[] { 1, 0, 0, 0 }, Have);
            // The pillar stays Broken during the work and turns to Fixing at 4.5 s. Half a second
            // later the bees are gone and the food can be fetched.
            Assert.True(Playing(Get<Animator>("ObjectsManager/Beehives/Pillar1"), "Broken"));
            Do("wait 4.5");
            Assert.True(Playing(Get<Animator>("ObjectsManager/Beehives/Pillar1"), "Fixing"));
            Do("wait 0.5");
            Assert.StartsWith("nothing shown", Shown("ObjectsManager/Bees"));
            Do("click " + Food, "wait 3");
            Assert.Equal(new[] { 4, 0, 0, 0 }, Have);
        }

        [Fact]
        public void ARestoredPairOfPortalsTakesTheWorkersAcross()
        {
                Play(16);
            Do("click " + Food);
            Assert.Contains("ActionPanels/Panels/NoWay", Shown("ActionPanels"));

            Do("wait 2", "click ObjectsManager/Portal", "wait 3.5");
            Assert.Equal(new[] { 0, 0, 0, 0 }, Have);
            // Both ends of the restored pair show the green sprite, counted as lines ending in
            // "Portal sprite=portal_green".
            Assert.Equal(2, Shown("ObjectsManager").Split('\n').Count(line => line.EndsWith("Portal sprite=portal_green")));

            // The level has one house with one worker, whose x is sampled at every poll until the
            // food arrives.
            var worker = ObjectsManager.I.housesList.Single().workers.Single().transform;
            Do("click " + Food);
            var xs = new List<float>();
            Until(() => { xs.Add(worker.position.x); return Have[0] == 3; });
            // The worker is seen beyond x 400 but never between -300 and 200, so it crossed by
            // portal instead of walking the span between.
            Assert.Contains(xs, x => x > 400f);
            Assert.DoesNotContain(xs, x => x > -300f && x < 200f);
        }

        [Fact]
        public void TheTimeMachinePortMovesTheBaseAndTheWizardBesideIt()
        {
                Play(17);
            Do("click " + Food);
            Assert.Contains("ActionPanels/Panels/NoWay", Shown("ActionPanels"));

            Do("wait 2", "click ObjectsManager/MachinePort");
            Assert.Contains("Checkmark", Shown("ObjectsManager/MachinePort"));
            // A second after the port is clicked, the food click is not yet accepted. By then the
            // base and the wizard stand at their new places and the port's checkmark is gone.
            Do("wait 1", "click " + Food);
            Assert.DoesNotContain("Checkmark", Shown(Food));
            var house = GameConsole.Find("ObjectsManager/House01").transform.position;
            Assert.Equal(new Vector2(280f, 181f), new Vector2(house.x, house.y));
            var wizard = UnityEngine.Object.FindObjectOfType<Wizard>().transform.position;
            Assert.Equal(new Vector2(300f, 250f), new Vector2(wizard.x, wizard.y));
            Assert.DoesNotContain("Checkmark", Shown("ObjectsManager/MachinePort"));

            // Half a second later the food can be fetched, and 3 arrive.
            Do("wait 0.5", "click " + Food, "wait 2.5");
            Assert.Equal(new[] { 3, 0, 0, 0 }, Have);
        }

        [Fact]
        public void ARestoredAltarMakesResourcesWhileAHumoristWorksIt()
        {
            const string Altar = "ObjectsManager/Altar";
            const string Product = Altar + "/Obstacle(Clone)";
            Play(18);
            Assert.Contains(Altar + " sprite=altarCrystal_1", Shown(Altar));
            Do("click " + Altar, "wait 4.5");
            Assert.Contains(Altar + " sprite=altarCrystal_2", Shown(Altar));
            // Without a humorist the restored altar makes nothing: there is still no product after
            // 4 more seconds.
            Do("wait 4");
            Assert.StartsWith("nothing shown", Shown(Product));

            // Building the humorist house gives one humorist, who is then sent to the altar by
            // clicking it.
            Do("click ObjectsManager/BuildingPlace (Obj_HumoristHouse01)", "wait 6");
            Assert.Contains("ObjectsManager/HumoristHouse01(Clone)", Shown("ObjectsManager"));
            Assert.Equal(1, Player.I.ResourcesHave.humorist);
            Do("click " + Altar, "wait 1");
            Assert.Contains("ActiveHumoristIcon sprite=ico_humorist_active", Shown(Altar));
            // Products come in turn: food first, which the click collects (2 in the first count),
            // then a gem.
            Until(() => Shown(Product).Contains("sprite=res_food"), 4f);
            Do("click " + Product, "wait 3");
            Assert.Equal(new[] { 2, 0, 0, 0 }, Have);
            Until(() => Shown(Product).Contains("sprite=res_gem"), 4f);
        }

        [Fact]
        public void TheWizardFreesTheCagedWarriorWhoJoinsTheFiremen()
        {
            const string Cage = "ObjectsManager/Obstacle (Obst_HumanWarrior)";
            const string Station = "ObjectsManager/FiremanHouse01";
            Play(19);
            var wizard = UnityEngine.Object.FindObjectOfType<Wizard>();
            // The wizard's position is taken before the cast, so its return home can be checked to
            // within 80 units.
            var home = wizard.transform.position;
            Assert.Contains(Cage + "/Fireman(Clone)/Cage sprite=cage", Shown(Cage));
            Assert.False(Get<Renderer>(Station + "/IconUnit01").enabled);

            Do("click " + Cage);
            Until(() => Playing(wizard.animator, "druidCast"), 2f);
            // Until returns the seconds the cage lasted after the cast began, which must lie
            // between 1.8 and 2.4.
            float cast = Until(() => GameConsole.Find(Cage) == null, 4f);
            Assert.InRange(cast, 1.8f, 2.4f);
            Assert.Contains("ObjectsManager/Fireman(Clone)", Shown("ObjectsManager"));
            // The freed fireman is not counted until he reaches the station. Then the count is 1,
            // his clone is hidden and the station's unit icon turns on.
            Assert.Equal(0, Player.I.ResourcesHave.fireman);

            Until(() => Player.I.ResourcesHave.fireman == 1, 4f);
            Assert.StartsWith("nothing shown", Shown("ObjectsManager/Fireman(Clone)"));
            Assert.Contains(Station + "/IconUnitDis01 sprite=ico_fireman_dis", Shown(Station));
            Assert.True(Get<Renderer>(Station + "/IconUnit01").enabled);
            Assert.True(wizard.isAtHome);
            Assert.InRange(Vector3.Distance(home, wizard.transform.position), 0f, 80f);
        }

        [Fact]
        public void AFiremanPutsOutTheFireWithWaterFromAWell()
        {
            const string Fire = "ObjectsManager/Obstacle (Obst_Fire)";
            Play(19);
            Do("click " + Fire);
            // Without a fireman the fire asks for one. Once the warrior is freed it asks for a
            // well instead and takes no job.
            Assert.Contains("Icon1 sprite=ico_head_fireman", Shown("ActionPanels/Panels/NoResources1"));
            Do("click ObjectsManager/Obstacle (Obst_HumanWarrior)", "wait 6", "click " + Fire);
            Assert.Contains("ActionPanels/Panels/NoWell sprite=panel_no_well", Shown("ActionPanels"));
            Assert.DoesNotContain("Checkmark", Shown(Fire));

            // The restored well shows its water column; after that, the fire click sends the
            // fireman to the well for a bucket.
            Do("wait 2", "click ObjectsManager/Well", "wait 5");
            Assert.Contains("ObjectsManager/Well sprite=water_column_1", Shown("ObjectsManager/Well"));
            Do("click " + Fire);
            var fireman = ObjectsManager.I.firemans.Single();
            Until(() => Shown("ObjectsManager/Well/Bucket").Contains("sprite=well_bucket"), 3f);
            Until(() => Playing(fireman.animator, "runVedro"), 4f);
            Assert.Contains("Fireman(Clone)/Bucket sprite=fireman_bucket", Shown("ObjectsManager/Fireman(Clone)"));
            // The two seconds spent paused do not finish the job: the fire is still there after
            // Continue and goes within 2 more seconds.
            Do("wait 1", "click GameGUI/HUD/LeftButtons/Pause", "wait 2", "click Windows/PausePanel/Continue");
            Assert.Contains("sprite=obst_fire", Shown(Fire));
            Until(() => GameConsole.Find(Fire) == null, 2f);
            Do("wait 2");
            // Putting out the fire brings 3 into the first count.
            Assert.Equal(new[] { 3, 0, 0, 0 }, Have);
        }

        // Every 15 s what the player could work now (action free, affordable, reachable) pulses: here the farm,
        // not the market once its price is no longer there.
        [Fact]
        public void WhatCanBeWorkedPulsesEveryFifteenSeconds()
        {
            Play(14);
            var market = GameConsole.Find("ObjectsManager/Hall").transform;
            var farm = GameConsole.Find("ObjectsManager/Farm (strawberry)").transform;
            // The market is clicked first, so its price is spent and it no longer qualifies to
            // pulse.
            Do("click ObjectsManager/Hall");
            var scales = new List<(float, float)>();
            // 140 samples taken 0.1 s apart cover 14 s, and Take(110) is the first 11 s, in which
            // nothing pulses. After that the farm's scale passes 1.1, while the market's stays 1
            // throughout.
            for (int i = 0; i < 140; i++)
            {
                Do("wait 0.1");
                scales.Add((market.localScale.x, farm.localScale.x));
            }
            Assert.All(scales.Take(110), s => Assert.Equal((1f, 1f), s));
            Assert.Contains(scales.Skip(110), s => s.Item2 > 1.1f);
            Assert.All(scales, s => Assert.Equal(1f, s.Item1));
        }
    }
}
