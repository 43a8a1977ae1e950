/*
 * Loads and saves the game's settings and progress as one binary file in a per-gamer storage
 * container, using the XNA asynchronous storage and Guide APIs. LoadData resets the static state
 * and returns a default-filled set at once. The file is read later, inside callbacks that run
 * after the player picks a storage device; GetInfo exposes the set those callbacks fill. StoreData
 * writes the same fields in the same order, and it acts only after the load path has chosen a
 * device. Sign-out and device-change handlers share the same static fields, turning saving off or
 * dropping the device.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Football
{
    /// <summary>
    /// Holds all its state in static fields, so only one player's save data is tracked at a time.
    /// </summary>
    public class StorageXbox
    {
        /// <summary>
        /// Null until the player picks a device in the selector, and set back to null when that
        /// device disconnects; StoreData does nothing while it is null.
        /// </summary>
        private static StorageDevice storageDevice;
        /// <summary>
        /// The single set that the load callback fills in; LoadData and GetInfo hand out copies of
        /// it.
        /// </summary>
        private static InformationSet info;
        /// <summary>
        /// The player whose gamertag names the container and whose sign-out turns saving off.
        /// </summary>
        private static PlayerIndex _player;
        /// <summary>
        /// Cleared for a guest or missing profile, a cancelled selector, or a sign-out of this
        /// player; only a later LoadData with a signed-in player sets it true again.
        /// </summary>
        public static bool Saving = true;
        /// <summary>
        /// Each LoadData or StoreData call replaces the callback that it uses.
        /// </summary>
        private static AsyncCallback selectorCallback, saveCallback;

        /// <summary>
        /// Private and empty, so the class is used only through its static members.
        /// </summary>
        private StorageXbox(Game game)
        {
        }

        /// <summary>
        /// Resets all shared state and returns at once, before the file has been read.
        /// </summary>
        public static InformationSet LoadData(Game game, PlayerIndex player)
        {
            _player = player;
            // Dropping the previous device keeps StoreData idle until the new selector has
            // completed.
            storageDevice = null;
            info = new InformationSet();
            // StoreData refuses a set whose team is null, so nothing is saved until the file has
            // been read or the team defaults to "none".
            info.ActiveTeam = null;
            // A file written with a different slot count would be read out of step, because the
            // loops below read exactly one pair per slot.
            info.LevelInfo = new int[50];
            info.Yards = new int[50];

            info.SteroydInfo = new Character.CharacterInformation();
            info.SteroydInfo.PowerUpLvl = new int[4];
            info.OldPanthersInfo = new Character.CharacterInformation();
            info.OldPanthersInfo.PowerUpLvl = new int[4];
            info.BonersInfo = new Character.CharacterInformation();
            info.BonersInfo.PowerUpLvl = new int[4];
            info.MediEvilInfo = new Character.CharacterInformation();
            info.MediEvilInfo.PowerUpLvl = new int[4];

            // A null result means nobody is signed in on this controller.
            SignedInGamer signin = SignedInGamer.SignedInGamers[player];
            if (signin == null || signin.IsGuest)
            {
                Saving = false;
                // A guest gets the "none" team at once, but StoreData still refuses to write
                // because Saving is false.
                info.ActiveTeam = "none";
                // The message box does not block; its callback only closes it, and with Saving
                // false the method skips straight to returning the defaults.
                Guide.BeginShowMessageBox(
                    "Saving disabled",
                    "Please sign in and restart the game to enable saving.",
                    new string[] { "OK" },
                    0,
                    MessageBoxIcon.None,
                    result2 => Guide.EndShowMessageBox(result2),
                    null);
            }
            else
            {
                Saving = true;
            }

            if (Saving)
            {
                // Each call that enables saving adds this handler once more, and this class never
                // removes it.
                SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(HandleSignOut);
                // Runs when the player closes the device selector; EndShowSelector gives null if
                // the selector was cancelled.
                selectorCallback = result =>
                {
                    storageDevice = StorageDevice.EndShowSelector(result);
                    if (storageDevice != null)
                    {
                        // Joins a fixed prefix with the gamertag, so each profile gets its own
                        // container; StoreData rebuilds the same name from _player.
                        storageDevice.BeginOpenContainer("Footboholics" + SignedInGamer.SignedInGamers[player].Gamertag, openResult =>
                        {
                            using (StorageContainer container = storageDevice.EndOpenContainer(openResult))
                            {
                                try
                                {
                                    // OpenOrCreate creates an empty file on the first run, so the
                                    // first ReadInt32 hits end of stream and the catch below sets
                                    // the team to "none".
                                    using (BinaryReader reader = new BinaryReader(container.OpenFile("SaveGame", System.IO.FileMode.OpenOrCreate)))
                                    {
                                        // Read order must match StoreData exactly: coins and three
                                        // option flags, then for each character lives, horizontal,
                                        // vertical, four power-up levels and the power-down level,
                                        // with an enabled flag before every character except the
                                        // first.
                                        info.Coins = reader.ReadInt32();
                                        info.Music = reader.ReadBoolean();
                                        info.Sound = reader.ReadBoolean();
                                        info.Vibration = reader.ReadBoolean();

                                        info.SteroydInfo.Lives = reader.ReadInt32();
                                        info.SteroydInfo.HorizontalPlus = reader.ReadInt32();
                                        info.SteroydInfo.VerticalPlus = reader.ReadInt32();
                                        info.SteroydInfo.PowerUpLvl[0] = reader.ReadInt32();
                                        info.SteroydInfo.PowerUpLvl[1] = reader.ReadInt32();
                                        info.SteroydInfo.PowerUpLvl[2] = reader.ReadInt32();
                                        info.SteroydInfo.PowerUpLvl[3] = reader.ReadInt32();
                                        info.SteroydInfo.PowerDownLvl = reader.ReadInt32();

                                        info.OldPanthersEnabled = reader.ReadBoolean();
                                        info.OldPanthersInfo.Lives = reader.ReadInt32();
                                        info.OldPanthersInfo.HorizontalPlus = reader.ReadInt32();
                                        info.OldPanthersInfo.VerticalPlus = reader.ReadInt32();
                                        info.OldPanthersInfo.PowerUpLvl[0] = reader.ReadInt32();
                                        info.OldPanthersInfo.PowerUpLvl[1] = reader.ReadInt32();
                                        info.OldPanthersInfo.PowerUpLvl[2] = reader.ReadInt32();
                                        info.OldPanthersInfo.PowerUpLvl[3] = reader.ReadInt32();
                                        info.OldPanthersInfo.PowerDownLvl = reader.ReadInt32();

                                        info.BonersEnabled = reader.ReadBoolean();
                                        info.BonersInfo.Lives = reader.ReadInt32();
                                        info.BonersInfo.HorizontalPlus = reader.ReadInt32();
                                        info.BonersInfo.VerticalPlus = reader.ReadInt32();
                                        info.BonersInfo.PowerUpLvl[0] = reader.ReadInt32();
                                        info.BonersInfo.PowerUpLvl[1] = reader.ReadInt32();
                                        info.BonersInfo.PowerUpLvl[2] = reader.ReadInt32();
                                        info.BonersInfo.PowerUpLvl[3] = reader.ReadInt32();
                                        info.BonersInfo.PowerDownLvl = reader.ReadInt32();

                                        info.MediEvilEnabled = reader.ReadBoolean();
                                        info.MediEvilInfo.Lives = reader.ReadInt32();
                                        info.MediEvilInfo.HorizontalPlus = reader.ReadInt32();
                                        info.MediEvilInfo.VerticalPlus = reader.ReadInt32();
                                        info.MediEvilInfo.PowerUpLvl[0] = reader.ReadInt32();
                                        info.MediEvilInfo.PowerUpLvl[1] = reader.ReadInt32();
                                        info.MediEvilInfo.PowerUpLvl[2] = reader.ReadInt32();
                                        info.MediEvilInfo.PowerUpLvl[3] = reader.ReadInt32();
                                        info.MediEvilInfo.PowerDownLvl = reader.ReadInt32();

                                        // Reads one level value and then one yards value per slot,
                                        // interleaved, 50 pairs in all.
                                        int i = 0;
                                        foreach (int lvl in info.LevelInfo)
                                        {
                                            info.LevelInfo[i] = reader.ReadInt32();
                                            info.Yards[i] = reader.ReadInt32();
                                            i++;
                                        }

                                        // The team name comes last, as the length-prefixed string
                                        // that BinaryWriter.Write(string) produces.
                                        info.ActiveTeam = reader.ReadString();
                                    }
                                }
                                catch (Exception)
                                {
                                    // Fields read before the failure keep their values, so a
                                    // truncated file yields a partly filled set with team "none".
                                    info.ActiveTeam = "none";
                                }

                            }
                        }, null);

                        // Registered each time a device is chosen; a disconnect drops the device,
                        // which stops StoreData, but leaves Saving true.
                        StorageDevice.DeviceChanged += (o, e) =>
                        {
                            if (storageDevice != null)
                            {
                                if (!storageDevice.IsConnected)
                                {
                                    storageDevice = null;
                                    // The warning is skipped while the Guide is already on screen.
                                    if (!Guide.IsVisible)
                                    {
                                        Guide.BeginShowMessageBox(
                                            "Saving disabled!!!",
                                            "The device for saving no longer exists",
                                            new string[] { "OK" },
                                            0,
                                            MessageBoxIcon.Warning,
                                            result2 => Guide.EndShowMessageBox(result2),
                                            null);
                                    }
                                }
                            }
                        };
                    }
                    else
                    {
                        // A cancelled selector turns saving off until LoadData runs again.
                        Saving = false;
                    }
                };
                // Everything inside selectorCallback runs only after the player answers this
                // selector.
                StorageDevice.BeginShowSelector(player, selectorCallback, null);
            }

            // InformationSet is a struct, so this returns a copy made now. The arrays are shared
            // with the static set, but scalar fields that the callbacks fill in later, such as
            // Coins or ActiveTeam, show up only through GetInfo.
            return info;
        }

        /// <summary>
        /// Does nothing until the load callbacks have set a device and filled the set; the write runs
        /// asynchronously and overwrites the whole file.
        /// </summary>
        public static void StoreData(Game game, InformationSet info)
        {
            // A set returned by LoadData to a signed-in player still has a null team, so the
            // caller must take the loaded set from GetInfo before this check passes.
            if (storageDevice != null && Saving && info.ActiveTeam != null)
            {
                // A removed device clears storageDevice from another thread, so the save keeps
                // its own reference.
                StorageDevice device = storageDevice;
                if (device != null)
                {
                    // Captures the passed set; because its arrays are shared, changes to level,
                    // yards or power-up arrays made before the write runs are still written.
                    saveCallback = openResult =>
                    {
                        using (StorageContainer container = device.EndOpenContainer(openResult))
                        {
                            // If a write throws partway through, the file is left short, and
                            // LoadData reads it as far as it can and then sets the team to "none".
                            using (BinaryWriter writer = new BinaryWriter(container.CreateFile("SaveGame")))
                            {
                                // Each bool takes one byte and each int four bytes, little-endian,
                                // in the same order LoadData reads them.
                                writer.Write(info.Coins);
                                writer.Write(info.Music);
                                writer.Write(info.Sound);
                                writer.Write(info.Vibration);

                                writer.Write(info.SteroydInfo.Lives);
                                writer.Write(info.SteroydInfo.HorizontalPlus);
                                writer.Write(info.SteroydInfo.VerticalPlus);
                                writer.Write(info.SteroydInfo.PowerUpLvl[0]);
                                writer.Write(info.SteroydInfo.PowerUpLvl[1]);
                                writer.Write(info.SteroydInfo.PowerUpLvl[2]);
                                writer.Write(info.SteroydInfo.PowerUpLvl[3]);
                                writer.Write(info.SteroydInfo.PowerDownLvl);

                                writer.Write(info.OldPanthersEnabled);
                                writer.Write(info.OldPanthersInfo.Lives);
                                writer.Write(info.OldPanthersInfo.HorizontalPlus);
                                writer.Write(info.OldPanthersInfo.VerticalPlus);
                                writer.Write(info.OldPanthersInfo.PowerUpLvl[0]);
                                writer.Write(info.OldPanthersInfo.PowerUpLvl[1]);
                                writer.Write(info.OldPanthersInfo.PowerUpLvl[2]);
                                writer.Write(info.OldPanthersInfo.PowerUpLvl[3]);
                                writer.Write(info.OldPanthersInfo.PowerDownLvl);

                                writer.Write(info.BonersEnabled);
                                writer.Write(info.BonersInfo.Lives);
                                writer.Write(info.BonersInfo.HorizontalPlus);
                                writer.Write(info.BonersInfo.VerticalPlus);
                                writer.Write(info.BonersInfo.PowerUpLvl[0]);
                                writer.Write(info.BonersInfo.PowerUpLvl[1]);
                                writer.Write(info.BonersInfo.PowerUpLvl[2]);
                                writer.Write(info.BonersInfo.PowerUpLvl[3]);
                                writer.Write(info.BonersInfo.PowerDownLvl);

                                writer.Write(info.MediEvilEnabled);
                                writer.Write(info.MediEvilInfo.Lives);
                                writer.Write(info.MediEvilInfo.HorizontalPlus);
                                writer.Write(info.MediEvilInfo.VerticalPlus);
                                writer.Write(info.MediEvilInfo.PowerUpLvl[0]);
                                writer.Write(info.MediEvilInfo.PowerUpLvl[1]);
                                writer.Write(info.MediEvilInfo.PowerUpLvl[2]);
                                writer.Write(info.MediEvilInfo.PowerUpLvl[3]);
                                writer.Write(info.MediEvilInfo.PowerDownLvl);

                                // Fifty level/yards pairs at 8 bytes each take 400 bytes.
                                int i = 0;
                                foreach (int lvl in info.LevelInfo)
                                {
                                    writer.Write(info.LevelInfo[i]);
                                    writer.Write(info.Yards[i]);
                                    i++;
                                }

                                // The length-prefixed team name ends the file after 538 bytes of
                                // fixed data (4 + 3 + 32 + 3 × 33 + 400); the null check above is
                                // needed, since Write(string) rejects null.
                                writer.Write(info.ActiveTeam);
                            }
                        }
                    };
                    // Rebuilds the container name from _player's current gamertag; HandleSignOut
                    // clears Saving when that player signs out, which the check at the top relies
                    // on.
                    device.BeginOpenContainer("Footboholics" + SignedInGamer.SignedInGamers[_player].Gamertag, saveCallback, null);
                }
            }
        }

        /// <summary>
        /// Returns a copy of the static set as it stands now, including scalar fields that the load
        /// callback filled in after LoadData returned.
        /// </summary>
        public static InformationSet GetInfo()
        {
            return info;
        }

        /// <summary>
        /// Ignores sign-outs on other controllers. For the loaded player it stops further saves,
        /// and it swallows any failure from showing the message box.
        /// </summary>
        private static void HandleSignOut(object o, SignedOutEventArgs e)
        {
            if (e.Gamer.PlayerIndex == _player)
            {
                Saving = false;
                try
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.BeginShowMessageBox(
                            "Saving disabled",
                            "Please sign in and restart the game to enable saving.",
                            new string[] { "OK" },
                            0,
                            MessageBoxIcon.None,
                            result2 => Guide.EndShowMessageBox(result2),
                            null);
                    }
                }
                catch { }
            }
        }
    }
}
