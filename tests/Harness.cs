using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

// One game window at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A game with a graphics device and the game's content, for tests of the engine's parts.
    /// </summary>
    public class TestGame : Game
    {
        public TestGame()
        {
            new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }
    }

    public static class Harness
    {
        public static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60));

        static readonly MethodInfo UpdateMethod = typeof(Game).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo DrawMethod = typeof(Game).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Runs the game's first frame, which initializes it. Saves go to a new empty folder.
        /// </summary>
        public static T Start<T>(T game) where T : Game
        {
            game.RunOneFrame();
            return game;
        }

        public static void NewSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "football-tests", Guid.NewGuid().ToString());
            Environment.SetEnvironmentVariable("STORAGE_DEVICE_DIR", folder);
        }

        /// <summary>
        /// Updates and draws the game for the given number of frames of 1/60 s.
        /// </summary>
        public static void Step(Game game, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                UpdateMethod.Invoke(game, new object[] { Frame });
                DrawMethod.Invoke(game, new object[] { Frame });
            }
        }

        public static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }
    }
}
