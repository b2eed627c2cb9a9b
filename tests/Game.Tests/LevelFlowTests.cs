/*
 * Drives the level scene through the console commands of LevelGame and checks what the scene
 * shows, the Player.I state and the resources read by Have. Level sets the profile's level and
 * mode before loading "Game_temp", and Play then clicks past the start panel and the mission
 * message, so every test calls one of them before any click on the scene. Player.I is shared state
 * across a test: a profile made earlier is kept by Level, so values set beforehand or left by a
 * previous loop pass survive. Until advances the game one 60th of a second per frame to wait for
 * an outcome, and FinishPanel builds on it. Strike forms the struck-through text the tasks panel
 * uses for a solved task.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A level's flow (level 1, and level 12 for a chapter's end) played through the start: tasks, timer and stars,
    // finish, pause, resources, achievements, the tutorial setting and the screenshot key.
    public class LevelFlowTests : LevelGame
    {
        const string Gem = "ObjectsManager/Obstacle (Res_Gem)";
        /// <summary>
        /// The mill's product pile, found only once a mill has been built on the level's mill
        /// place.
        /// </summary>
        const string Product = "ObjectsManager/Mill01(Clone)/Obstacle(Clone)";
        const string Tasks = "GameGUI/HUD/Bottom/Tasks";
        const string Stars = "GameGUI/HUD/Timer";
        /// <summary>
        /// A whole console command rather than a path, so it goes to Do as it stands.
        /// </summary>
        const string Pause = "click GameGUI/HUD/LeftButtons/Pause";

        // Ann's profile on the given level and mode, the level as the map's Play loads it: the start panel is up.
        void Level(int level = 1, bool expert = false)
        {
            // A profile is added only when none exists, so a test that made one and changed it
            // first (as the restart test does with the saved stars) keeps those changes.
            if (!Player.I.HaveProfiles())
                Player.I.AddPlayer("Ann");
            // Mode and level are set before the scene loads, so the loaded level starts with them.
            Player.I.HigthComplexity = expert;
            Player.I.CurrentLevel = level;
            Host.LoadScene("Game_temp");
            // Gives the start panel time to come up; tests calling Level alone inspect or click it
            // next.
            Do("wait 2");
        }

        /// <summary>
        /// Calls such as Play(12) bind here rather than to LevelGame's Play(int), since C# prefers
        /// an applicable method declared in the derived class. They therefore go through Level's
        /// profile check and mode setting.
        /// </summary>
        void Play(int level = 1, bool expert = false)
        {
            Level(level, expert);
            Do("click Windows/StartPanel/OK", "click Windows/StartMessage/OK");
        }

        // Level 1's tasks the quick way: the stone (for the mill's stone), the mill, the bridge's first stage, the
        // food pile, the bridge's second stage, the mill's first food.
        void DoLevel1Tasks()
        {
            // Each wait lets a job finish before a click that needs its result. The stone is home
            // before the mill is placed, and the food and the first bridge stage are done before
            // the second stage. The product pile is clicked only after it has appeared, and the
            // last wait brings its food home.
            Do("click " + Stone, "wait 4.5", "click " + MillPlace, "click " + Bridge, "click " + Food, "wait 12",
                "click " + Bridge, "wait 6", "click " + Product, "wait 2");
        }

        // Frames until the condition holds (at most the given game seconds); whether it came.
        static bool Until(Func<bool> condition, float seconds = 20f)
        {
            // At most about 1200 frames for the default 20 s; the loop stops early on the first
            // frame where the condition holds.
            for (float t = 0f; t < seconds && !condition(); t += 1 / 60f)
                Host.Frame();
            // The condition is checked once more, so it counts even if it first holds after the
            // last frame.
            return condition();
        }

        // The finish panel once it is up and has shown its stars.
        string FinishPanel()
        {
            // Fails the test if the panel is not up within 20 game seconds.
            Assert.True(Until(() => IsShown("Windows/FinishPanel")));
            // One more second lets the panel show its stars before its contents are read.
            Do("wait 1");
            return Shown("Windows/FinishPanel");
        }

        static string Strike(string text)
        {
            return string.Concat(text.Select(c => "\u0336" + c)) + "\u0336";
        }

        // Every level of both maps, chosen on its map and played from it, starts with no error: its objects, its goals,
        // and no task slot shown empty.
        [Fact]
        public void EveryLevelOfBothMapsStartsFromItsMap()
        {
            Player.I.AddPlayer("Ann");
            Player.I.CurrentLevel = 60;
            for (int i = 0; i < Player.I.comicsShowed.Length; i++)
                Player.I.comicsShowed[i] = 1;
            for (int level = 1; level <= 60; level++)
            {
                // Levels 1 to 50 are chosen on MetaMap and 51 to 60 on SecondaryMetaMap; level 51,
                // for example, loads SecondaryMetaMap through Loader.
                Player.I.NextScene = level <= 50 ? "MetaMap" : "SecondaryMetaMap";
                Host.LoadScene("Loader");
                // The "00" format gives button names from Level01 to Level60.
                Do("wait 1", "click Map/Level" + level.ToString("00"), "click BottomPanel/Play", "wait 3",
                    "click Windows/StartPanel/OK", "click Windows/StartMessage/OK", "wait 1");
                Assert.Equal((level, "Game_temp"), (Player.I.CurrentLevel, Application.loadedLevelName));
                Assert.NotEmpty(ObjectsManager.I.housesList);
                // Drops carriage returns and splits by line, so each shown object is checked on
                // its own line.
                var tasks = Shown(Tasks).Replace("\r", "").Split('\n');
                // The level goes into both tuples so a failure names it. The test needs Task1's
                // icon to be task_icon and no task text to be empty.
                Assert.Equal((level, true, false), (level, tasks.Any(line => line.EndsWith("Task1/Icon sprite=task_icon")),
                    tasks.Any(line => line.EndsWith("/Text text=\"\""))));
            }
        }

        /// <summary>
        /// The food task shows 6 minus the food on hand. With 2 food it shows 4; after one gather
        /// of 3 food it shows 1; after the stone costs 1 food it shows 2. Obstacle and building
        /// tasks count down only when their job completes.
        /// </summary>
        [Fact]
        public void TheTasksPanelCountsWhatIsBuiltRemovedAndGatheredOnceAndMarksADoneTaskSolved()
        {
            Play();
            var tasks = Shown(Tasks);
            Assert.Contains("Task1/Text text=\"Gather food (4)\"", tasks);
            Assert.Contains("Task2/Text text=\"Build mills (1)\"", tasks);
            Assert.Contains("Task3/Text text=\"Repair bridges (1)\"", tasks);
            Assert.DoesNotContain("Task4", tasks);

            Do("click " + Food, "wait 3");
            Assert.Contains("Task1/Text text=\"Gather food (1)\"", Shown(Tasks));
            Do("click " + Bridge, "wait 4");
            // After the first stage the bridge is still broken, so the repair count stays at 1.
            Assert.Contains("broken", Shown(Bridge));
            Assert.Contains("Task3/Text text=\"Repair bridges (1)\"", Shown(Tasks));
            Do("click " + Bridge, "wait 4");
            // The icon turns to solved first; the struck-through text with a count of 0 follows a
            // second later.
            Assert.Contains("Task3/Icon sprite=task_solved", Shown(Tasks));
            Do("wait 1");
            Assert.Contains("Task3/Text text=\"" + Strike("Repair bridges (0)") + "\"", Shown(Tasks));

            Do("click " + Stone, "wait 5", "click " + MillPlace);
            // 5 food minus 1 for the stone leaves 4, and 6 − 4 = 2; the mill task still reads 1
            // while the mill is being built.
            Assert.Contains("Task1/Text text=\"Gather food (2)\"", Shown(Tasks));
            Assert.Contains("Task2/Text text=\"Build mills (1)\"", Shown(Tasks));
            Do("wait 8");
            Assert.Contains("Task2/Icon sprite=task_solved", Shown(Tasks));
            // Building the mill solves only the mill task; the food task stays open.
            Assert.Contains("Task1/Icon sprite=task_icon", Shown(Tasks));
        }

        /// <summary>
        /// Star time runs only on game time from the mission message's OK. The two 70 s waits
        /// before it cost no stars. The 60 s spent paused are not counted either.
        /// </summary>
        [Fact]
        public void InExpertModeTheTimerRunsOnGameTimeAndTheStarsGoAtTheLevelsLimits()
        {
            Level(expert: true);
            Do("wait 70", "click Windows/StartPanel/OK", "wait 70");
            // Still 3 stars after 140 s spent before the mission OK.
            Assert.Equal(3, Player.I.currStarsAmount);
            Do("click Windows/StartMessage/OK", "wait 59");
            Assert.Equal(3, Player.I.currStarsAmount);
            Assert.Contains("Timer/Star1 sprite=star", Shown(Stars));
            Do("wait 1");
            // At 60 game seconds the first limit passes: 2 stars, and the timer bar stands at
            // exactly half.
            Assert.Equal(2, Player.I.currStarsAmount);
            Assert.DoesNotContain("Star1", Shown(Stars));
            // The trailing newline makes the match exact, so a value such as 0.55 does not pass.
            Assert.Contains("Timer/timeProgress value=0.5\n", Shown(Stars).Replace("\r", ""));

            // 60 s + 28.5 s of play (the paused minute left out) still gives 2 stars; one more
            // second drops to 1, and 30 s later to 0.
            Do(Pause, "wait 60", "click Windows/PausePanel/Continue", "wait 28.5");
            Assert.Equal(2, Player.I.currStarsAmount);
            Do("wait 1");
            Assert.Equal(1, Player.I.currStarsAmount);
            Do("wait 30");
            Assert.Equal(0, Player.I.currStarsAmount);
            Do("wait 2");
            // With no stars left, both the star sprites and the progress bar leave the timer.
            Assert.DoesNotContain("Star", Shown(Stars));
            Assert.DoesNotContain("timeProgress", Shown(Stars));
        }

        [Fact]
        public void InNormalModeThePlayerKeepsThreeStars()
        {
            // Well past the 60 s at which expert mode loses its first star, normal mode keeps all
            // three.
            Play();
            Do("wait 130");
            Assert.Equal(3, Player.I.currStarsAmount);
            Assert.Contains("Timer/Star3 sprite=star", Shown(Stars));
        }

        /// <summary>
        /// Stars and level progress are saved when the last task is done, before the finish effect
        /// or panel appears.
        /// </summary>
        [Fact]
        public void DoingEveryTaskSavesTheStarsOpensTheNextLevelTheCarLeavesAndTheFinishPanelLeadsToTheMap()
        {
            Play();
            DoLevel1Tasks();
            // Index 0 holds level 1's stars.
            Assert.Equal(3, Player.I.levelStars[0]);
            Assert.Equal(2, Player.I.MaxAvailableLevel);
            Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<EffectFinishLevel>() != null));
            var car = GameConsole.Find("Car/MovableCar").transform.position;
            // The car has left its start position (x −720 at the start of the level) for x −880.
            Assert.Equal(new Vector2(-880f, -380f), new Vector2(car.x, car.y));
            Assert.Contains("playing=sound_firework", Shown("AudioManager"));
            // While the finish effect plays, the finish panel is not yet up.
            Assert.False(IsShown("Windows/FinishPanel"));

            var finish = FinishPanel();
            Assert.Contains("FinishPanel/Star3 sprite=star", finish);
            Assert.Contains("FinishPanel/Expert/Perfect", finish);
            Assert.DoesNotContain("Restart", finish);
            Assert.DoesNotContain("Trophy", finish);
            // Reloading the profile shows the stars and the opened level were written to the save,
            // not only held in memory.
            PlayerProfile.I.Load();
            Assert.Equal((3, 2), (Player.I.levelStars[0], Player.I.MaxAvailableLevel));

            Do("click Windows/FinishPanel/Continue", "wait 3");
            // Continue leads to the map loaded once, with the next level current.
            Assert.Equal(1, Loads("MetaMap"));
            Assert.Equal(2, Player.I.CurrentLevel);
        }

        [Fact]
        public void BelowThreeStarsTheFinishOffersRestartWhichPlaysTheLevelAgainAndTheSavedStarsNeverGoDown()
        {
            // The profile is made here so the 3 saved stars can be set; Level then keeps this
            // profile.
            Player.I.AddPlayer("Ann");
            Player.I.levelStars[0] = 3;
            Play(expert: true);
            // 61 s in expert mode passes the first limit, so the level ends with 2 stars.
            Do("wait 61");
            DoLevel1Tasks();
            var finish = FinishPanel();
            Assert.Contains("FinishPanel/Star2", finish);
            Assert.DoesNotContain("Star3", finish);
            Assert.Contains("FinishPanel/Normal/Restart", finish);
            Assert.DoesNotContain("Expert", finish);
            PlayerProfile.I.Load();
            // The save keeps the earlier 3 stars rather than the 2 earned now.
            Assert.Equal(3, Player.I.levelStars[0]);

            Do("click Windows/FinishPanel/Normal/Restart", "wait 3");
            // Two loads: the first Play and the restart.
            Assert.Equal(2, Loads("Game_temp"));
            Assert.Equal(1, Player.I.CurrentLevel);
            Assert.Contains("Goal1/Text text=\"Gather food (6)\"", Shown("Windows/StartPanel"));
            // Restart brings the resources back to the level's start values.
            Assert.Equal(new[] { 2, 5, 0, 0 }, Have);
        }

        // The chapter's comic comes after its last level the first time only; the map after that.
        [Fact]
        public void AfterLevel12ContinueShowsTheChaptersComicOnce()
        {
            // Runs the level twice on one profile: the first Continue shows Comics02, the second
            // goes straight to MetaMap.
            foreach (var next in new[] { "Comics02", "MetaMap" })
            {
                Play(12);
                // One food gather is enough to finish level 12.
                Do("click " + Food, "wait 3");
                FinishPanel();
                Do("click Windows/FinishPanel/Continue", "wait 3");
                Assert.Equal(1, Loads(next));
                Assert.Equal(13, Player.I.CurrentLevel);
            }
        }

        [Fact]
        public void PauseStopsGameTimeUntilContinueAndOpensTheSettingsAndTheLevelsGuide()
        {
            Play();
            // One second after the stone click its job is under way; it is still shown after 5 s
            // in pause because game time does not run.
            Do("click " + Stone, "wait 1", Pause, "wait 5");
            Assert.Equal(0f, AppTimer.I.gameTimeScale);
            Assert.Contains("PausePanel/Guide", Shown("Windows/PausePanel"));
            Assert.True(IsShown(Stone));

            Do("click Windows/PausePanel/Settings");
            Assert.False(IsShown("Windows/PausePanel"));
            Assert.Contains("SettingsPanel/Sound", Shown("Windows/SettingsPanel"));
            Do("click Windows/SettingsPanel/OK");
            Assert.False(IsShown("Windows/SettingsPanel"));
            Do("click Windows/PausePanel/Guide");
            var guide = Shown("Windows/GuidePanel");
            Assert.Contains("GuidePanel/Image image=guide_01", guide);
            Assert.Contains("GuidePanel/Text text=\"Click an object", guide);
            Do("click Windows/GuidePanel/OK");
            Assert.True(IsShown("Windows/PausePanel/Continue"));

            Do("click Windows/PausePanel/Continue", "wait 3");
            Assert.Equal(1f, AppTimer.I.gameTimeScale);
            // Three seconds after Continue the stone is gone; one second more brings its 2 stone
            // home, after its 1 food was spent.
            Assert.False(IsShown(Stone));
            Do("wait 1");
            Assert.Equal(new[] { 1, 5, 2, 0 }, Have);
        }

        // The settings opened from the pause: Decline keeps expert mode as it was, in the save too.
        [Fact]
        public void DeclineInTheLevelsSettingsKeepsExpertMode()
        {
            Play(expert: true);
            Do(Pause, "click Windows/PausePanel/Settings", "click Windows/SettingsPanel/Decline");
            Assert.True(IsShown("Windows/PausePanel"));
            // Reloading checks the saved mode as well as the one in memory.
            PlayerProfile.I.Load();
            Assert.True(Player.I.HigthComplexity);
        }

        [Fact]
        public void RestartMapAndMenuInThePauseAskFirstAndNoGoesBack()
        {
            Play();
            // Each entry pairs a pause button, the title its confirmation shows, and the scene
            // that Yes loads.
            foreach (var (button, title, scene) in new[] { ("Restart", "Restart", "Game_temp"), ("Map", "Exit to map", "MetaMap"), ("Menu", "Exit to menu", "MainMenu") })
            {
                Do(Pause, "click Windows/PausePanel/" + button);
                Assert.Contains("ConfirmPanel/Title text=\"" + title + "\"", Shown("Windows/ConfirmPanel"));
                Do("click Windows/ConfirmPanel/No");
                Assert.False(IsShown("Windows/ConfirmPanel"));
                Assert.True(IsShown("Windows/PausePanel"));
                // Loads are counted before and after Yes, so earlier loads, such as the first
                // Play, do not matter.
                int before = Loads(scene);
                Do("click Windows/PausePanel/" + button, "click Windows/ConfirmPanel/Yes", "wait 3");
                Assert.Equal(before + 1, Loads(scene));
                // After Map or Menu the level is loaded again so the next button starts from a
                // running game.
                if (scene != "Game_temp")
                    Host.LoadScene("Game_temp");
                Do("wait 2", "click Windows/StartPanel/OK", "click Windows/StartMessage/OK");
            }
        }

        [Fact]
        public void TheResourcesPanelFollowsFoodWoodStoneAndGemAlsoAfterARestart()
        {
            Play();
            Assert.Equal(new[] { 2, 5, 0, 0 }, Have);
            // A gem pile gives 2 gems.
            Do("click " + Gem, "wait 3");
            Assert.Equal(new[] { 2, 5, 0, 2 }, Have);
            Do("click " + Stone, "wait 5");
            // The stone costs 1 food and gives 2 stone.
            Assert.Equal(new[] { 1, 5, 2, 2 }, Have);
            Do("click " + MillPlace);
            // The mill place takes 3 wood and 2 stone at the click.
            Assert.Equal(new[] { 1, 2, 0, 2 }, Have);

            Do(Pause, "click Windows/PausePanel/Restart", "click Windows/ConfirmPanel/Yes", "wait 3");
            Do("click Windows/StartPanel/OK", "click Windows/StartMessage/OK");
            Assert.Equal(new[] { 2, 5, 0, 0 }, Have);
            Do("click " + Food, "wait 3");
            // After the restart the food pile gives its 3 food again, from the start value of 2.
            Assert.Equal(new[] { 5, 5, 0, 0 }, Have);
        }

        [Fact]
        public void AnAchievementEarnedInTheLevelSlidesInIsKeptAndTheAchievementsScreenShowsItEarned()
        {
            Play(12, expert: true);
            var panel = GameConsole.Find("GameGUI/AchievementPanel").transform;
            // The first food gather earns the FirstPac achievement within 2.5 s.
            Do("click " + Food, "wait 2.5");
            Assert.Equal(1, Player.I.achievements[(int)AchievementType.FirstPac]);
            Assert.Contains("AchievementPanel/Trophy sprite=fourth_seed_alt\n", Shown("GameGUI/AchievementPanel"));
            // The panel is at y 320 while it shows the achievement and at 520 after it has gone.
            Assert.Equal(320f, panel.localPosition.y);
            // Reloading proves the achievement was written to the save.
            PlayerProfile.I.Load();
            Assert.Equal(1, Player.I.achievements[(int)AchievementType.FirstPac]);

            var finish = FinishPanel();
            Assert.Contains("Trophies/Trophy1 sprite=fourth_seed_alt\n", finish);
            // Only the one achievement earned in this level is listed on the finish panel.
            Assert.DoesNotContain("Trophy2", finish);
            Do("wait 2");
            Assert.Equal(520f, panel.localPosition.y);

            Do("click Windows/FinishPanel/Continue", "wait 3");
            Host.LoadScene("MetaMap");
            Do("wait 2", "click BottomPanel/Trophies");
            Assert.Contains("AchievementsPanel/FirstPac sprite=fourth_seed\n", Shown("Windows/AchievementsPanel"));
        }

        [Fact]
        public void TheTutorialButtonAsksThenTurnsTutorialsOff()
        {
            const string Button = "GameGUI/HUD/LeftButtons/Tutorial";
            // Stops LevelGame's load hook from turning tutorials off, so the button starts in its
            // "Disable" state.
            tutorials = true;
            Play();
            Assert.Contains("Tutorial/Label text=\"Disable tutorial\"", Shown(Button));
            Do("click " + Button);
            Assert.Contains("ConfirmPanel/Body text=\"Turn the tutorial off?\"", Shown("Windows/ConfirmPanel"));
            Do("click Windows/ConfirmPanel/No");
            Assert.True(Player.I.TutorialEnabled);
            Assert.False(IsShown("Windows/ConfirmPanel"));

            Do("click " + Button, "click Windows/ConfirmPanel/Yes");
            Assert.False(Player.I.TutorialEnabled);
            Assert.Contains("Tutorial/Label text=\"Enable tutorial\"", Shown(Button));
            // Turning tutorials off does not reload the level; the only load is the first Play.
            Assert.Equal(1, Loads("Game_temp"));
        }

        [Fact]
        public void TheScreenshotKeySavesAPictureOfTheLevelWithoutTheHud()
        {
            Play();
            var folder = Path.Combine(Application.persistentDataPath, "Screenshots");
            // The folder is emptied first so that Single finds only the picture taken now.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Input.SetKeyDown(KeyCode.S);
            // In the one frame after the key press, the HUD is hidden and the picture is written.
            Host.Frame();
            Assert.False(IsShown("GameGUI/HUD"));
            var picture = Directory.GetFiles(folder).Single();
            Assert.StartsWith("level1_", Path.GetFileName(picture));
            Assert.EndsWith(".png", picture);
            var png = File.ReadAllBytes(picture);
            // In a PNG, bytes 16 to 19 and 20 to 23 hold the image width and height (in the IHDR
            // chunk that follows the 8-byte signature and the chunk's length and type).
            Assert.Equal((Screen.width, Screen.height), (Int(png, 16), Int(png, 20)));
            Do("wait 1");
            Assert.True(IsShown("GameGUI/HUD"));
        }

        static int Int(byte[] bytes, int at)
        {
            // Reads four bytes as a big-endian 32-bit integer; for example 0, 0, 3, 32 gives 800.
            return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        }
    }
}
