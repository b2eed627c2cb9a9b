using System;
using System.IO;
using System.Linq;
using Example;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What a level test stands on: a fresh start driven by console commands, what the scene shows, and a guard
    // that no job logs an error or throws on the way.
    public abstract class LevelGame : IDisposable
    {
        // The objects of level 1 most tests click.
        protected const string Stone = "ObjectsManager/Obstacle (Obst_Stone01)";
        protected const string Bridge = "ObjectsManager/Obstacle (Obst_Bridge02)";
        protected const string Food = "ObjectsManager/Obstacle (Res_Food)";
        protected const string Wood = "ObjectsManager/Obstacle (Res_Wood)";
        protected const string MillPlace = "ObjectsManager/BuildingPlace (Obj_Mill01)";

        /// <summary>
        /// The console's log; Loads counts the scene lines in it.
        /// </summary>
        protected readonly StringWriter output = new StringWriter();
        /// <summary>
        /// Filled by Logged and checked empty when the test ends.
        /// </summary>
        readonly StringWriter errors = new StringWriter();
        readonly GameConsole game;
        // A new profile has tutorials on; the level tests play without them unless they turn this on.
        protected bool tutorials;

        protected LevelGame()
        {
            // Runs before the console is made, so each test starts with no state left by another.
            TestHost.Reset();
            game = new GameConsole(output);
            game.Start();
            // The scene's own builder is captured, so the wrapper calls it and not itself.
            var level = Host.Scenes["Game_temp"];
            Host.Scenes["Game_temp"] = () =>
            {
                // Runs on every load of the level, restarts too, before the level is built.
                if (!tutorials)
                    Player.I.TutorialEnabled = false;
                level();
            };
            // Subscribed after the console starts: messages logged during the start are not
            // collected.
            Application.logMessageReceived += Logged;
        }

        public void Dispose()
        {
            // The handler is removed before the assert, so later logging does not reach this test.
            // Any error collected fails the test here, with its stack trace.
            Application.logMessageReceived -= Logged;
            Assert.Equal("", errors.ToString());
        }

        // TutorialController's own traces go out as errors; they are not faults.
        static readonly string[] TutorialTraces = { "enable", "Subscribe", "UnSubscribe" };

        void Logged(string message, string stackTrace, LogType type)
        {
            // Only errors and exceptions are collected, less these traces and lines starting with
            // "config ".
            if (type == LogType.Error && (TutorialTraces.Contains(message) || message.StartsWith("config ")))
                return;
            if (type == LogType.Exception || type == LogType.Error)
                errors.WriteLine(message + "\n" + stackTrace);
        }

        protected void Do(params string[] commands)
        {
            foreach (var command in commands)
                game.Execute(command);
        }

        protected static string Shown(string path)
        {
            return GameConsole.Show(path);
        }

        protected static bool IsShown(string path)
        {
            return !Shown(path).StartsWith("nothing shown");
        }

        // How many times the scene was loaded so far.
        protected int Loads(string scene)
        {
            // Trim drops a "\r", so the line must be exactly the scene's marker. Loads made before
            // this test's console are not counted.
            return output.ToString().Split('\n').Count(line => line.Trim() == "[scene " + scene + "]");
        }

        // The resources panel: food, wood, stone, gem.
        protected static int[] Have
        {
            // Each value is parsed as an integer; text that is not a number throws.
            get { return new[] { "Food", "Wood", "Stone", "Gem" }.Select(r => int.Parse(GameConsole.Find("GameGUI/HUD/Resources/" + r).GetComponent<tk2dTextMesh>().text)).ToArray(); }
        }

        // Ann's profile on the level, loaded as the map's Play loads it, through the start panel and the mission message.
        protected void Play(int level)
        {
            // The profile is added on every call, with no check for one already made.
            Player.I.AddPlayer("Ann");
            Player.I.CurrentLevel = level;
            Host.LoadScene("Game_temp");
            Do("wait 2", "click Windows/StartPanel/OK", "click Windows/StartMessage/OK");
        }

        protected static T Get<T>(string path) where T : Component
        {
            return GameConsole.Find(path).GetComponent<T>();
        }
    }
}
