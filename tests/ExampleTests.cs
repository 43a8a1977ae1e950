/*
 * Runs the 3D character, the cameras, the song list and the on-screen watch inside a started
 * TestGame. Each part is advanced either by its own Update with Harness.Frame or by Harness.Step
 * without drawing. Assertions check positions, angles, song names and elapsed times after a known
 * number of 1/60 s frames.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using SilentEngine.Game_3D;
using SilentEngine.Game_3D.View;
using SilentEngine.HUD;
using SilentEngine.Physics;
using SilentEngine.Sound;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine's parts that the game does not use, joined as the example joins them.
    /// </summary>
    public class ExampleTests
    {
        [Fact]
        public void TheFirstPersonCharacterJumpsAndLandsOnItsFloor()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                // A gravity of 1.2 a second gives 1.2 / 60 = 0.02 per frame, matching the figure
                // below.
                GravityDevice gravity = new GravityDevice(game, 1.2f);
                game.Components.Add(gravity);
                // The gravity device is added both as a component, so Harness.Step updates it, and
                // as a service of the game.
                game.Services.AddService(typeof(GravityDevice), gravity);
                FirstPersonCamera camera = new FirstPersonCamera(game, new Vector3(0, -2, 0), Vector3.Zero, 1f, 200f);
                Character_3D character = new Character_3D(game, camera, 0.1f, 0.3f);
                // The floor is set at underFeet = 2.
                character.underFeet = 2;
                game.Components.Add(character);

                character.Jump();
                float highest = -2;
                for (int i = 0; i < 120; i++)
                {
                    Harness.Step(game, 1, false);
                    // Up is negative Y, so the peak of the jump is the smallest Y seen.
                    highest = Math.Min(highest, character.Position.Y);
                }

                // Up is negative Y here: 0.3 a frame against 0.02 a frame squared rises about 2.3.
                Assert.InRange(highest, -4.6f, -4f);
                // After 120 frames, far beyond the 2 * 0.3 / 0.02 = 30 frames of flight, the
                // character is back on its floor at -2.
                Assert.Equal(-2f, character.Position.Y, 3);

                character.MoveForward();
                Harness.Step(game, 2, false);
                // Two frames after MoveForward, Z has changed by 0.1, the first speed given to
                // Character_3D.
                Assert.Equal(0.1f, character.Position.Z, 3);
            }
        }

        [Fact]
        public void CamerasTurnAroundWithoutLeavingAFullCircle()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                FirstPersonCamera firstPerson = new FirstPersonCamera(game, Vector3.Zero, Vector3.Zero, 1f, 200f);
                firstPerson.Rotate(0, -0.5f, 0);
                firstPerson.Update(Harness.Frame);
                // Turning -0.5 from 0 wraps around to 2π - 0.5.
                Assert.Equal(2 * MathF.PI - 0.5f, firstPerson.Direction.Y, 4);
                firstPerson.Rotate(0, 1f, 0);
                firstPerson.Update(Harness.Frame);
                // Adding 1 to 2π - 0.5 gives 2π + 0.5, which wraps back to 0.5.
                Assert.Equal(0.5f, firstPerson.Direction.Y, 4);

                // Facing a quarter turn, the plain camera moves forward along X.
                Camera camera = new Camera(game, Vector3.One, Vector3.Zero, 1f, 200f);
                camera.Rotate(0.2f, -0.3f, -0.4f);
                camera.Update(Harness.Frame);
                // Each negative angle is wrapped into the range 0 to 2π, while 0.2 stays as it is.
                Assert.Equal(new Vector3(0.2f, 2 * MathF.PI - 0.3f, 2 * MathF.PI - 0.4f), camera.Direction);
                // Y becomes (2π - 0.3) + 0.3 + π/2 - 2π = π/2, a quarter turn. Z becomes 2π - 0.4
                // + 0.4 = 2π.
                camera.Rotate(0, 0.3f + MathF.PI / 2 - 2 * MathF.PI, 0.4f);
                camera.Update(Harness.Frame);
                camera.TranslateZ(2);
                camera.Update(Harness.Frame);
                // Moving 2 forward from X = 1 at a quarter turn gives X = 1 + 2 = 3.
                Assert.Equal(3f, camera.Position.X, 3);
            }
        }

        [Fact]
        public void SongsPlayAndTheWatchCountsOnlyWhileRunning()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                SongAdministration songs = new SongAdministration(game);
                songs.Add("Example", 1, 2);
                songs.Update(Harness.Frame);
                // A single update of the song list starts playback.
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                MediaPlayer.Stop();

                Watch watch = new Watch(game.Content.Load<SpriteFont>("Font"), Vector2.Zero, Color.White);
                watch.Update(Harness.Frame);
                watch.Start();
                watch.Update(Harness.Frame);
                watch.Update(Harness.Frame);
                watch.Stop();
                watch.Update(Harness.Frame);
                // Only the two updates between Start and Stop count, so the elapsed time is 2/60
                // s. The update before Start and the one after Stop add nothing.
                Assert.Equal(Harness.Frame.ElapsedGameTime + Harness.Frame.ElapsedGameTime, watch.Elapsed);
            }
        }

        /// <summary>
        /// Stopping the player and updating the list lets the list pick its next song. The name
        /// returned is the song now active in the player's queue.
        /// </summary>
        static string Next(SongAdministration songs)
        {
            MediaPlayer.Stop();
            songs.Update(Harness.Frame);
            return MediaPlayer.Queue.ActiveSong.Name;
        }

        [Fact]
        public void SongsPlayOnWhenTheListChangesUnderThem()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                // In order through a playlist of both; all go, and one comes back.
                SongAdministration songs = new SongAdministration(game);
                songs.SetRandom(false);
                songs.Add("Example", 1, 2);
                songs.SetSongCollection("Example");
                // With random play off, the list starts at Example1.
                Assert.Equal("Example1", Next(songs));
                songs.RemoveAll();
                songs.Add("Example", 2, 2);
                // After RemoveAll, the re-added list holds only Example2, and playback continues
                // with it.
                Assert.Equal("Example2", Next(songs));

                // The first song goes while the second plays.
                songs.RemoveAll();
                songs.Add("Example", 1, 2);
                songs.SetSongCollection("Example");
                Next(songs);
                Assert.Equal("Example2", Next(songs));
                songs.Remove("Example1");
                songs.Update(Harness.Frame);
                // Example1 is removed while Example2 plays. Example2 is the only song left, so it
                // is played again.
                Assert.Equal("Example2", Next(songs));

                // At random from a playlist of one, which no repeat rule can hold back.
                songs.Add("Example", 1, 1);
                songs.SetRandom(true);
                songs.IgnoreRepeat = 1;
                songs.SetSongCollection("Example1");
                Assert.Equal("Example1", Next(songs));
                // The second pick runs on a background thread with a 10-second Join. If the repeat
                // rule never accepted the only song, the test would fail instead of hanging, and a
                // stuck background thread would not keep the process alive.
                System.Threading.Thread next = new System.Threading.Thread(() => Next(songs)) { IsBackground = true };
                next.Start();
                Assert.True(next.Join(10000));
                MediaPlayer.Stop();
            }
        }
    }
}
