using System.Linq;
using System.Text.RegularExpressions;
using Example;
using TimeManagerEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The tutorials played through the start: the tutorial controller's steps (levels 1 and 10, and the first two of
    // each level it names), the tutorials manager's step prefabs (levels 5 and 8 in full, every level's first steps)
    // and the button tutorials of the last steps of 5 and 8, the tutorial setting, and the bubbles hiding while a
    // window is open.
    public class TutorialTests : LevelGame
    {
        const string Bubbles = "TutorWindow(Clone)";
        const string Arrow = "Arrow(Clone)";
        const string Gem = "ObjectsManager/Obstacle (Res_Gem)";
        const string Speed = "GameGUI/HUD/Boosts/MovementSpeed";
        const string Pause = "GameGUI/HUD/LeftButtons/Pause";
        const string Blocker = "GameGUI/UIBlocker";

        public TutorialTests()
        {
            // Tutorials are turned on here in the constructor, so they are on before any level is
            // played.
            tutorials = true;
        }

        // Ann's new profile (expert mode, as a new profile is) on the level, through the start panel and the mission message.
        void Play(int level, bool expert = true)
        {
            // Only the first Play in a test adds Ann, so a loop over levels reuses one profile
            // instead of adding more.
            if (!Player.I.HaveProfiles())
                Player.I.AddPlayer("Ann");
            // The mode is set on every Play so that a previous level in a loop leaves none behind.
            Player.I.HigthComplexity = expert;
            Player.I.CurrentLevel = level;
            Host.LoadScene("Game_temp");
            // The two-second wait lets the level load before the start panel and the mission
            // message are dismissed.
            Do("wait 2", "click Windows/StartPanel/OK", "click Windows/StartMessage/OK");
        }

        // The bubble up, as "Kind: text" ("" when none is).
        static string Bubble()
        {
            // Group 1 is the bubble's kind child and group 2 its text. Only the first match is
            // taken.
            var shown = Regex.Match(Shown(Bubbles), @"TutorWindow\(Clone\)/(\w+)/Text text=""(.*)""");
            return shown.Success ? shown.Groups[1].Value + ": " + shown.Groups[2].Value : "";
        }

        static Vector3 ArrowAt()
        {
            return GameConsole.Find(Arrow).transform.position;
        }

        // The steps of the level's implementation prefab shown now.
        static string[] Steps(int level)
        {
            var prefab = "TutorialsManager/Tutorial" + level.ToString("00") + "(Clone)";
            // Only lines with three path parts (manager, prefab, step) are steps, and deeper lines
            // are children of a step. For example, "TutorialsManager/Tutorial05(Clone)/Hello"
            // gives "Hello".
            return Shown(prefab).Split('\n').Where(line => line.Split('/').Length == 3).Select(line => line.Split('/')[2]).ToArray();
        }

        static string Step(int level)
        {
            // The "00" format pads the level, so 5 gives Tutorial05.
            return "TutorialsManager/Tutorial" + level.ToString("00") + "(Clone)/";
        }

        [Fact]
        public void Level1PointsAtItsMarkedObjectsAndGoesOnAsTheirWorkIsDoneAnOkOrAMarkedObjectIsClicked()
        {
            Play(1, expert: false);
            Assert.Equal("Brian: Hello! I am Brian. Let me show you how to run the valley.", Bubble());
            Assert.False(IsShown(Arrow));
            Do("click " + Bubbles + "/Brian/OK");

            Assert.Equal("Info: A stone blocks the road. Click it: a worker clears it for a food and brings the stone home.", Bubble());
            Assert.Equal(new Vector3(-240f, 90f, -150f), ArrowAt());
            Do("click " + Gem, "wait 3");
            Assert.Equal(new[] { 2, 5, 0, 0 }, Have);
            Do("click " + Stone);
            // The bubble is hidden while the stone is being cleared and comes back once the work
            // is done.
            Assert.Equal("", Bubble());
            Do("wait 8");
            Assert.Equal(new[] { 1, 5, 2, 0 }, Have);
            Assert.False(IsShown(Arrow));
            Assert.Equal("Pet: The road is clear, and you have stone now!", Bubble());
            Do("click " + Bubbles + "/Pet/OK");

            Assert.Equal("Arrow: Click the building place to build a mill.", Bubble());
            Assert.Equal(new Vector3(-400f, -230f, -150f), ArrowAt());
            Do("click " + MillPlace);
            Assert.Equal("Info: The worker builds the mill. Wait for it.", Bubble());
            Do("wait 10");
            Assert.Equal("Big: The mill grows food for you. Collect it when it is ready.", Bubble());
            Do("click " + Bubbles + "/Big/OK");

            // the food is only a trigger: no arrow, no bubble, and every object takes a click meanwhile
            Assert.Equal("", Bubble());
            Assert.False(IsShown(Arrow));
            Do("click " + Gem, "wait 4", "click " + Food, "wait 5");
            Assert.Equal(new[] { 4, 2, 0, 2 }, Have);
            Assert.Equal("Info: Now repair the bridge.", Bubble());
            Assert.Equal(new Vector3(-240f, -70f, -150f), ArrowAt());
            Do("click " + Bridge, "wait 6");

            // the expert's word is skipped in easy mode
            Assert.Equal("Brian: Complete the goals below. Good luck!", Bubble());
            Do("click " + Bubbles + "/Brian/OK");
            Assert.Equal("", Bubble());
            Assert.Contains("broken", Shown(Bridge));
            Do("click " + Bridge, "wait 6");
            Assert.DoesNotContain("broken", Shown(Bridge));
        }

        [Fact]
        public void Level10HidesTheSpeedBoostUntilItsLastStepGrantsTheMillsResourcesAndEndsWhenTheBoostIsUsed()
        {
            Play(10);
            // The speed boost stays hidden until the last step of the level.
            Assert.False(IsShown(Speed));
            Do("click " + Bubbles + "/Brian/OK", "click " + Wood, "wait 4");
            Assert.Equal(new[] { 2, 5, 0, 0 }, Have);
            Do("click " + Bubbles + "/Pet/OK");
            // The Pet's OK grants the mill's resources, taking Have from [2,5,0,0] to [2,6,3,1].
            Assert.Equal(new[] { 2, 6, 3, 1 }, Have);
            Assert.Equal("Info: Build the mill here.", Bubble());
            Do("click " + MillPlace, "wait 10");

            Assert.Equal("Info: Use the speed boost: your workers walk faster for a while.", Bubble());
            Assert.Contains(Speed + "/Arrow sprite=tutorial_arrow", Shown(Speed));
            // The fifteen-second wait lets the boost charge before it is clicked.
            Do("wait 15", "click " + Speed);
            Assert.Equal("", Bubble());
            Assert.Contains(Speed + "/Active", Shown(Speed));
            Assert.DoesNotContain("Arrow", Shown(Speed));
        }

        // Each level the tutorial controller names: its first step, what that step asks, and the step that follows
        // with what it points at (the boost levels' next step comes once the boost has charged, over the boost).
        [Fact]
        public void EachTutorialLevelGoesFromItsFirstStepToTheNextOnceTheAskedActionIsDone()
        {
            const string Ok = "click " + Bubbles + "/Brian/OK", Boosts = "GameGUI/HUD/Boosts/";
            var levels = new (int level, string first, string[] action, string next, string pointer)[]
            {
                (1, "Brian: tut_l1_hello", new[] { Ok }, "Info: tut_l1_stone", Arrow),
                (3, "Arrow: tut_l3_gem", new[] { "click " + Gem, "wait 4" }, "Info: tut_l3_food", Arrow),
                (4, "Info: tut_l4_mill", new[] { "click ObjectsManager/BuildingPlace (Obj_Mill01)", "wait 10" }, "Brian: tut_l4_done", null),
                (10, "Brian: tut_l10_hello", new[] { Ok }, "Arrow: tut_l10_wood", Arrow),
                (17, "Info: tut_l17_wait", new[] { "wait 41" }, "Info: tut_l17_boost", Boosts + "WorkSpeed/Arrow"),
                (24, "Brian: tut_l24_hello", new[] { Ok }, "Arrow: tut_l10_wood", Arrow),
                (26, "Info: tut_pet_field", new[] { "click " + Food, "wait 1.5" }, "Info: tut_pet_rescue", Arrow),
                (33, "Brian: tut_l33_hello", new[] { Ok, "wait 121" }, "Info: tut_l33_boost", Boosts + "FreezeTime/Arrow"),
                (37, "Info: tut_pet_field", new[] { "click " + Wood, "wait 1.5" }, "Info: tut_pet_rescue", Arrow),
                (39, "Info: tut_l39_wait", new[] { "wait 121" }, "Info: tut_l39_boost", Boosts + "FreeResources/Arrow"),
                (49, "Info: tut_l49_wait", new[] { "wait 121" }, "Info: tut_l49_boost", Boosts + "FreeUpgrade/Arrow"),
                (50, "Info: tut_pet_field", new[] { "click " + Food, "wait 1.5" }, "Info: tut_pet_rescue", Arrow),
            };
            // One profile goes through every level in order, and Play resets the level and the
            // mode each time.
            foreach (var (level, first, action, next, pointer) in levels)
            {
                Play(level);
                Assert.Equal(Said(first), Bubble());
                Do(action);
                Assert.Equal(Said(next), Bubble());
                // With no pointer, the next step is just a bubble. When the pointer is a boost
                // arrow, the shared Arrow must stay hidden.
                Assert.True(IsShown(pointer ?? Bubbles));
                Assert.Equal(pointer == Arrow, IsShown(Arrow));
            }
        }

        // "Kind: key" as the bubble shows it.
        static string Said(string bubble)
        {
            var kind = bubble.Split(": ");
            // The expected text is built from the key, so the test follows the localization table
            // rather than fixed wording.
            return kind[0] + ": " + LocalizationManager.GetLocalizedString(kind[1]);
        }

        [Theory]
        [InlineData(5)]
        [InlineData(8)]
        public void AnImplementationPrefabShowsItsStepsOneAfterAnotherAndGoesOnAsTheWorkerComesHome(int level)
        {
            Play(level);
            Assert.Equal(new[] { "Hello" }, Steps(level));
            // The blocker is up while a step is shown and down in between steps.
            Assert.True(IsShown(Blocker));
            Do("click " + Step(level) + "Hello/OK", "wait 1");

            Assert.Equal(new[] { "Gather" }, Steps(level));
            Do("click " + Step(level) + "Gather/Wood", "wait 3");
            Assert.Equal(new[] { 0, 5, 0, 0 }, Have);
            // The clicked hand goes away while the other one stays.
            Assert.DoesNotContain("Gather/Wood", Shown(Step(level) + "Gather"));
            Do("click " + Step(level) + "Gather/Food");
            // After both hands, no step shows until the worker comes home during the five-second
            // wait.
            Assert.Empty(Steps(level));
            Assert.False(IsShown(Blocker));
            Do("wait 5");

            Assert.Equal(new[] { 3, 5, 0, 0 }, Have);
            Assert.Equal(new[] { "Pause" }, Steps(level));
            Assert.True(IsShown(Blocker));
            Do("click " + Step(level) + "Pause/OK", "wait 1");
            Assert.Empty(Steps(level));
            Assert.False(IsShown(Blocker));
        }

        // Every level the tutorials manager holds a prefab for (level 30 in expert mode only) shows its first step, and
        // the step the asked action brings: an OK, a hand over a level object, the speed boost, the third order.
        [Fact]
        public void EveryImplementationPrefabGoesFromItsFirstStepToTheNextOnceTheAskedActionIsDone()
        {
            // These eleven levels open with Hello and go on to Gather once its OK is clicked.
            var greeted = new[] { 5, 7, 8, 11, 12, 14, 16, 21, 30, 34, 38 }.Select(level => (level, "Hello", new[] { Step(level) + "Hello/OK" }, "Gather"));
            var levels = new[]
            {
                (2, "Food", new[] { Step(2) + "Food/Food" }, "Wood"),
                (6, "Boost", new[] { Speed }, "Done"),
                (9, "Queue", new[] { "Wood", "Food", "Stone" }.Select(hand => Step(9) + "Queue/" + hand).ToArray(), "Dequeue"),
            }.Concat(greeted).OrderBy(tutorial => tutorial.Item1).ToArray();
            foreach (var (level, first, clicks, next) in levels)
            {
                Play(level);
                Assert.Equal(new[] { first }, Steps(level));
                // The one-second wait after the clicks lets the next step appear.
                Do(clicks.Select(click => "click " + click).Append("wait 1").ToArray());
                Assert.Equal(new[] { next }, Steps(level));
            }
            // Every level with a prefab is covered and no others. This check runs while Play's
            // expert mode is still set, so level 30 counts.
            Assert.Equal(levels.Select(tutorial => tutorial.Item1), Enumerable.Range(1, 60).Where(TutorialsManager.I.HasImplementationForLevel));
            Player.I.HigthComplexity = false;
            // In easy mode level 30 has no prefab.
            Assert.False(TutorialsManager.I.HasImplementationForLevel(30));
        }

        // The last steps of levels 5 (DD2ButtonTutorial: the pause button's first child) and 8 (DDBttonTutorial: the
        // ArrowTutorial image) point at the pause button while it plays its tutorialMode; the arrow goes with the step.
        [Fact]
        public void TheButtonTutorialsPointAtThePauseButtonWhileItPlaysItsTutorialMode()
        {
            foreach (var level in new[] { 5, 8 })
            {
                Play(level);
                Do("click " + Step(level) + "Hello/OK", "wait 1", "click " + Step(level) + "Gather/Wood", "wait 3", "click " + Step(level) + "Gather/Food", "wait 5");
                var pause = GameConsole.Find(Pause);
                // Level 5 points with the pause button's Arrow child and level 8 with its
                // ArrowTutorial image.
                Assert.Equal(level == 5, IsShown(Pause + "/Arrow"));
                Assert.Equal(level == 8, pause.transform.Find("ArrowTutorial").GetComponent<Image>().enabled);
                Assert.True(pause.GetComponent<Animation>().IsPlaying("tutorialMode"));

                // Once the step is done, both kinds of arrow are off.
                Do("click " + Step(level) + "Pause/OK", "wait 1");
                Assert.False(IsShown(Pause + "/Arrow"));
                Assert.False(pause.transform.Find("ArrowTutorial").GetComponent<Image>().enabled);
            }
        }

        [Fact]
        public void ANewProfileHasTutorialsOnTurnedOffTheRunningOneStopsTurnedOnTheLevelReloadsWithIt()
        {
            const string Button = "click GameGUI/HUD/LeftButtons/Tutorial";
            Play(1);
            Assert.True(Player.I.TutorialEnabled);
            Do("click " + Bubbles + "/Brian/OK");
            Assert.True(IsShown(Arrow));

            // Turning tutorials off needs a confirm, and the running tutorial stops at once.
            Do(Button, "click Windows/ConfirmPanel/Yes");
            Assert.False(Player.I.TutorialEnabled);
            Assert.Equal("", Bubble());
            Assert.False(IsShown(Arrow));
            Do("click " + Gem, "wait 4");
            // With tutorials off, level objects work as usual.
            Assert.Equal(new[] { 2, 5, 0, 2 }, Have);

            // Turning tutorials back on reloads the level, which is Game_temp's second load, and
            // the tutorial starts again from its first bubble.
            Do(Button, "click Windows/ConfirmPanel/Yes", "wait 2");
            Assert.Equal(2, Loads("Game_temp"));
            Do("click Windows/StartPanel/OK", "click Windows/StartMessage/OK");
            Assert.Equal("Brian: Hello! I am Brian. Let me show you how to run the valley.", Bubble());
        }

        // The window manager's relay: a bubble hides while any window is open (two here) and comes back once none is.
        [Fact]
        public void TheBubblesHideWhileAWindowIsOpen()
        {
            Play(1);
            var canvas = GameConsole.Find(Bubbles).GetComponent<Canvas>();
            Do("click " + Pause, "click Windows/PausePanel/Settings");
            Assert.False(canvas.enabled);
            Do("click Windows/SettingsPanel/OK");
            // With two windows open, closing one still keeps the bubble hidden.
            Assert.False(canvas.enabled);
            // The one-second wait lets the closed window go before the canvas is checked again.
            Do("click Windows/PausePanel/Continue", "wait 1");
            Assert.True(canvas.enabled);
        }
    }
}
