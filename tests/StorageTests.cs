/*
 * Tests that StorageXbox stores and loads game data, and that it stops saving for a guest, after a
 * sign-out or after the device is removed. xUnit makes a new instance for each test, so each test
 * gets a new save folder from the constructor and its own console capture. Console output is sent
 * to a StringWriter so that the messages StorageXbox prints can be checked. Dispose then restores
 * the console, clears GAMER_GUEST and signs the gamer in again, so the next test starts from a
 * signed-in, non-guest state.
 */
using System;
using System.IO;
using Football;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Loading and saving through StorageXbox on the stand-in device.
    /// </summary>
    public class StorageTests : IDisposable
    {
        StringWriter _console = new StringWriter();
        TextWriter _oldConsole = Console.Out;

        public StorageTests()
        {
            Harness.NewSaveFolder();
            Console.SetOut(_console);
        }

        public void Dispose()
        {
            Console.SetOut(_oldConsole);
            Environment.SetEnvironmentVariable("GAMER_GUEST", null);
            SignedInGamer.SignIn();
        }

        /// <summary>
        /// The directory the tests treat as the storage device, read from the STORAGE_DEVICE_DIR
        /// environment variable.
        /// </summary>
        static string SaveFolder
        {
            get { return Environment.GetEnvironmentVariable("STORAGE_DEVICE_DIR"); }
        }

        /// <summary>
        /// Starts from the current info and changes a value in every part: the settings, all four
        /// teams, index 49 (the last of the 50 level entries) and a yard record. A round trip that
        /// drops any section then fails.
        /// </summary>
        static InformationSet Changed()
        {
            InformationSet info = StorageXbox.GetInfo();
            info.ActiveTeam = "Boners";
            info.Coins = 42;
            info.Sound = true;
            info.Vibration = true;
            info.SteroydInfo.Lives = 4;
            info.OldPanthersEnabled = true;
            info.OldPanthersInfo.HorizontalPlus = -2;
            info.BonersInfo.VerticalPlus = 2;
            info.BonersInfo.PowerUpLvl[3] = 9;
            info.MediEvilEnabled = true;
            info.MediEvilInfo.PowerDownLvl = 7;
            info.LevelInfo[49] = 1;
            info.Yards[2] = 12345;
            return info;
        }

        [Fact]
        public void AFreshDeviceGivesTheDefaultsAndASavedSetComesBackWhole()
        {
            // On a new device the defaults are: ActiveTeam "none", 0 coins and 50 level entries.
            StorageXbox.LoadData(null, PlayerIndex.One);
            InformationSet fresh = StorageXbox.GetInfo();
            Assert.Equal("none", fresh.ActiveTeam);
            Assert.Equal(0, fresh.Coins);
            Assert.Equal(50, fresh.LevelInfo.Length);

            StorageXbox.StoreData(null, Changed());
            StorageXbox.LoadData(null, PlayerIndex.One);
            InformationSet loaded = StorageXbox.GetInfo();

            InformationSet expected = Changed();
            Assert.Equal(expected.ActiveTeam, loaded.ActiveTeam);
            Assert.Equal(expected.Coins, loaded.Coins);
            // Music is not changed by Changed(), so the test also checks that a value left as it
            // was comes back the same.
            Assert.Equal((expected.Music, expected.Sound, expected.Vibration), (loaded.Music, loaded.Sound, loaded.Vibration));
            // BonersEnabled is not set by Changed(), so it is expected to load as false next to
            // the two teams that were enabled.
            Assert.Equal((true, false, true), (loaded.OldPanthersEnabled, loaded.BonersEnabled, loaded.MediEvilEnabled));
            foreach (Func<InformationSet, Football.Character.CharacterInformation> team in new Func<InformationSet, Football.Character.CharacterInformation>[]
                { i => i.SteroydInfo, i => i.OldPanthersInfo, i => i.BonersInfo, i => i.MediEvilInfo })
            {
                Assert.Equal((team(expected).Lives, team(expected).HorizontalPlus, team(expected).VerticalPlus, team(expected).PowerDownLvl),
                    (team(loaded).Lives, team(loaded).HorizontalPlus, team(loaded).VerticalPlus, team(loaded).PowerDownLvl));
                Assert.Equal(team(expected).PowerUpLvl, team(loaded).PowerUpLvl);
            }
            Assert.Equal(expected.LevelInfo, loaded.LevelInfo);
            Assert.Equal(expected.Yards, loaded.Yards);
        }

        [Fact]
        public void AGuestProfileDisablesSavingAndWritesNothing()
        {
            Environment.SetEnvironmentVariable("GAMER_GUEST", "1");

            StorageXbox.LoadData(null, PlayerIndex.One);
            StorageXbox.StoreData(null, Changed());

            Assert.False(StorageXbox.Saving);
            // When loading is refused, the info stays at its defaults.
            Assert.Equal("none", StorageXbox.GetInfo().ActiveTeam);
            Assert.Contains("Saving disabled", _console.ToString());
            // The save folder is never created, which shows that nothing was written.
            Assert.False(Directory.Exists(SaveFolder));
        }

        [Fact]
        public void SigningOutDisablesSaving()
        {
            StorageXbox.LoadData(null, PlayerIndex.One);
            Assert.True(StorageXbox.Saving);

            SignedInGamer.SignOut(PlayerIndex.One);
            StorageXbox.StoreData(null, Changed());

            Assert.False(StorageXbox.Saving);
            Assert.Contains("Please sign in", _console.ToString());
            // The SaveGame file is there but empty, so the store wrote no data after the sign-out.
            Assert.Equal(0, new FileInfo(Directory.GetFiles(SaveFolder, "SaveGame", SearchOption.AllDirectories)[0]).Length);
        }

        [Fact]
        public void RemovingTheDeviceStopsSaving()
        {
            StorageXbox.LoadData(null, PlayerIndex.One);

            StorageDevice.Remove();
            StorageXbox.StoreData(null, Changed());

            Assert.Contains("The device for saving no longer exists", _console.ToString());
            // As with a sign-out, the SaveGame file found under the save folder has zero length.
            Assert.Equal(0, new FileInfo(Directory.GetFiles(SaveFolder, "SaveGame", SearchOption.AllDirectories)[0]).Length);
        }
    }
}
