/*
 * Drives the map scenes end to end through GameConsole. Each test resets the host and starts a
 * console that writes into a StringWriter. It then types commands such as click, wait, type and
 * key, and checks three things: the active scene, the lines GameConsole.Show prints for a path,
 * and the profile read back from storage. Enter and Go reach a scene the way the game does, by
 * setting Player.I.NextScene and loading Loader. Do returns only what its own commands printed, so
 * scene-change assertions see no earlier output. Tests share the static Player, PlayerProfile,
 * Store and ProjectSettings instances.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using TimeManagerEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class MetaMapTests
    {
        /// <summary>
        /// Collects everything the console prints during the whole test; Do reads back only the
        /// part added by its own commands.
        /// </summary>
        readonly StringWriter output = new StringWriter();
        readonly GameConsole game;

        public MetaMapTests()
        {
            // Reset comes before the console is built and started, so Start runs on the reset
            // host.
            TestHost.Reset();
            game = new GameConsole(output);
            game.Start();
        }

        // The menu, with a profile made there by typing its name.
        void Menu()
        {
            // The three-second wait lets the menu come up before the new-player panel is typed
            // into.
            Do("wait 3", "type Windows/NewPlayerPanel/Name Ann", "click Windows/NewPlayerPanel/OK");
        }

        // A saved profile whose levels 1..open are open and whose current level is current, then the scene.
        void Enter(string scene, int open = 1, int current = 1)
        {
            // Writes the profile straight through Player instead of through the menu. The two
            // CurrentLevel assignments are not a repeat: the first is what opens levels 1..open,
            // and the second then sets the current one. Save persists both, so the scene and
            // Saved() read them.
            Player.I.AddPlayer("Ann");
            Player.I.CurrentLevel = open;
            Player.I.CurrentLevel = current;
            Player.I.Save();
            Go(scene);
        }

        // Through Loader to the scene, as the game's own scene changes go.
        void Go(string scene)
        {
            // NextScene must be set before Loader loads, since Loader is the scene that moves on
            // to it; the single wait gives it that time.
            Player.I.NextScene = scene;
            Host.LoadScene("Loader");
            Do("wait 1");
        }

        // What the typed commands printed.
        string Do(params string[] commands)
        {
            // Marks where this call's output begins. Example: with 120 characters already printed,
            // Substring(120) returns just what these commands added. Removing \r lets assertions
            // match on \n alone.
            int from = output.GetStringBuilder().Length;
            foreach (var command in commands)
                game.Execute(command);
            return output.ToString().Substring(from).Replace("\r", "");
        }

        static string[] Shown(string path)
        {
            // One line per object shown under the path, as "Map/Level01 sprite=spot_5"; when
            // nothing is shown, the first line starts with "nothing shown at".
            return GameConsole.Show(path).Split(Environment.NewLine);
        }

        static string Scene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        /// <summary>
        /// Reloads the profile from storage before reading Ann's entry. Assertions therefore see
        /// what was saved rather than Player's in-memory state, which can differ, as the cheat-key
        /// test shows.
        /// </summary>
        static PlayerData Saved()
        {
            PlayerProfile.I.Load();
            return PlayerProfile.I.data.ids["Ann"];
        }

        [Fact]
        public void EnteringTheMapShowsEachSpotAnimatesTheOpenedDecorationsAndPlaysTheMenuMusic()
        {
            Menu();
            // Setting 6 then 2 opens levels through 6 with level 2 as current, so only Level02
            // carries the flag and Level07 keeps spot_1, like the locked Level05 in a later test.
            // levelStars is indexed from zero: levelStars[1] belongs to Level02, so its one star
            // shows Star1 but not Star2.
            Player.I.CurrentLevel = 6;
            Player.I.CurrentLevel = 2;
            Player.I.levelStars[0] = 3;
            Player.I.levelStars[1] = 1;
            Player.I.levelStars[2] = 2;
            Do("click MainMenu/BottomPanel/Play", "wait 3");

            Assert.Equal("MetaMap", Scene);
            var map = Shown("Map");
            Assert.Contains("Map/Level01 sprite=spot_5", map);
            Assert.Contains("Map/Level02 sprite=spot_2", map);
            Assert.Contains("Map/Level02/Flag sprite=flag", map);
            Assert.Contains("Map/Level02/Stars/Star1 sprite=star", map);
            Assert.DoesNotContain("Map/Level02/Stars/Star2 sprite=star", map);
            Assert.Contains("Map/Level03 sprite=spot_4", map);
            Assert.Contains("Map/Level06 sprite=spot_2", map);
            Assert.Contains("Map/Level07 sprite=spot_1", map);
            Assert.Single(map, line => line.EndsWith("/Flag sprite=flag"));
            // With six levels open, Decoration05 animates and Decoration10 does not.
            Assert.True(GameConsole.Find("Map/Decoration05").GetComponent<Animation>().isPlaying);
            Assert.False(GameConsole.Find("Map/Decoration10").GetComponent<Animation>().isPlaying);
            Assert.Contains(AudioManager.I.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "music_main_menu");
        }

        [Fact]
        public void ChoosingAnOpenedLevelMakesItCurrentAndALockedOneChangesNothing()
        {
            Enter("MetaMap", open: 3);
            // Clicking an opened spot moves the current level, the flag and the SelectEffect
            // together.
            Do("click Map/Level03");
            Assert.Equal(3, Player.I.CurrentLevel);
            Assert.Contains("Map/Level03/Flag sprite=flag", Shown("Map"));
            Assert.DoesNotContain("Map/Level01/Flag sprite=flag", Shown("Map"));
            Assert.Equal(GameConsole.Find("Map/Level03").transform.position, GameConsole.Find("Map/SelectEffect").transform.position);

            // Level05 lies past the three open levels, so the click leaves the current level, the
            // open count and its locked spot as they were.
            Do("click Map/Level05");
            Assert.Equal(3, Player.I.CurrentLevel);
            Assert.Equal(3, Player.I.MaxAvailableLevel);
            Assert.Contains("Map/Level05 sprite=spot_1", Shown("Map"));
        }

        [Fact]
        public void PlayLeadsThroughLoaderToTheLevelAndMenuBackToTheMainMenu()
        {
            Enter("MetaMap", open: 4, current: 2);
            // With this profile, Play on the main menu returns to MetaMap, whereas a fresh profile
            // goes to Comics01 first, as the last test shows.
            Do("click BottomPanel/Menu", "wait 1");
            Assert.Equal("MainMenu", Scene);

            Do("click MainMenu/BottomPanel/Play", "wait 1");
            Assert.Equal("MetaMap", Scene);
            // Do returns only these commands' output, so the map's Play must print the Loader
            // scene directly followed by Game_temp, with the current level still 2.
            Assert.StartsWith("[scene Loader]\n[scene Game_temp]", Do("click BottomPanel/Play", "wait 1"));
            Assert.Equal(2, Player.I.CurrentLevel);
        }

        [Fact]
        public void TheFirstPlayAtLevel51ShowsItsComicThenGoesOnToTheLevel()
        {
            // Both this test and the bonus-map test expect comicsShowed[7] to be 1 after their
            // comic.
            Enter("SecondaryMetaMap", open: 51);
            Assert.Contains("Map/Level51/Flag sprite=flag", Shown("Map"));
            Do("click BottomPanel/Play", "wait 1");
            Assert.Equal("SecondaryComics01", Scene);
            Assert.Equal(1, Player.I.comicsShowed[7]);

            // Three Next clicks, each followed by a wait for the scroll, take the comic past its
            // last panel into the level.
            for (int i = 0; i < 3; i++)
            {
                Do("click BottomPanel/Next", "wait 1");
            }
            Assert.Equal("Game_temp", Scene);
        }

        [Fact]
        public void TheBonusMapButtonShowsTheLockMessageUntilLevel51IsOpen()
        {
            // Fifty open levels is one short of level 51, so the NextMap button keeps its lock and
            // only opens the message window.
            Enter("MetaMap", open: 50);
            Assert.Contains("BottomPanel/NextMap/Lock sprite=lock", Shown("BottomPanel"));
            Do("click BottomPanel/NextMap/Button");
            Assert.Contains("Windows/LockMessagePanel/Body text=\"Open all 50 levels of the map to reach the bonus map.\"", Shown("Windows"));
            Do("click Windows/LockMessagePanel/OK");
            // Show reports an empty path with a "nothing shown at" line, so this checks that the
            // window closed.
            Assert.Equal("nothing shown at Windows/LockMessagePanel", Shown("Windows/LockMessagePanel")[0]);
            Assert.Equal("MetaMap", Scene);
        }

        [Fact]
        public void TheBonusMapButtonGoesToComics06OnceThenToTheBonusMapAndBack()
        {
            // Asking for 51 on the main map leaves Player reporting 50, while the saved profile
            // keeps 51.
            Enter("MetaMap", open: 51, current: 51);
            Assert.Equal(50, Player.I.CurrentLevel);
            Assert.DoesNotContain("BottomPanel/NextMap/Lock sprite=lock", Shown("BottomPanel"));
            Do("click BottomPanel/NextMap/Button", "wait 1");
            Assert.Equal("Comics06", Scene);
            // After its first showing, Comics06 is marked in the saved profile, so the second
            // NextMap click goes straight to SecondaryMetaMap.
            Assert.Equal(1, Saved().comicsShowed[7]);
            Assert.Equal(51, Saved().currentLevel);

            Go("MetaMap");
            Do("click BottomPanel/NextMap/Button", "wait 1");
            Assert.Equal("SecondaryMetaMap", Scene);
            Assert.Contains("Map/Level51/Flag sprite=flag", Shown("Map"));
            Do("click BottomPanel/PrevMap/Button", "wait 1");
            Assert.Equal("MetaMap", Scene);
        }

        [Fact]
        public void SettingsAchievementsAndExtrasOpenFromTheMapAndTheFullscreenReloadComesBackToIt()
        {
            Enter("SecondaryMetaMap", open: 51);
            // Extras is left through its Art button instead of OK, which leaves ArtPanel open for
            // the check after the loop.
            foreach (var (button, window) in new[] { ("Settings", "SettingsPanel"), ("Trophies", "AchievementsPanel"), ("Extras", "ExtrasPanel") })
            {
                Do("click BottomPanel/" + button);
                Assert.StartsWith("Windows/" + window, Shown("Windows/" + window)[0]);
                Do(window == "ExtrasPanel" ? "click Windows/ExtrasPanel/Art" : "click Windows/" + window + "/OK");
            }
            Assert.StartsWith("Windows/ArtPanel", Shown("Windows/ArtPanel")[0]);
            Do("click Windows/ArtPanel/OK");
            Assert.DoesNotContain(Shown("Windows"), line => line.Contains("Panel"));

            // Read before toggling, so the check holds whatever mode the host starts in.
            bool fullscreen = Screen.fullScreen;
            Do("click BottomPanel/Settings", "click Windows/SettingsPanel/Fullscreen");
            // Confirming the Reloader reloads through Loader back to SecondaryMetaMap. The flipped
            // fullscreen flag must then hold both on Screen and in the reloaded profile.
            Assert.StartsWith("[scene Loader]\n[scene SecondaryMetaMap]", Do("click Windows/Reloader/OK", "wait 1"));
            Assert.Equal(!fullscreen, Screen.fullScreen);
            PlayerProfile.I.Load();
            Assert.Equal(!fullscreen, PlayerProfile.I.data.fullscreen);
        }

        [Fact]
        public void TheStoreAnswersNotBoughtAndNoVideoSoNothingUnlocksUnlessATestMakesItSell()
        {
            Enter("MetaMap", open: 12);
            Do("click BottomPanel/Unlock");
            Assert.Contains("Windows/UnlockLevelsPanel/Buy sprite=btn_buy", Shown("Windows"));
            // By default the store answers not bought: the spinner shows while the purchase is
            // pending and is gone a second later, with nothing unlocked.
            Do("click Windows/UnlockLevelsPanel/Buy");
            Assert.Contains(Shown("Windows"), line => line.StartsWith("Windows/UnlockLevelsPanel/LoadingSpinner"));
            Do("wait 1");
            Assert.DoesNotContain(Shown("Windows"), line => line.Contains("Loading"));
            Do("click Windows/UnlockLevelsPanel/PlayVideo");
            var window = Shown("Windows/UnlockLevelsPanel");
            Assert.Contains("Windows/UnlockLevelsPanel/NoAdvertisementLabel text=\"No video to show right now\"", window);
            Assert.Contains("Windows/UnlockLevelsPanel/PlayVideo sprite=btn_playvideo_dis", window);
            Assert.Equal(10, Saved().levelUnlock.Sum());
            Assert.False(Saved().isGameBought);

            // answerBought is static and shared with every other test, so the finally puts it back
            // even if the click throws.
            Store.answerBought = true;
            try
            {
                Do("click Windows/UnlockLevelsPanel/Buy", "wait 1");
            }
            finally
            {
                Store.answerBought = false;
            }
            Assert.Equal("nothing shown at Windows/UnlockLevelsPanel", Shown("Windows/UnlockLevelsPanel")[0]);
            // A successful buy closes the window, raises the unlock sum from 10 to 60 and marks
            // the game bought.
            Assert.Equal(60, Saved().levelUnlock.Sum());
            Assert.True(Saved().isGameBought);
        }

        [Fact]
        public void TheCheatKeyOpensEveryLevelOnlyWhileCheatsAreOnAndIsNotSaved()
        {
            Enter("MetaMap");
            // Without isCheatEnabled, the O key changes nothing.
            Do("key O");
            Assert.Equal(1, Player.I.MaxAvailableLevel);

            ProjectSettings.I.isCheatEnabled = true;
            Do("key O");
            var map = Shown("Map");
            Assert.Contains("Map/Level48 sprite=spot_5", map);
            Assert.Contains("Map/Level50 sprite=spot_3", map);
            // The cheat opens all 60 levels in memory only: Player shows 60 while the saved
            // profile still has 1.
            Assert.Equal(60, Player.I.MaxAvailableLevel);
            Assert.Equal(1, Saved().maxAvailableLevel);
        }

        [Fact]
        public void NextScrollsTheComicOnePanelAtATimeAndTheLastLeadsToTheMap()
        {
            Menu();
            Do("click MainMenu/BottomPanel/Play", "wait 1");
            Assert.Equal("Comics01", Scene);
            var panels = GameConsole.Find("Panels").transform;

            // Two clicks with no wait between them move the strip by only one PanelWidth, so a
            // click during a scroll adds no step. After three panels, the next click leaves for
            // MetaMap.
            Do("click BottomPanel/Next", "click BottomPanel/Next", "wait 1");
            Assert.Equal(-ComicsScene.PanelWidth, panels.localPosition.x);
            Do("click BottomPanel/Next", "wait 1");
            Assert.Equal(-2 * ComicsScene.PanelWidth, panels.localPosition.x);
            Do("click BottomPanel/Next", "wait 1");
            Assert.Equal("MetaMap", Scene);
        }
    }
}
