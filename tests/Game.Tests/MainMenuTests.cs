/*
 * Drives the main menu through a text console that takes commands such as "wait", "click" and
 * "type", then checks the active scene, what Show prints, the two audio sources and the profile
 * data read back from the save file. The constructor resets the host, starts listening to Unity's
 * log and starts a fresh console, and Dispose fails the test if any error or exception was logged.
 * Enter gets a test past the logo and can create the first profile. At fetches components so tests
 * can simulate drags and presses directly. Some tests call Host.Frame themselves to land a click
 * on an exact frame partway through a fade.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using TimeManagerEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    // The main menu's jobs, typed as a player would, from the logo on.
    public class MainMenuTests : IDisposable
    {
        /// <summary>
        /// Collects everything the console writes; tests search it for notes such as "is behind
        /// Shadow", "takes no click" and "[scene ...]" load markers.
        /// </summary>
        readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Messages of logged errors and exceptions; Dispose asserts this list is empty.
        /// </summary>
        readonly List<string> errors = new List<string>();
        GameConsole game;

        public MainMenuTests()
        {
            // The host is reset before anything else, and the log handler is attached before
            // Start, so errors raised while the console starts up are also caught.
            TestHost.Reset();
            Application.logMessageReceived += OnLog;
            Start();
        }

        public void Dispose()
        {
            // The log event is static, so the handler is removed first; otherwise it would keep
            // this instance alive and collect errors from later tests.
            Application.logMessageReceived -= OnLog;
            Assert.Empty(errors);
        }

        void OnLog(string message, string stackTrace, LogType type)
        {
            // Warnings and ordinary log lines are ignored; only Error and Exception count against
            // the test.
            if (type == LogType.Error || type == LogType.Exception)
                errors.Add(message);
        }

        void Start()
        {
            // Start is also called again mid-test after Host.Reset to simulate relaunching the
            // game on the same save.
            game = new GameConsole(output);
            game.Start();
        }

        void Run(params string[] lines)
        {
            foreach (var line in lines)
                game.Execute(line);
        }

        // From the logo to the menu; with a name, the first profile is made in the new-player window.
        void Enter(string name = null)
        {
            // Three seconds covers the logo and the menu fade-in. The first test shows the shadow
            // still up at 1.6 s and gone by 2.6 s.
            Run("wait 3");
            // Tests whose profile already exists, or that want to try an empty name, pass no name
            // and leave the new-player window as it is.
            if (name != null)
                Run("type Windows/NewPlayerPanel/Name " + name, "click Windows/NewPlayerPanel/OK");
        }

        static string Show(string path = "")
        {
            // Carriage returns are stripped so expected strings can use "\n" whatever line ending
            // Show produces.
            return GameConsole.Show(path).Replace("\r", "");
        }

        static T At<T>(string path)
        {
            return GameConsole.Find(path).GetComponent<T>();
        }

        static AudioSource Music
        {
            // The menu and game music play on the AudioSource attached to the AudioManager object
            // itself.
            get { return AudioManager.I.GetComponent<AudioSource>(); }
        }

        static AudioSource Extras
        {
            // GetComponentsInChildren lists the object's own source first, so index 1 is the first
            // source below it, which plays the extras tracks.
            get { return AudioManager.I.GetComponentsInChildren<AudioSource>()[1]; }
        }

        // What the save file holds.
        static GameData Saved()
        {
            // Load runs first so the result reflects what was written to the file rather than what
            // was already in memory.
            PlayerProfile.I.Load();
            return PlayerProfile.I.data;
        }

        static void AssertSavedSettings(int sound, int music, bool systemCursor, bool expertMode)
        {
            var data = Saved();
            // Comparing the values as object arrays reports all four in a single failure; expert
            // mode is stored in the higthComplexity field.
            Assert.Equal(new object[] { sound, music, systemCursor, expertMode },
                new object[] { data.soundVolume, data.musicVolume, data.systemCursor, data.higthComplexity });
        }

        [Fact]
        public void TheMenuFadesInWithItsMusicGreetingAndCopyrightAndAsksForAName()
        {
            // At 1.6 s the menu is already the active scene and its music is playing, but the
            // black scene shadow still covers it.
            Run("wait 1.6");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.Contains("MainMenu/SceneShadow sprite=black", Show());
            Assert.Equal("music_main_menu", Music.clip.name);
            Assert.True(Music.isPlaying);

            Run("wait 1");
            var shown = Show();
            Assert.DoesNotContain("SceneShadow", shown);
            // No profile exists yet, so the greeting has an empty name.
            Assert.Contains("MainMenu/WelcomeLabel text=\"Hello, \"", shown);
            Assert.Contains("MainMenu/Copyright text=\"" + ProjectSettings.I.copyright + "\"", shown);
            Assert.Contains("Windows/NewPlayerPanel/Name/Hint text=\"Type your name here\"", shown);
            // The disabled Cancel sprite shows that this first window cannot be dismissed without
            // a name.
            Assert.Contains("Windows/NewPlayerPanel/Cancel sprite=btn_cancel_dis", shown);
        }

        [Fact]
        public void TheNewPlayerWindowsShadowTakesTheClickOnTheMenusPlayBehindIt()
        {
            // The console does not press an object that something else covers; it writes a note
            // instead, so the scene stays MainMenu.
            Run("wait 3", "click MainMenu/BottomPanel/Play", "wait 2");
            Assert.Contains("MainMenu/BottomPanel/Play is behind Shadow", output.ToString());
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.StartsWith("Windows/NewPlayerPanel", Show("Windows/NewPlayerPanel"));
        }

        [Fact]
        public void AGoodNameIsSavedAndGreeted()
        {
            // The surrounding spaces are trimmed: " Ann " is saved and greeted as "Ann".
            Enter(" Ann ");
            Assert.Equal("MainMenu/WelcomeLabel text=\"Hello, Ann\"\n", Show("MainMenu/WelcomeLabel"));
            // Show prints "nothing shown" for a path that is hidden.
            Assert.Contains("nothing shown", Show("Windows/NewPlayerPanel"));
            var data = Saved();
            Assert.Equal(new[] { "Ann" }, data.ids.Keys);
            Assert.Equal("Ann", data.selectedId);
        }

        [Fact]
        public void AnEmptyOrTakenNameBringsTheErrorAndBack()
        {
            Enter();
            // OK with an empty field shows a message, and its OK returns to the still-open
            // new-player window.
            Run("click Windows/NewPlayerPanel/OK");
            Assert.Contains("Windows/MessagePanel/Body text=\"Please enter a name.\"", Show("Windows/MessagePanel"));
            Run("click Windows/MessagePanel/OK");
            Assert.Contains("nothing shown", Show("Windows/MessagePanel"));
            Run("type Windows/NewPlayerPanel/Name Ann", "click Windows/NewPlayerPanel/OK");

            // A second "Ann" made from the Players panel is refused. After the message, the name
            // field is cleared and the list still holds one id.
            Run("click MainMenu/BottomPanel/Players", "click Windows/PlayersPanel/New", "type Windows/NewPlayerPanel/Name Ann", "click Windows/NewPlayerPanel/OK");
            Assert.Contains("Body text=\"A player with this name already exists.\"", Show("Windows/MessagePanel"));
            Run("click Windows/MessagePanel/OK");
            Assert.Contains("Windows/NewPlayerPanel/Name sprite=input_field input=\"\"", Show("Windows/NewPlayerPanel"));
            Assert.Equal(new[] { "Ann" }, Player.I.Ids);
        }

        [Fact]
        public void ProfilesAreListedSelectedCreatedDeletedAndOkSaves()
        {
            Enter("Ann");
            // The new profile Bob becomes the selected one, in slot Player2.
            Run("click MainMenu/BottomPanel/Players", "click Windows/PlayersPanel/New", "type Windows/NewPlayerPanel/Name Bob", "click Windows/NewPlayerPanel/OK");
            var shown = Show("Windows/PlayersPanel");
            Assert.Contains("Player1 text=\"Ann\"\n", shown);
            Assert.Contains("Windows/PlayersPanel/Player2/Selected", shown);

            // Selecting a slot updates the greeting at once, before OK is pressed.
            Run("click Windows/PlayersPanel/Player1");
            Assert.Contains("Windows/PlayersPanel/Player1/Selected", Show("Windows/PlayersPanel"));
            Assert.Contains("Hello, Ann", Show("MainMenu/WelcomeLabel"));

            // Delete acts on the selected profile after confirmation. Bob then moves up into
            // Player1 and the second slot disappears.
            Run("click Windows/PlayersPanel/Delete");
            Assert.Contains("Body text=\"Do you really want to delete the player Ann?\"", Show("Windows/ConfirmPanel"));
            Run("click Windows/ConfirmPanel/Yes");
            shown = Show("Windows/PlayersPanel");
            Assert.Contains("Player1 text=\"Bob\"", shown);
            Assert.DoesNotContain("Player2", shown);

            // After OK the file holds Bob alone, and he is selected.
            Run("click Windows/PlayersPanel/OK");
            var data = Saved();
            Assert.Equal(new[] { "Bob" }, data.ids.Keys);
            Assert.Equal("Bob", data.selectedId);
        }

        [Fact]
        public void TheLastProfileStaysNoKeepsItAndNewStopsAtSix()
        {
            Enter("Ann");
            // With a single profile, Delete is shown disabled and the console reports that the
            // click was not taken.
            Run("click MainMenu/BottomPanel/Players", "click Windows/PlayersPanel/Delete");
            Assert.Contains("Delete takes no click", output.ToString());
            Assert.Contains("Delete sprite=btn_delete_dis", Show("Windows/PlayersPanel"));

            // Answering No in the confirmation keeps both profiles.
            Run("click Windows/PlayersPanel/New", "type Windows/NewPlayerPanel/Name Bob", "click Windows/NewPlayerPanel/OK",
                "click Windows/PlayersPanel/Delete", "click Windows/ConfirmPanel/No");
            Assert.Equal(new[] { "Ann", "Bob" }, Player.I.Ids);

            // Four more profiles make six in total. New then shows its disabled sprite and ignores
            // clicks.
            foreach (var name in new[] { "Cid", "Dan", "Eve", "Fay" })
                Run("click Windows/PlayersPanel/New", "type Windows/NewPlayerPanel/Name " + name, "click Windows/NewPlayerPanel/OK");
            Assert.Contains("Player6 text=\"Fay\"", Show("Windows/PlayersPanel"));
            Assert.Contains("New sprite=btn_new_dis", Show("Windows/PlayersPanel"));
            Run("click Windows/PlayersPanel/New");
            Assert.Contains("New takes no click", output.ToString());
        }

        [Fact]
        public void SlidersAndMuteButtonsMoveTheVolumesAtOnceTogglesFollowAndOkSaves()
        {
            Enter("Ann");
            Run("click MainMenu/BottomPanel/Settings");
            // The console has no drag command, so the sliders are dragged directly. The music
            // volume follows at once: 0.25.
            At<tk2dUIScrollbar>("Windows/SettingsPanel/MusicSlider").SimulateDrag(0.25f);
            At<tk2dUIScrollbar>("Windows/SettingsPanel/SoundSlider").SimulateDrag(0.8f);
            Assert.Equal(0.25f, Music.volume, 3);
            // Muting sound drops its slider to 0. The cursor and expert toggles flip from their
            // defaults, which are off and on (see the decline test).
            Run("click Windows/SettingsPanel/Sound", "click Windows/SettingsPanel/SystemCursor", "click Windows/SettingsPanel/ExpertMode");
            var shown = Show("Windows/SettingsPanel");
            Assert.Contains("Sound sprite=btn_sound_off", shown);
            Assert.Contains("SoundSlider sprite=slider_bar value=0\n", shown);
            Assert.Contains("SystemCursor sprite=btn_systemcursor on=True", shown);
            Assert.Contains("ExpertMode sprite=btn_expertmode on=False", shown);

            // Muting music sets the volume to 0. Unmuting sets it to 1, not back to the dragged
            // 0.25, so the value saved is 100.
            Run("click Windows/SettingsPanel/Music");
            Assert.Equal(0f, Music.volume);
            Assert.Contains("MusicSlider sprite=slider_bar value=0\n", Show("Windows/SettingsPanel"));
            Run("click Windows/SettingsPanel/Music");
            Assert.Equal(1f, Music.volume);

            Run("click Windows/SettingsPanel/OK");
            Assert.Contains("nothing shown", Show("Windows/SettingsPanel"));
            // Volumes are saved as whole numbers out of 100: sound 0 after muting, music 100.
            AssertSavedSettings(0, 100, true, false);
        }

        [Fact]
        public void DeclineRestoresTheSettingsAsTheyWere()
        {
            Enter("Ann");
            // Every setting is changed, then Decline is pressed. The music goes back to 0.5 and
            // the file keeps 50, 50, false, true.
            Run("click MainMenu/BottomPanel/Settings", "click Windows/SettingsPanel/Sound", "click Windows/SettingsPanel/Music",
                "click Windows/SettingsPanel/SystemCursor", "click Windows/SettingsPanel/ExpertMode", "click Windows/SettingsPanel/Decline");
            Assert.Equal(0.5f, Music.volume, 3);
            AssertSavedSettings(50, 50, false, true);
        }

        [Fact]
        public void FullscreenReloadsTheMenuThroughLoaderAndCreditsReturnToSettings()
        {
            Enter("Ann");
            // Credits opens over Settings, and its OK leaves the Settings window still shown.
            Run("click MainMenu/BottomPanel/Settings", "click Windows/SettingsPanel/Credits");
            Assert.Contains("Windows/CreditsPanel/OK", Show("Windows"));
            Run("click Windows/CreditsPanel/OK");
            Assert.Contains("nothing shown", Show("Windows/CreditsPanel"));
            Assert.Contains("Windows/SettingsPanel/Fullscreen", Show("Windows/SettingsPanel"));

            bool was = Screen.fullScreen;
            // Fullscreen asks for confirmation in the Reloader window. OK loads the Loader scene
            // and then MainMenu again. In this host the width is 1920 in fullscreen and 1280
            // otherwise.
            Run("click Windows/SettingsPanel/Fullscreen", "click Windows/Reloader/OK", "wait 1");
            Assert.Equal(!was, Screen.fullScreen);
            Assert.Equal(!was ? 1920 : 1280, Screen.width);
            Assert.Contains("[scene Loader]\n[scene MainMenu]", output.ToString().Replace("\r", ""));
            Assert.Equal(!was, Saved().fullscreen);
            Run("click MainMenu/BottomPanel/Settings");
            // After the reload, the reopened Settings window shows the saved fullscreen state.
            Assert.Contains("Fullscreen sprite=btn_fullscreen on=" + !was, Show("Windows/SettingsPanel"));
        }

        [Fact]
        public void TrophiesShowEarnedOrNotAndHoldingOneDescribesIt()
        {
            // The profile and an earned Builder trophy are saved before the menu opens, so Enter
            // needs no name.
            Player.I.AddPlayer("Ann");
            Player.I.achievements[(int)AchievementType.Builder] = 1;
            Player.I.Save();
            Enter();
            Run("click MainMenu/BottomPanel/Trophies");
            var shown = Show("Windows/AchievementsPanel");
            // An earned trophy uses its plain sprite; an unearned one uses the "_dis" variant.
            Assert.Contains("Windows/AchievementsPanel/Builder sprite=builder\n", shown);
            Assert.Contains("Windows/AchievementsPanel/Sinker sprite=sinker_dis", shown);
            Assert.DoesNotContain("Description/Panel", shown);

            // The description panel appears only while the trophy is held, and release hides it
            // again. Sinker uses the goal01 localization keys.
            var sinker = At<tk2dUIItem>("Windows/AchievementsPanel/Sinker");
            sinker.SimulatePress();
            shown = Show("Windows/AchievementsPanel/Description");
            Assert.Contains("Title text=\"" + LocalizationManager.GetLocalizedString("achievements_txt_goal01_name") + "\"", shown);
            Assert.Contains("Body text=\"" + LocalizationManager.GetLocalizedString("achievements_txt_goal01_description") + "\"", shown);
            sinker.SimulateRelease();
            Assert.DoesNotContain("Description/Panel", Show("Windows/AchievementsPanel"));

            Run("click Windows/AchievementsPanel/OK");
            Assert.Contains("nothing shown", Show("Windows/AchievementsPanel"));
        }

        [Fact]
        public void TheArtGalleryAndTheGuidesPageThroughTheirImages()
        {
            Enter("Ann");
            // Three Right presses land on art_3, and one Left steps back to art_2.
            Run("click MainMenu/BottomPanel/Extras", "click Windows/ExtrasPanel/Art", "click Windows/ArtPanel/Right", "click Windows/ArtPanel/Right", "click Windows/ArtPanel/Right");
            Assert.Equal("art_3", At<UnityEngine.UI.Image>("Windows/ArtPanel/Image").sprite.name);
            Run("click Windows/ArtPanel/Left");
            Assert.Equal("art_2", At<UnityEngine.UI.Image>("Windows/ArtPanel/Image").sprite.name);
            Run("click Windows/ArtPanel/OK");
            Assert.Contains("nothing shown", Show("Windows/ArtPanel"));

            // Choosing Guides closes the Extras window and opens the guides on guide_1. "Cansel"
            // is the button's name as it stands, and after it no panel is left under Windows.
            Run("click MainMenu/BottomPanel/Extras", "click Windows/ExtrasPanel/Guides");
            Assert.Contains("nothing shown", Show("Windows/ExtrasPanel"));
            Assert.Equal("guide_1", At<UnityEngine.UI.Image>("Windows/GuidesPanel/Image").sprite.name);
            Run("click Windows/GuidesPanel/OK", "click MainMenu/BottomPanel/Extras", "click Windows/ExtrasPanel/Cansel");
            Assert.DoesNotContain("Panel", Show("Windows"));
        }

        [Fact]
        public void ATrackPlaysFromItsButtonAndTheMenuMusicComesBack()
        {
            Enter("Ann");
            Run("click MainMenu/BottomPanel/Extras", "click Windows/ExtrasPanel/Music");
            // The track rows are clones. The first is addressed by its bare name; the "#3" suffix
            // reaches another clone with the same name.
            Assert.Contains("Track(Clone)/Label text=\"World 1: Jungle\"", Show("Windows/MusicPanel"));
            var play = At<UnityEngine.UI.Button>("Windows/MusicPanel/Tracks/Track(Clone)/Play");

            // Starting a track silences the menu music and switches its button to the pause
            // sprite.
            Run("click Windows/MusicPanel/Tracks/Track(Clone)/Play", "wait 1");
            Assert.Equal("extras_main_menu", Extras.clip.name);
            Assert.True(Extras.isPlaying);
            Assert.Equal(0f, Music.volume);
            Assert.Equal("btn_pause", play.image.sprite.name);

            // By 122 s the extras source is at volume 0, the menu music is back at 0.5 and the
            // button shows play again.
            Run("wait 121");
            Assert.Equal(0f, Extras.volume);
            Assert.Equal(0.5f, Music.volume, 2);
            Assert.Equal("btn_play", play.image.sprite.name);

            Run("click Windows/MusicPanel/Tracks/Track(Clone)/Play", "wait 2");
            Assert.Equal(0f, Music.volume);
            // Starting another track replaces the clip on the extras source. Closing the window
            // with OK stops it and brings the menu music back within 1.5 s.
            Run("click Windows/MusicPanel/Tracks/Track(Clone)#3/Play", "wait 1");
            Assert.Equal("extras_world2_desert", Extras.clip.name);
            Assert.True(Extras.isPlaying);
            Run("click Windows/MusicPanel/OK", "wait 1.5");
            Assert.False(Extras.isPlaying);
            Assert.Equal(0.5f, Music.volume, 2);
            Assert.Contains("nothing shown", Show("Windows/MusicPanel"));
        }

        [Fact]
        public void ExtrasStopTheGameMusicAndATrackStartedOverAnotherPlaysOnPastTheOthersEnd()
        {
            Enter("Ann");
            // Game music is started before opening Extras. The first track plays 60 s, then the
            // third starts. Seventy seconds later the third is still audible, so the first track's
            // end does not cut it off.
            AudioManager.I.PlayGameMusic();
            Run("wait 3", "click MainMenu/BottomPanel/Extras", "click Windows/ExtrasPanel/Music", "click Windows/MusicPanel/Tracks/Track(Clone)/Play", "wait 60");
            Run("click Windows/MusicPanel/Tracks/Track(Clone)#3/Play", "wait 70");
            Assert.Equal("extras_world2_desert", Extras.clip.name);
            Assert.True(Extras.isPlaying);
            Assert.True(Extras.volume > 0f);
            Assert.Equal(0f, Music.volume);
            Assert.Equal("btn_pause", At<UnityEngine.UI.Button>("Windows/MusicPanel/Tracks/Track(Clone)#3/Play").image.sprite.name);
            Run("wait 60");
            // Once the third track is over, the menu music returns at 0.5, not the game music.
            Assert.Equal("music_main_menu", Music.clip.name);
            Assert.Equal(0.5f, Music.volume, 2);
        }

        // A window closed while its shadow fades in lets the shadow go; one opened while it fades out keeps it.
        [Fact]
        public void TheShadowFollowsAWindowClosedOrOpenedMidFade()
        {
            Enter("Ann");
            // Single frames are stepped so that OK lands two frames after opening, while the
            // window and its shadow are still fading in.
            At<tk2dUIItem>("MainMenu/BottomPanel/Settings").SimulateClick();
            Host.Frame();
            Host.Frame();
            At<tk2dUIItem>("Windows/SettingsPanel/OK").SimulateClick();
            Run("wait 2");
            Assert.Contains("nothing shown", Show("Windows/Shadow"));

            Run("click MainMenu/BottomPanel/Settings");
            // Here the window is closed and Players is opened three frames later, while the shadow
            // is fading out. The shadow then settles at alpha 0.4 and still blocks Play.
            At<tk2dUIItem>("Windows/SettingsPanel/OK").SimulateClick();
            Host.Frame();
            Host.Frame();
            Host.Frame();
            At<tk2dUIItem>("MainMenu/BottomPanel/Players").SimulateClick();
            Run("wait 2", "click MainMenu/BottomPanel/Play");
            Assert.Contains("Windows/PlayersPanel/Player1 text=\"Ann\"", Show("Windows/PlayersPanel"));
            Assert.Equal(0.4f, At<tk2dBaseSprite>("Windows/Shadow").color.a, 3);
            Assert.Contains("MainMenu/BottomPanel/Play is behind Shadow", output.ToString());
        }

        // Leaving the menu hides a window still fading in as well.
        [Fact]
        public void HideAllHidesAWindowStillOpening()
        {
            Enter("Ann");
            At<tk2dUIItem>("MainMenu/BottomPanel/Settings").SimulateClick();
            Host.Frame();
            Host.Frame();
            // HideAll is called only two frames after Settings was opened, while that window is
            // still fading in.
            wqSingleWindowManager.Instance.wndManager.HideAll();
            Run("wait 2");
            Assert.Contains("nothing shown", Show("Windows/SettingsPanel"));
            Assert.Contains("nothing shown", Show("Windows/Shadow"));
        }

        [Fact]
        public void QuitAsksFirstNoStaysAndYesSavesAndEnds()
        {
            Enter("Ann");
            // The save file is deleted first, so the selectedId read back must come from the write
            // done when Yes is pressed.
            File.Delete(Path.Combine(Application.persistentDataPath, "player_config_v1.dat"));
            Run("click MainMenu/BottomPanel/Quit");
            Assert.Contains("Body text=\"Do you really want to quit the game?\"", Show("Windows/ConfirmPanel"));
            Run("click Windows/ConfirmPanel/No");
            Assert.Contains("nothing shown", Show("Windows/ConfirmPanel"));
            // Finished reports whether the console's game has ended.
            Assert.False(game.Finished);

            Run("click MainMenu/BottomPanel/Quit", "click Windows/ConfirmPanel/Yes");
            Assert.True(game.Finished);
            Assert.Equal("Ann", Saved().selectedId);
        }

        [Fact]
        public void PlayGoesToTheFirstComicOnceThenToTheMap()
        {
            Enter("Ann");
            // The first Play opens Comics01 and records comicsShowed[0] as 1 for the profile.
            Run("click MainMenu/BottomPanel/Play", "wait 1");
            Assert.Equal("Comics01", SceneManager.GetActiveScene().name);
            Assert.Equal(1, Saved().ids["Ann"].comicsShowed[0]);

            // Resetting the host and starting a new console simulates relaunching on the same
            // save. The profile exists, so no name is typed, and Play now goes to MetaMap.
            Host.Reset();
            Start();
            Enter();
            Run("click MainMenu/BottomPanel/Play", "wait 1");
            Assert.Equal("MetaMap", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void AfterALevelsMusicTheMenuMusicPlaysAlone()
        {
            Enter("Ann");
            // A world track is started, then NextScene is set and the Loader scene is loaded, just
            // as when returning from a level.
            AudioManager.I.PlayGameMusic();
            Run("wait 3");
            Assert.StartsWith("music_world", Music.clip.name);
            Player.I.NextScene = "MainMenu";
            Host.LoadScene("Loader");
            Run("wait 2");
            // The clip is checked every second for 150 s, so a switch back to a world track at any
            // point fails the test.
            for (int i = 0; i < 150; i++)
            {
                Run("wait 1");
                Assert.Equal("music_main_menu", Music.clip.name);
            }
        }
    }
}
