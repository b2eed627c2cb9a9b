/*
 * Checks that the player profile survives save and load round trips, that levels stay clamped and
 * how spending resources behaves. Each test changes Player.I, writes it with Save and reads it
 * back through PlayerProfile.I.Load, so the assertions see what came back from the file.
 */
using System.IO;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this reset runs before every test and
        /// clears the saved file and engine state left by earlier ones.
        /// </summary>
        public PlayerTests()
        {
            TestHost.Reset();
        }

        [Fact]
        public void ProfileIsSavedReadBackAndDeleted()
        {
            // The player added last becomes the selected one, so Bob is selected after loading.
            Player.I.AddPlayer("Ann");
            Player.I.AddPlayer("Bob");
            Player.I.CurrentLevel = 4;
            Player.I.Save();

            PlayerProfile.I.Load();
            Assert.Equal(new[] { "Ann", "Bob" }, Player.I.Ids);
            Assert.Equal("Bob", Player.I.SelectedId);
            Assert.Equal(4, Player.I.CurrentLevel);
            // Setting level 4 also raised the highest available level to 4.
            Assert.Equal(4, Player.I.MaxAvailableLevel);
            Assert.Equal(-1, Player.I.levelStars[0]);

            // Deleting removes the selected Bob, so the selection falls back to Ann and her level
            // reads as 1.
            Player.I.DeletePlayer();
            Player.I.Save();
            PlayerProfile.I.Load();
            Assert.Equal(new[] { "Ann" }, Player.I.Ids);
            Assert.Equal("Ann", Player.I.SelectedId);
            Assert.Equal(1, Player.I.CurrentLevel);
        }

        [Fact]
        public void AnOlderSaveWithoutEasyCopiesDeletesAndACutOffOneStartsWithNoProfile()
        {
            Player.I.AddPlayer("Ann");
            Player.I.AddPlayer("Bob");
            // Clearing easy makes the saved data lack that field, and loading and deleting must
            // still work.
            PlayerProfile.I.data.easy = null;
            Player.I.Save();
            PlayerProfile.I.Load();
            Player.I.DeletePlayer();
            Assert.Equal(new[] { "Ann" }, Player.I.Ids);
            Assert.Equal("Ann", Player.I.SelectedId);

            Player.I.Save();
            string path = Path.Combine(Application.persistentDataPath, "player_config_v1.dat");
            // Keeping only the first 200 bytes cuts the save short, and loading it then leaves no
            // profiles.
            File.WriteAllBytes(path, File.ReadAllBytes(path).Take(200).ToArray());
            PlayerProfile.I.Load();
            Assert.False(Player.I.HaveProfiles());
        }

        [Fact]
        public void LevelStaysWithinTheMap()
        {
            Player.I.AddPlayer("Ann");
            // A value of 99 is clamped down to MAX_LEVEL and 0 is raised to MIN_LEVEL, while
            // MaxAvailableLevel keeps the highest level reached.
            Player.I.CurrentLevel = 99;
            Assert.Equal(Player.MAX_LEVEL, Player.I.CurrentLevel);
            Player.I.CurrentLevel = 0;
            Assert.Equal(Player.MIN_LEVEL, Player.I.CurrentLevel);
            Assert.Equal(Player.MAX_LEVEL, Player.I.MaxAvailableLevel);
        }

        [Fact]
        public void DecreasingMoreThanThePlayerHasFailsAndClampsAtZero()
        {
            Player.I.ResourcesHave = new ResourcesAmount(5, 2, 0, 0) { worker = 1 };
            ResourcesAmount seen = null;
            System.Action<ResourcesAmount> listener = r => seen = r;
            Player.I.event_resourcesAmountChanged += listener;
            try
            {
                // Wood is short (4 asked, 2 held), so the call returns false, yet food still drops
                // from 5 to 2 and wood is clamped at 0. The worker slot stays at 1, and the change
                // event receives the ResourcesHave instance itself.
                Assert.False(Player.I.DecreaseResources(new ResourcesAmount(3, 4, 0, 0), Vector3.zero));
                Assert.Equal(2, Player.I.ResourcesHave.food);
                Assert.Equal(0, Player.I.ResourcesHave.wood);
                Assert.Equal(1, Player.I.ResourcesHave.worker);
                Assert.Same(Player.I.ResourcesHave, seen);

                Assert.True(Player.I.DecreaseResources(new ResourcesAmount(2, 0, 0, 0), Vector3.zero));
                Assert.Equal(0, Player.I.ResourcesHave.food);
            }
            finally
            {
                Player.I.event_resourcesAmountChanged -= listener;
            }
        }
    }
}
