using System.IO;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(CollectionBehavior.CollectionPerAssembly, DisableTestParallelization = true)]

namespace Game.Tests
{
    // Every test starts from an empty engine and no saved profile, in a folder of its own.
    public static class TestHost
    {
        static TestHost()
        {
            // The process id in the folder name keeps separate test processes from sharing one
            // save file.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Environment.ProcessId);
            Directory.CreateDirectory(Application.persistentDataPath);
        }

        public static void Reset()
        {
            Host.Reset();
            // A fixed seed makes the random picks repeat from run to run.
            Random.InitState(1);
            // File.Delete does not throw when the file is missing, so the very first reset works
            // too.
            File.Delete(Path.Combine(Application.persistentDataPath, "player_config_v1.dat"));
            PlayerProfile.I.Load();
        }
    }
}
