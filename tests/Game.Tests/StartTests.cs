/*
 * Drives the start-up path and the game clock through the test host: GameConsole starts on the
 * Logo scene, and Host.Run advances simulated time.
 */
using System.IO;
using Example;
using TimeManagerEngine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        public StartTests()
        {
            TestHost.Reset();
        }

        [Fact]
        public void TheLogoLeavesThroughLoaderForTheMainMenu()
        {
            var output = new StringWriter();
            var game = new GameConsole(output);
            game.Start();
            Assert.Equal("Logo", SceneManager.GetActiveScene().name);
            Assert.Contains("Version/Text text=\"" + Application.version + "\"", GameConsole.Show(""));
            Assert.True(AppTimer.Inited && AudioManager.Inited && ProjectSettings.Inited);

            // After three seconds the logo passes through the Loader scene to MainMenu, which
            // Player.I.NextScene names. The singletons stay initialised across the scene change.
            game.Execute("wait 3");
            Assert.Contains("[scene Loader]", output.ToString());
            Assert.Equal("MainMenu", Player.I.NextScene);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            Assert.True(AppTimer.Inited && AudioManager.Inited && ProjectSettings.Inited);
        }

        [Fact]
        public void GameTimeFollowsItsScale()
        {
            var timer = AppTimer.I;
            Host.Run(1f);
            Assert.Equal(1f, timer.gameTime, 2);

            timer.gameTimeScale = 0.5f;
            Host.Run(1f);
            // At half scale, one second of running adds 0.5 to the clock, taking it from 1 to 1.5.
            // At scale 0 the clock holds and gameDTime is 0.
            Assert.Equal(1.5f, timer.gameTime, 2);

            timer.gameTimeScale = 0f;
            Host.Run(1f);
            Assert.Equal(1.5f, timer.gameTime, 2);
            Assert.Equal(0f, timer.gameDTime);
        }
    }
}
