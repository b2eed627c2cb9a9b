using System.Linq;
using Example;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Boosts (level 52), enemies and the firemen who fight them (53, the priest's 36, the caged ones of 54) and
    // bonfires with their fog clouds (55), played through the start; a new profile plays in expert mode.
    public class BoostsAndEnemiesTests : LevelGame
    {
        const string Boosts = "GameGUI/HUD/Boosts/";
        const string Warrior = "ObjectsManager/Obstacle (Obst_HumanWarrior)";
        const string Gremlin = "Gremlin(Clone)";
        const string Claw = "Claw(Clone)";
        const string Product = "ObjectsManager/Mill01/Obstacle(Clone)";

        // How far a boost's cooldown fill has come.
        static float Fill(string boost) { return Get<tk2dFilledSprite>(Boosts + boost + "/Fill").fillValue; }

        // Runs frames until the condition holds (at most max seconds); how long that took.
        float Until(System.Func<bool> condition, float max)
        {
            float waited = 0f;
            // The condition is checked before each 0.1 s step, so one that already holds returns 0
            // without running a frame.
            for (; !condition() && waited < max; waited += 0.1f)
                Do("wait 0.1");
            // This checks once more after the last step, so a condition that becomes true on that
            // step still passes.
            Assert.True(condition(), "still waiting after " + max + " s");
            return waited;
        }

        static bool Honking() { return Shown("AudioManager").Contains("playing=sound_fireman_horn"); }

        // The boosts the panel shows.
        static string[] Offered()
        {
            var panel = Shown("GameGUI/HUD/Boosts");
            // The order is fixed here rather than taken from the panel, so the Assert.Equal calls
            // on Offered compare in this order.
            return new[] { "FreezeTime", "MovementSpeed", "WorkSpeed", "FreeResources", "FreeUpgrade" }.Where(b => panel.Contains(Boosts + b + "/")).ToArray();
        }

        // How far the worker gets on its way to the target in a click's time.
        float Walk(string target)
        {
            var worker = ObjectsManager.I.housesList[0].workers[0].transform;
            // Both positions come from the same click command, so two walks compare speeds only if
            // each click runs the same time.
            var from = worker.position;
            Do("click " + target);
            return Vector2.Distance(worker.position, from);
        }

        // Level 52 (expert) offers all five: each starts on its cooldown and takes no click until it is over.
        [Fact]
        public void TheLevelsBoostsStartOnTheirCooldownAndEachDoesItsWorkOnceReady()
        {
            Play(52);
            Assert.Equal(new[] { "FreezeTime", "MovementSpeed", "WorkSpeed", "FreeResources", "FreeUpgrade" }, Offered());
            Assert.Contains(Boosts + "MovementSpeed/CoolDownLine", Shown(Boosts + "MovementSpeed"));
            var start = Fill("MovementSpeed");
            // This click falls inside the cooldown. The walk that follows is the unboosted
            // distance the doubled walk is measured against.
            Do("click " + Boosts + "MovementSpeed");
            var walked = Walk(Wood);
            Do("wait 15");
            Assert.DoesNotContain("Active", Shown(Boosts + "MovementSpeed"));
            // 15 s moved the fill by 0.4 to 0.5, so the full cooldown is 30 to 37.5 s. After the
            // further 25.5 s (40.5 s in), the boost is ready.
            Assert.InRange(Fill("MovementSpeed") - start, 0.4f, 0.5f);

            Do("wait 25.5", "click " + Boosts + "MovementSpeed", "click " + Boosts + "WorkSpeed");
            // The boosted walk must come out at about twice the first one. For example, 10 units
            // before means 19.5 to 20.5 after.
            Assert.InRange(Walk(Stone) / walked, 1.95f, 2.05f);
            Assert.Contains(Boosts + "MovementSpeed/Active", Shown(Boosts + "MovementSpeed"));
            Assert.Contains(Boosts + "WorkSpeed/WorkTime", Shown(Boosts + "WorkSpeed"));
            Do("wait 2");
            // Under the work-speed boost the stone is already gone 2 s later.
            Assert.StartsWith("nothing shown", Shown(Stone));

            Do("wait 78", "click " + Boosts + "FreezeTime", "click " + Boosts + "FreeUpgrade");
            Assert.Contains(Boosts + "FreeUpgrade/Active", Shown(Boosts + "FreeUpgrade"));
            var have = Have;
            Do("click ObjectsManager/House01");
            Assert.Contains("ObjectsManager/House02(Clone) sprite=obj_house02", Shown("ObjectsManager"));
            // The armed free upgrade leaves every resource count as it was.
            Assert.Equal(have, Have);
            Do("click " + Boosts + "FreeResources");
            // Free resources adds 5 to each resource count.
            Assert.Equal(have.Select(n => n + 5), Have);
            Assert.Contains(Boosts + "FreeUpgrade/CoolDownLine", Shown(Boosts + "FreeUpgrade"));
            Do("wait 38");
            // The first star's timer still shows 38 s on and is gone 12 s after that.
            Assert.Contains("Timer/Star1", Shown("GameGUI/HUD/Timer"));
            Do("wait 12");
            Assert.DoesNotContain("Timer/Star1", Shown("GameGUI/HUD/Timer"));
        }

        // Without expert mode there is no freeze time. Free upgrade, once ready: one click arms it and the next
        // disarms it, leaving it ready.
        [Fact]
        public void FreezeTimeIsForExpertsOnlyAndFreeUpgradeArmsAndDisarms()
        {
            // This is set before Play, since a new profile otherwise plays in expert mode.
            Player.I.HigthComplexity = false;
            Play(52);
            Assert.Equal(new[] { "MovementSpeed", "WorkSpeed", "FreeResources", "FreeUpgrade" }, Offered());
            // 120 s is enough for free upgrade's cooldown to be over.
            Do("wait 120", "click " + Boosts + "FreeUpgrade");
            Assert.Contains("playing=sound_bonus_freeUpgrade", Shown("AudioManager"));
            Assert.Contains(Boosts + "FreeUpgrade/Active", Shown(Boosts + "FreeUpgrade"));
            Do("click " + Boosts + "FreeUpgrade");
            Assert.DoesNotContain("Active", Shown(Boosts + "FreeUpgrade"));
            // With neither Active nor CoolDownLine shown, disarming did not restart the cooldown.
            Assert.DoesNotContain("CoolDownLine", Shown(Boosts + "FreeUpgrade"));
        }

        // Level 53 (expert): the gremlin waits for its stone to go, walks between two points, takes the mill's food
        // as it passes; a fireman freed from his cage honks it off, the food drops to the player; it comes back
        // after its delay.
        [Fact]
        public void AGremlinComesOnceItsStoneIsGoneStealsAPileAndAFiremanSendsItOff()
        {
            Play(53);
            Do("click " + Warrior, "wait 4", "click ObjectsManager/Obstacle (Obst_Stone01)", "wait 4");
            // The gremlin stays inactive for 4 s after its stone is clicked, and carries food 2.5
            // s later.
            Assert.False(GameConsole.Find(Gremlin).activeSelf);
            Do("wait 2.5");
            Assert.Contains(Gremlin + "/ResourceIcon sprite=res_food", Shown(Gremlin));
            Assert.DoesNotContain("Obstacle(Clone)", Shown("ObjectsManager/Mill01"));
            var have = Have;

            Do("click " + Gremlin + "/Click");
            Until(Honking, 3f);
            Do("wait 2.2");
            // The dropped food gives the player 2 of the first resource.
            Assert.Equal(have[0] + 2, Have[0]);
            Assert.Contains("Task1/Icon sprite=task_solved", Shown("GameGUI/HUD/Bottom/Tasks"));
            Until(() => !GameConsole.Find(Gremlin).activeSelf, 2f);
            Until(() => Shown("GameGUI/AchievementPanel").Contains("Trophy sprite=second_seed"), 2f);
            Do("wait 2");
            Assert.StartsWith("nothing shown", Shown("ObjectsManager/Fireman(Clone)"));
            Until(() => GameConsole.Find(Gremlin).activeSelf, 3f);
        }

        // Left alone, the gremlin walks there and back once, then takes the food to its start for good and stays.
        [Fact]
        public void AGremlinLeftAloneTakesThePileToItsStartAndStaysThere()
        {
            Play(53);
            Do("wait 4", "click ObjectsManager/Obstacle (Obst_Stone01)", "wait 5.5");
            var have = Have;
            // This samples x every 0.25 s for 4 s, long enough to see both ends of the walk, near
            // -200 and 200.
            var xs = Enumerable.Range(0, 16).Select(i => { Do("wait 0.25"); return GameConsole.Find(Gremlin).transform.position.x; }).ToList();
            Assert.InRange(xs.Min(), -200f, -150f);
            Assert.InRange(xs.Max(), 150f, 200f);
            // After the round trip it still carries nothing. The food is taken only on the second
            // pass.
            Assert.DoesNotContain("ResourceIcon sprite", Shown(Gremlin));
            Do("wait 5");
            // The precision of 1 compares to one decimal place.
            Assert.Equal(-200f, GameConsole.Find(Gremlin).transform.position.x, 1);
            Assert.Equal(have, Have);
        }

        // A claw stops a worker it walks into, who goes home empty-handed; driven off by a fireman it runs to its
        // start and comes back there after its delay.
        [Fact]
        public void AClawStunsAWorkerItTouchesAndComesBackAfterItsDelayOnceDrivenOff()
        {
            Play(53);
            var worker = ObjectsManager.I.housesList.Single(h => h.IsHouse).workers.Single();
            Do("click " + Wood);
            // A disabled collider on the worker marks it as stopped by the claw.
            Until(() => !((Worker)worker)._collider.activeSelf, 3f);
            var stopped = worker.transform.position;
            Do("wait 0.3");
            Assert.Equal(stopped, worker.transform.position);
            Do("wait 2");
            Assert.False(worker.gameObject.activeSelf);
            Assert.DoesNotContain("Checkmark", Shown(Wood));
            Assert.Equal(new[] { 5, 5, 0, 0 }, Have);

            Do("click " + Warrior, "wait 6.5");
            Until(() => GameConsole.Find(Claw).activeSelf, 2f);
            Do("click " + Claw + "/Click");
            Until(Honking, 3f);
            Until(() => !GameConsole.Find(Claw).activeSelf, 4f);
            // The claw reappears 0.7 to 1.1 s after it went, at a y between -330 and -300.
            Assert.InRange(Until(() => GameConsole.Find(Claw).activeSelf, 2f), 0.7f, 1.1f);
            Assert.InRange(GameConsole.Find(Claw).transform.position.y, -330f, -300f);
        }

        // A pause while the gremlin picks the food up holds the pick-up, which ends once the game goes on.
        [Fact]
        public void APauseWhileTheGremlinPicksUpAPileOnlyHoldsIt()
        {
            Play(53);
            Do("wait 4", "click ObjectsManager/Obstacle (Obst_Stone01)");
            // The product's collider going off marks the gremlin starting to pick it up.
            Until(() => GameConsole.Find(Product) != null && !GameConsole.Find(Product).GetComponent<Collider>().enabled, 20f);
            Do("click GameGUI/HUD/LeftButtons/Pause", "wait 1");
            // A full second of pause does not finish the pick-up.
            Assert.DoesNotContain("ResourceIcon sprite=res_food", Shown(Gremlin));
            Do("click Windows/PausePanel/Continue");
            Until(() => Shown(Gremlin).Contains("ResourceIcon sprite=res_food"), 1f);
        }

        // Without a pool on the level a freed enemy dies: a snake goes at the first honk.
        [Fact]
        public void WithoutAPoolAFreedEnemyDies()
        {
            const string Snake = "ObjectsManager/Obstacle (Obst_Enemy_Snake)";
            Play(53);
            Do("click " + Warrior, "wait 6.5", "click " + Snake);
            Until(Honking, 3f);
            Until(() => GameConsole.Find("DeathEffect(Clone)") != null, 3f);
            Assert.StartsWith("nothing shown", Shown(Snake + "/EnemySnake(Clone)"));
            Do("wait 2");
            Assert.StartsWith("nothing shown", Shown(Snake));
        }

        // Level 54 with a stone between the wolf and the pool: freed, the wolf cannot reach the pool and dies.
        [Fact]
        public void AFreedEnemyThatCannotReachThePoolDies()
        {
            const string Wolf = "ObjectsManager/Obstacle (Obst_Enemy_Wolf)";
            Play(54);
            // The stone goes on path point 3 before the wolf is freed, so the wolf's way to the
            // pool is blocked.
            var stone = new GameObject("Stone").AddComponent<BaseObject>();
            stone.ObjectType = ObjectType.Obst_Stone01;
            stone.ObjectPathPoint = PathGraph.I.GetPathPointById(3);
            Do("click " + Warrior, "wait 6.5");
            // The caged wolf takes three honks before it is freed.
            for (int hit = 1; hit <= 3; hit++)
            {
                Do("click " + Wolf);
                Until(Honking, 3f);
                Do("wait 2.5");
            }
            Until(() => GameConsole.Find("DeathEffect(Clone)") != null, 3f);
            Assert.StartsWith("nothing shown", Shown("ObjectsManager/EnemyWolf(Clone)"));
        }

        // Level 54: the caged wolf takes three honks; freed, it runs to the pool and waits there until the pool is
        // restored, which washes it into a warrior.
        [Fact]
        public void ACagedWolfTakesItsHitsThenRunsToThePoolToBeWashedIntoAWarrior()
        {
            const string Wolf = "ObjectsManager/Obstacle (Obst_Enemy_Wolf)", Pool = "ObjectsManager/Pool (Obst_Pool)";
            Play(54);
            Do("click " + Warrior, "wait 6.5");
            for (int hit = 1; hit <= 3; hit++)
            {
                Assert.Contains(Wolf + "/EnemyWolf(Clone)", Shown(Wolf));
                Do("click " + Wolf);
                Until(Honking, 3f);
                Do("wait 2.5");
            }
            // Once freed, the wolf is listed directly under ObjectsManager instead of inside its
            // cage obstacle.
            Assert.Contains("ObjectsManager/EnemyWolf(Clone)", Shown("ObjectsManager"));
            Assert.Contains("Task1/Icon sprite=task_solved", Shown("GameGUI/HUD/Bottom/Tasks"));
            Do("wait 3");
            Assert.StartsWith("nothing shown", Shown(Wolf));

            // The first pool click only starts the restore, and the wolf waits. The second click
            // restores the pool and turns the wolf into a fireman.
            Do("click " + Pool, "wait 3");
            Assert.Contains(Pool + " sprite=pool_restore", Shown(Pool));
            Assert.Contains("ObjectsManager/EnemyWolf(Clone)", Shown("ObjectsManager"));
            Do("click " + Pool, "wait 3");
            Assert.Contains(Pool + " sprite=pool", Shown(Pool));
            // The trailing newline makes the match end at the name, so a longer path or a line
            // with more after the name does not count.
            Until(() => Shown("ObjectsManager").Contains("ObjectsManager/Fireman(Clone)\n"), 3f);
            Assert.StartsWith("nothing shown", Shown("ObjectsManager/EnemyWolf(Clone)"));
        }

        // Level 36: the priest goes to the end of its path and stops the mill there until a fireman sends it off.
        [Fact]
        public void OnLevel36ThePriestStopsTheMillWhileItLives()
        {
            const string Mill = "ObjectsManager/Mill01", Priest = "Priest(Clone)";
            Play(36);
            Do("click " + Warrior);
            // The mill's collider going off marks the priest stopping the mill.
            Until(() => !Get<Collider>(Mill).enabled, 15f);
            Until(() => GameConsole.Find(Product) != null, 2f);
            // After the waiting product is taken, 12 s pass with no new one while the priest
            // lives.
            Do("click " + Product, "wait 12");
            Assert.DoesNotContain("Obstacle(Clone)", Shown(Mill));

            Do("click " + Priest + "/Click");
            Until(Honking, 3f);
            Until(() => Get<Collider>(Mill).enabled, 3f);
            Assert.Contains("Task1/Icon sprite=task_solved", Shown("GameGUI/HUD/Bottom/Tasks"));
            // With the mill running again, a new product comes within 11 s.
            Until(() => GameConsole.Find(Product) != null, 11f);
        }

        // Level 55: a worker lights the bonfire; the bonfires of its group light up and burn away, and the fog clouds
        // their light touches go; the other group and the clouds far off stay.
        [Fact]
        public void ALitBonfireLightsItsGroupAndClearsTheCloudsNearItsLight()
        {
            const string Bonfire = "ObjectsManager/Obstacle (Obst_Bonfire)";
            Play(55);
            // This counts the fog clouds whose position passes the given test.
            System.Func<System.Func<Vector2, bool>, int> clouds = where => GameConsole.Find("DDBonfireClouds(Clone)").GetComponentsInChildren<DDay.DDCloud>().Count(c => where(c.transform.position));
            var lit = new[] { new Vector2(-400f, 0f), new Vector2(0f, 100f) };
            // A cloud is near a lit point if it is within 250 units of (-400, 0) or (0, 100).
            System.Func<Vector2, bool> nearLit = at => lit.Any(l => Vector2.Distance(at, l) < 250f);
            System.Func<Vector2, bool> farOff = at => at.x > 450f;
            // This makes sure some clouds start near the light, so the later zero count means
            // something.
            Assert.True(clouds(nearLit) > 0);
            var far = clouds(farOff);

            Do("click " + Bonfire);
            Until(() => Shown(Bonfire).Contains(Bonfire + " sprite=obst_bonfire_burn"), 4f);
            Do("wait 1.5");
            var objects = Shown("ObjectsManager");
            Assert.DoesNotContain("bonfirePyrophoric_group1", objects);
            Assert.Contains("bonfirePyrophoric_group2", objects);
            Assert.Equal(0, clouds(nearLit));
            Assert.Equal(far, clouds(farOff));
        }
    }
}
